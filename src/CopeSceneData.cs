/*
 * Asset grouping several SceneData entries with skill numbers to unlock, four integer random-buff
 * weights and a scale factor.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "DesignData/CopeSceneData")]
public class CopeSceneData : DesignDataBase {
    public List<SceneData> ltSceneData;
    public List<int> ltUnLockSkill;
    public int nRandombuffWeight1 = 50;
    public int nRandombuffWeight2 = 30;
    public int nRandombuffWeight3 = 15;
    public int nRandombuffWeight4 = 5;

    public float fAddScale = 1f;
}
