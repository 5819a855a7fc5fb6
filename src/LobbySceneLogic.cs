/*
 * Lobby scene controller. On first entry it loads skill, level and tip data into the AllSkillData
 * singleton and marks it initialised, so later lobby visits skip the loading. It then opens the
 * lobby UI, builds the map through MapManager, spawns the lobby character and points the camera at
 * it. StartGame tears everything down and loads the fight scene.
 */
using Cinemachine;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

internal class LobbySceneLogic : LogicSceneBase
{
    public LevelGenerator m_aLevelGenerator;
    public CinemachineVirtualCamera m_aVirtualCamera;
    public string strPlayerPath;
    public Camera m_aMainCamera;

    private LobbyUI m_aLobbyUI;
    public override void Init()
    {
        base.Init();
        // bInit is kept on the singleton rather than on this scene, so reloading the lobby does
        // not load or append the skill list again.
        if (!Singleton<AllSkillData>.Instance.bInit)
        {
            Singleton<AllSkillData>.Instance.InitSkill();

            var res = Singleton<ResouceLoadManager>.Instance.LoadAllNoInstance<SkillData>(PublicConst.PlayerSkillPath);
            Singleton<AllSkillData>.Instance.PlayerSkill.AddRange(new List<SkillData>(res));

            var resCopeSceneData = Singleton<ResouceLoadManager>.Instance.LoadAllNoInstance<CopeSceneData>(PublicConst.CopeScenePath);
            Singleton<AllSkillData>.Instance.ltCopeSceneData = new List<CopeSceneData>(resCopeSceneData);

            Singleton<AllSkillData>.Instance.ltCopeSceneData.Sort((a, b) => { return a.nSN.CompareTo(b.nSN); });
            // Orders skills by quality ascending, then by nSN within the same quality.
            Singleton<AllSkillData>.Instance.PlayerSkill.Sort((a, b) => { return a.m_eQuality <= b.m_eQuality ? a.m_eQuality == b.m_eQuality ? a.nSN.CompareTo(b.nSN):-1:1; });

            Singleton<AllSkillData>.Instance.strTips = Singleton<ResouceLoadManager>.Instance.LoadNoInstance<TextAsset>(PublicConst.TipsPath).text;
            // Each line of the tips text becomes one tip entry.
            Singleton<AllSkillData>.Instance.arrTips = Singleton<AllSkillData>.Instance.strTips.Split('\n');

            Singleton<AllSkillData>.Instance.bInit = true;
        }
        m_aLobbyUI = new LobbyUI();
        m_aLobbyUI.Init();
        // The back-reference lets the UI's start button call StartGame.
        m_aLobbyUI.m_aSceneLogic = this;
        m_aLobbyUI.Open();
        // Order matters: SpawnPlayer reads the generated level size, and InitCamera needs the
        // BossControl that SpawnPlayer sets.
        CreateMap();
        SpawnPlayer();
        InitCamera();
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        PublicConst.fDeltaTime = deltaTime;
        Singleton<PlayerManager>.Instance.Tick();
    }

    public void CreateMap()
    {
        m_aLevelGenerator.Init();
        Singleton<MapManager>.Instance.m_aGrid = m_aLevelGenerator.m_aGrid;
        Singleton<MapManager>.Instance.m_aCo = m_aLevelGenerator.m_aCo;
        Singleton<MapManager>.Instance.m_aBG = m_aLevelGenerator.m_aBG;
        Singleton<MapManager>.Instance.m_aEmept = m_aLevelGenerator.m_aEmpty;
        Singleton<MapManager>.Instance.emptyTileBase = m_aLevelGenerator.emptyTileBase;
        Singleton<MapManager>.Instance.CreateMap(m_aLevelGenerator.levelWidth, m_aLevelGenerator.levelHeight, m_aLevelGenerator.grid);
    }

    // 生成玩家
    private void SpawnPlayer()
    {
        // Spawns at the level's centre, offset by half a unit; e.g. a 24 by 12 level gives (12.5,
        // 6.5).
        Vector3 vPlayerSpawnPos = new Vector3(Mathf.RoundToInt(m_aLevelGenerator.levelWidth / 2f) + 0.5f,
            Mathf.RoundToInt(m_aLevelGenerator.levelHeight / 2f) + 0.5f);
        GameObject PlayerObj = Singleton<ResouceLoadManager>.Instance.LoadObj(strPlayerPath);
        PlayerObj.transform.position = vPlayerSpawnPos;
        EnemyControl playerControl = PlayerObj.GetComponent<EnemyControl>();
        playerControl.Init();
        Singleton<PlayerManager>.Instance.AddControlBase(playerControl);
        // The lobby character is an EnemyControl registered as BossControl, and that is what
        // InitCamera follows.
        Singleton<PlayerManager>.Instance.BossControl = playerControl;
    }

    private void InitCamera()
    {
        m_aVirtualCamera.Follow = Singleton<PlayerManager>.Instance.BossControl.transform;
        m_aVirtualCamera.LookAt = Singleton<PlayerManager>.Instance.BossControl.transform;
    }
    public override void Release()
    {
        base.Release();
        m_aLobbyUI?.Release();
        m_aLobbyUI = null;
        Singleton<PlayerManager>.Instance.Release();
        Singleton<MapManager>.Instance.Release();
        EngineFactory.EnemyPool.DestroyAllPrefabPool();
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    internal void StartGame()
    {
        // Releases the UI, players, map and pooled enemies before the scene switch, then shows the
        // loading screen while Fight1 loads.
        Release();
        Singleton<UIManager>.Instance.OnOpenLoading(true);
        SceneManager.LoadScene("Fight1");
    }
}
