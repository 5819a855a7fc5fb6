/*
 * Stage and enemy-wave progression for one level. Init takes the current level data from
 * PublicConst. GotoNextScene rebuilds the map and loads the next stage's wave list, and Tick
 * spawns the current wave once its wait time has passed. Each removed enemy decrements the wave
 * counter, and the next wave starts when it reaches zero. A boss death either offers a random buff
 * before the next stage or, after the last stage, records progress, unlocks skills and queues a
 * victory command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MySceneManager
{
    private MainGameSceneLogic m_aSceneLogic;
    public CopeSceneData m_aCopeSceneData;

    /// <summary>
    /// Index of the next stage to load. After GetNextSceneData it is one past the current stage,
    /// which SpawnEnemy uses for scaling.
    /// </summary>
    int nSceneDataIndex = 0;
    SceneData m_aSceneData;

    int nEnemyWaveIndex = 0;

    float fEnemyWaveWaitTime = 0;

    bool bEnemyWaveSpawn = false;

    EnemyWave m_aCurEnemyWave;
    /// <summary>
    /// Enemies of the current wave still alive: counted up in SpawnEnemy and down in
    /// OnDelEnemyWave.
    /// </summary>
    int nEnemyWaveCount = 0;

    public MySceneManager(MainGameSceneLogic _MainGameSceneLogic)
    {
        m_aSceneLogic = _MainGameSceneLogic;
    }

    public void Init()
    {
        m_aCopeSceneData = PublicConst.m_aCurCopeScene;
    }

    public void Tick(float deltaTime)
    {
        // Waits only while a wave is pending and not yet spawned. A null wave means the stage's
        // waves are exhausted.
        if(m_aCurEnemyWave != null && !bEnemyWaveSpawn)
        {
            fEnemyWaveWaitTime += deltaTime;
            if (fEnemyWaveWaitTime>=m_aCurEnemyWave.WaitTime)
            {
                bEnemyWaveSpawn = true;
                SpawnEnemy();
            }
        }
    }

    private void GetNextEnemyWave()
    {
        // Past the last wave the current wave is cleared, so Tick stops spawning for this stage.
        if(m_aSceneData.ltEnemyWave.Count<=nEnemyWaveIndex)
        {
            nEnemyWaveCount = 0;
            m_aCurEnemyWave = null;
            fEnemyWaveWaitTime = 0;
            bEnemyWaveSpawn = false;
            return;
        }
        nEnemyWaveCount = 0;
        m_aCurEnemyWave = m_aSceneData.ltEnemyWave[nEnemyWaveIndex];
        fEnemyWaveWaitTime = 0;
        bEnemyWaveSpawn = false;
        nEnemyWaveIndex++;
    }

    private void ClearEnemyWavaData()
    {
        nEnemyWaveCount = 0;
        m_aCurEnemyWave = null;
        fEnemyWaveWaitTime = 0;
        bEnemyWaveSpawn = false;
        nEnemyWaveIndex = 0;
    }

    private void GetNextSceneData()
    {
        // Callers must check nSceneDataIndex against the stage count first, as GotoNextScene does.
        m_aSceneData = m_aCopeSceneData.ltSceneData[nSceneDataIndex];
        nSceneDataIndex++;
        ClearEnemyWavaData();
        GetNextEnemyWave();
    }

    private void SpawnEnemy()
    {
        List<string> ltSpawnEnemy = new List<string>();
        // Each random spawn entry yields at most one enemy, chosen by weight. Entry k wins with
        // its weight over the weight still left, which overall equals its weight over the total;
        // e.g. weights 2, 3, 5 give 2/10, then 8/10 times 3/8 = 3/10, then 5/10.
        foreach(var aRandomEnemySpwan in m_aCurEnemyWave.ltRandomEnemySpwan)
        {
            int nWeight = 0;
            foreach(var aWeightData in aRandomEnemySpwan.ltEnemy)
            {
                nWeight += aWeightData.nWeight;
            }
            foreach (var aWeightData in aRandomEnemySpwan.ltEnemy)
            {
                int nRandom = UnityEngine.Random.Range(0, nWeight);
                if(nRandom < aWeightData.nWeight)
                {
                    ltSpawnEnemy.Add(aWeightData.strEnemyPath);
                    break;
                }
                nWeight -= aWeightData.nWeight;
            }
        }
        for (int i = 0;i<ltSpawnEnemy.Count;i++)
        {
            Vector3 vSpawanPosition = MyTools.GetRandomPosExcept(Singleton<PlayerManager>.Instance.PlayerControlCom.GetPos(),5);
            GameObject obj = Singleton<ResouceLoadManager>.Instance.LoadObj(ltSpawnEnemy[i]);
            obj.transform.position = vSpawanPosition;
            EnemyControl aEnemyControl = obj.GetComponent<EnemyControl>();
            aEnemyControl.Init();
            Singleton<PlayerManager>.Instance.AddControlBase(aEnemyControl);
            // nBossIndex is 1-based, so 0 or a value beyond the spawn count means the wave has no
            // boss.
            if(i+1 == m_aCurEnemyWave.nBossIndex)
            {
                aEnemyControl.bIsBoss = true;
                Singleton<PlayerManager>.Instance.BossControl = aEnemyControl;
                // Each spawn is announced with Cmd_BossSpawn, and bBoss tells listeners whether
                // this one is the boss.
                Cmd_BossSpawn aCmd_BossSpawn = new Cmd_BossSpawn();
                aCmd_BossSpawn.bSpawn = true;
                aCmd_BossSpawn.bBoss = true;
                aCmd_BossSpawn.nID = aEnemyControl.nID;
                Singleton<CommandManager>.Instance.VTriggerCommand(aCmd_BossSpawn);
            }
            else
            {
                Cmd_BossSpawn aCmd_BossSpawn = new Cmd_BossSpawn();
                aCmd_BossSpawn.bSpawn = true;
                aCmd_BossSpawn.bBoss = false;
                aCmd_BossSpawn.nID = aEnemyControl.nID;
                Singleton<CommandManager>.Instance.VTriggerCommand(aCmd_BossSpawn);
            }
            // Stats scale by (1 + fAddScale) raised to the current stage index counted from zero;
            // e.g. fAddScale 0.2 on the third stage gives 1.2^2 = 1.44 times HP and attack.
            int nRoute = nSceneDataIndex-1;
            float fBase = 1 + m_aCopeSceneData.fAddScale;
            
            fBase = (float)Math.Pow(fBase, nRoute);
            aEnemyControl.m_aPlayerData.CurHP *= fBase;
            aEnemyControl.m_aPlayerData.BaseMaxHP *= fBase;
            aEnemyControl.m_aPlayerData.BaseAttack *= fBase;

            nEnemyWaveCount++;
            aEnemyControl.bEnemyWave = true;
        }
    }

    public void OnBossDie()
    {
        Singleton<PlayerManager>.Instance.DelOtherControl();
        Singleton<PlayerManager>.Instance.DelBullet();
        // More stages remain: buffs are offered using this stage's weights and tagged with the
        // next stage index.
        if (nSceneDataIndex < m_aCopeSceneData.ltSceneData.Count)
        {
            List<int> ltWeight = new List<int>();
            ltWeight.Add(m_aSceneData.nRandombuffWeight1);
            ltWeight.Add(m_aSceneData.nRandombuffWeight2);
            ltWeight.Add(m_aSceneData.nRandombuffWeight3);
            ltWeight.Add(m_aSceneData.nRandombuffWeight4);
            GetRandomBuff(ltWeight,nSceneDataIndex);
        }
        else
        {
            // Progress and unlocks advance only when this level is the furthest cleared. Replaying
            // an earlier level just saves and wins.
            if (Singleton<GameData>.Instance.m_aSaveData.nOpenCopeScene <= PublicConst.m_nCurCopeSceneIndex)
            {
                Singleton<GameData>.Instance.m_aSaveData.nOpenCopeScene = PublicConst.m_nCurCopeSceneIndex + 1;

                if (null != m_aCopeSceneData.ltUnLockSkill)
                {
                    string strTips = "恭喜通过第" + Singleton<GameData>.Instance.m_aSaveData.nOpenCopeScene + "关！\n";

                    strTips += "解锁新技能：";
                    string strName = "";
                    List<int> ltUnLockSkill = m_aCopeSceneData.ltUnLockSkill;
                    if (ltUnLockSkill != null && ltUnLockSkill.Count > 0)
                    {
                        for (int i = 0; i < ltUnLockSkill.Count; i++)
                        {
                            SkillData aSkillData = Singleton<AllSkillData>.Instance.PlayerSkill.Find((b) => { return b.nSN == ltUnLockSkill[i]; });
                            if (null != aSkillData)
                            {
                                if (!string.IsNullOrEmpty(strName))
                                {
                                    strName += "，";
                                }
                                strName += "【" + aSkillData.m_strSkillName + "】";
                            }
                        }
                    }

                    strName = strTips + strName;

                    strName += "\n革命尚未成功，仍需继续努力！加油！";
                    Singleton<UIManager>.Instance.OpenMessageBox(strName);

                    // Unlocked ids are added only if they are not already in the save.
                    for (int i = 0;i<m_aCopeSceneData.ltUnLockSkill.Count;i++)
                    {
                        if (!Singleton<GameData>.Instance.m_aSaveData.ltUnLoackSkill.Contains(m_aCopeSceneData.ltUnLockSkill[i]))
                        {
                            Singleton<GameData>.Instance.m_aSaveData.ltUnLoackSkill.Add(m_aCopeSceneData.ltUnLockSkill[i]);
                        }
                    }
                }
            }
            Singleton<GameData>.Instance.SavePlayerData();
            Cmd_PlayerVictory aCmd_PlayerVictory = new Cmd_PlayerVictory();
            Singleton<CommandManager>.Instance.VQueueCommand(aCmd_PlayerVictory);
        }
    }

    public void GetRandomBuff(List<int> ltWeight,int nIndex)
    {
        List<BuffDataBase> ltBuffDataBase  = new List<BuffDataBase>();
        int nAllWeight = 0;
        foreach (var v in ltWeight)
        {
            nAllWeight += v;
        }
        // Draws until three distinct buffs are chosen. Each round picks tier i by the same
        // sequential weighted draw as SpawnEnemy, loads tier i + 1 from RandomBuffPath, and tries
        // up to three random buffs from it. If all three tries hit buffs already chosen, the round
        // adds nothing and the loop retries.
        while (ltBuffDataBase.Count<3)
        {
            int nWeight = nAllWeight;
            for (int i = 0; i < ltWeight.Count; i++)
            {
                int nRandom = UnityEngine.Random.Range(0, nWeight);
                if (nRandom < ltWeight[i])
                {
                    string strPath = PublicConst.RandomBuffPath + (i + 1).ToString();
                    BuffDataBase[] arrBuff = Singleton<ResouceLoadManager>.Instance.LoadAllNoInstance<BuffDataBase>(strPath);
                    for(int j =0;j<3;j++)
                    {
                        int nBuffIndex = UnityEngine.Random.Range(0, arrBuff.Length);
                        BuffDataBase aData = arrBuff[nBuffIndex];
                        if (!ltBuffDataBase.Contains(aData))
                        {
                            ltBuffDataBase.Add(aData);
                            break;
                        }
                    }
                    break;
                }
                else
                {
                    nWeight -= ltWeight[i];
                }
            }
        }
        Cmd_ShowGoToNextScene aCmd_ShowGoToNextScene = new Cmd_ShowGoToNextScene();
        aCmd_ShowGoToNextScene.ltBuffDataBase = ltBuffDataBase;
        aCmd_ShowGoToNextScene.nIndex = nIndex;
        Singleton<CommandManager>.Instance.VQueueCommand(aCmd_ShowGoToNextScene);
        // Pauses the fight until MainGameSceneLogic.GotoNextScene clears the flag.
        m_aSceneLogic.bPuse = true;
    }

    internal void OnDelEnemyWave()
    {
        nEnemyWaveCount--;
        // Uses <= so that a count already at zero still moves on to the next wave.
        if(nEnemyWaveCount <= 0)
        {
            GetNextEnemyWave();
        }
    }

    internal void GotoNextScene()
    {
        // Does nothing once all stages have been loaded.
        if (nSceneDataIndex < m_aCopeSceneData.ltSceneData.Count)
        {
            m_aSceneLogic.CreateMap();
            // Same centre formula as the initial spawn, with z set to 2.
            Vector3 vSpawanPosition = new Vector3(Mathf.RoundToInt(m_aSceneLogic.m_aLevelGenerator.levelWidth / 2f) + 0.5f,
            Mathf.RoundToInt(m_aSceneLogic.m_aLevelGenerator.levelHeight / 2f) + 0.5f,2);
            Singleton<PlayerManager>.Instance.PlayerControlCom.SetPos(vSpawanPosition);
            GetNextSceneData();
        }
    }

    internal void Release()
    {
        // Clears the level data and every stage and wave counter.
        m_aCopeSceneData = null;
        nSceneDataIndex = 0;
        m_aSceneData = null;

        nEnemyWaveIndex = 0;

        fEnemyWaveWaitTime = 0;

        bEnemyWaveSpawn = false;

        m_aCurEnemyWave = null;
        nEnemyWaveCount = 0;
}
}
