/*
 * Asset describing a scene as enemy waves plus four random-buff weights; each wave has a wait
 * time, spawn groups of weighted enemy resource paths, and a boss index defaulting to -1.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "DesignData/SceneData")]
public class SceneData : DesignDataBase {
    public List<EnemyWave> ltEnemyWave;
    public int nRandombuffWeight1 = 50;
    public int nRandombuffWeight2 = 30;
    public int nRandombuffWeight3 = 15;
    public int nRandombuffWeight4 = 5;
}
[System.Serializable]
public class EnemyWave {
    public float WaitTime;
    public List<RandomEnemySpwan> ltRandomEnemySpwan;
    public int nBossIndex = -1;
}

[System.Serializable]
public class RandomEnemySpwan {
    public List<WeightData> ltEnemy;
}

[System.Serializable]
public class WeightData {
    public int nWeight;
    public string strEnemyPath;
}
