/*
 * Gives the attached Image one sprite picked at random from ltSprite when the component starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
[RequireComponent(typeof(Image))]
public class RandomImage : MonoBehaviour
{
    /// <summary>
    /// 图片列表
    /// </summary>
    public List<Sprite> ltSprite = new List<Sprite>();
    public void Start()
    {
        int nCount = this.ltSprite.Count;
        // The int overload of Range excludes the upper bound, so indices run from 0 to nCount-1,
        // and the list needs at least one sprite.
        int nIndex = UnityEngine.Random.Range(0, nCount);
        GetComponent<Image>().sprite = this.ltSprite[nIndex];
    }
}
