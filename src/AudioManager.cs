/*
 * Loads the object at the given path through ResouceLoadManager and returns it.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    public GameObject PlaySound(string strPath)
    {
        return Singleton<ResouceLoadManager>.Instance.LoadObj(strPath);
    }


    public override void Release()
    {

    }
	
}
