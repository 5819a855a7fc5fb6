/*
 * Fight scene controller. Init builds the map, creates MySceneManager, spawns the player, attaches
 * the camera and prepares MainUI. Half a second later it opens the UI and offers the first random
 * buff choice. Boss-death and wave-removal commands are forwarded to MySceneManager, and each Tick
 * drives players and the wave logic with a delta that is zero while paused. ReturnToLobby leaves
 * the fight, and GotoNextScene advances to the next stage.
 */
using Cinemachine;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;

public class MainGameSceneLogic : LogicSceneBase
{
    public string strPlayerPath;
    public string strBossPath;
    public Vector2 vPlayerSpawnPos;
    public Vector2 vBossSpawnPos;
    public Grid m_aGrid;
    public Tilemap m_aBG;
    public Tilemap m_aCo;
    public CinemachineVirtualCamera m_aVirtualCamera;
    public int m_nW = 24;
    public int m_nH = 12;
    public MainUI m_aMainUI;
    public TileBase[] arrFlootTileBase;
    public TileBase[] arrWallTileBase;
    public TileBase[] arrObstacleTileBase;
    public LevelGenerator m_aLevelGenerator;
    public Camera m_aMainCamera;
    public Camera m_aMiniMapCamera;

    private MySceneManager m_aMySceneManager;

    /// <summary>
    /// Set by MySceneManager.GetRandomBuff while a buff choice is shown, and cleared by
    /// GotoNextScene.
    /// </summary>
    public bool bPuse;
    public override void Init()
    {
        base.Init();
        // The map must exist before SpawnPlayer, which places the player from the generator's
        // size. The scene manager must exist before OpenMainUI reads its level data.
        CreateMap();
        m_aMySceneManager = new MySceneManager(this);
        m_aMySceneManager.Init();
        SpawnPlayer();
        InitCamera();
        m_aMainUI = new MainUI();
        m_aMainUI.m_aSceneLogic = this;
        m_aMainUI.Init();
        // Invoke calls the method by name, so renaming OpenMainUI silently breaks this delayed
        // call.
        Invoke("OpenMainUI",0.5f);
    }

    public void CreateMap()
    {
        m_aLevelGenerator.Init();
        // Copies the generator's tilemaps into MapManager before it builds the map from the
        // generated grid. MySceneManager.GotoNextScene calls this again for each new stage.
        Singleton<MapManager>.Instance.m_aGrid = m_aLevelGenerator.m_aGrid;
        Singleton<MapManager>.Instance.m_aCo = m_aLevelGenerator.m_aCo;
        Singleton<MapManager>.Instance.m_aBG = m_aLevelGenerator.m_aBG;
        Singleton<MapManager>.Instance.m_aEmept = m_aLevelGenerator.m_aEmpty;
        Singleton<MapManager>.Instance.emptyTileBase = m_aLevelGenerator.emptyTileBase;
        Singleton<MapManager>.Instance.CreateMap(m_aLevelGenerator.levelWidth, m_aLevelGenerator.levelHeight, m_aLevelGenerator.grid);
    }

    protected override void AddMsgReceived()
    {
        base.AddMsgReceived();
        Singleton<CommandManager>.Instance.VAddListener(OnDelEnemyWave, CommandType.CmdType_DelEnemyWave);
        Singleton<CommandManager>.Instance.VAddListener(OnBossDie, CommandType.CmdType_BossDie);
    }

    protected override void RemoveMsgReceived()
    {
        base.RemoveMsgReceived();
        Singleton<CommandManager>.Instance.VRemoveListener(OnDelEnemyWave, CommandType.CmdType_DelEnemyWave);
        Singleton<CommandManager>.Instance.VRemoveListener(OnBossDie, CommandType.CmdType_BossDie);
    }

    private void OnBossDie(IEngineCommandData cmd)
    {
        // Clears the boss reference, queues a Cmd_BossSpawn with bSpawn false to announce the boss
        // is gone, and drops the player's temporary buffs before the stage-end logic runs.
        Singleton<PlayerManager>.Instance.BossControl = null;
        Cmd_BossSpawn aCmd_BossSpawn = new Cmd_BossSpawn();
        aCmd_BossSpawn.bSpawn = false;
        aCmd_BossSpawn.bBoss = true;
        Singleton<CommandManager>.Instance.VQueueCommand(aCmd_BossSpawn);
        Singleton<PlayerManager>.Instance.PlayerControlCom.RemoveTempBuff();
        m_aMySceneManager.OnBossDie();
    }

    private void OnDelEnemyWave(IEngineCommandData cmd)
    {
        m_aMySceneManager.OnDelEnemyWave();
    }

    private void InitCamera()
    {
        m_aVirtualCamera.Follow = Singleton<PlayerManager>.Instance.PlayerControlCom.transform;
        m_aVirtualCamera.LookAt = Singleton<PlayerManager>.Instance.PlayerControlCom.transform;
    }
    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        if (bPuse)
        {
            // PublicConst.fDeltaTime is shared, and the value set here is also passed to
            // MySceneManager, so wave wait timers stop while paused.
            PublicConst.fDeltaTime = 0;
        }
        else
        {
            PublicConst.fDeltaTime = deltaTime;
        }
        Singleton<PlayerManager>.Instance.Tick();
        if (m_aMySceneManager != null)
        {
            m_aMySceneManager.Tick(PublicConst.fDeltaTime);
        }
        // The minimap camera copies the main camera's position every tick.
        m_aMiniMapCamera.transform.position = m_aMainCamera.transform.position;
    }

    // 生成玩家
    private void SpawnPlayer()
    {
        Vector3 vPlayerSpawnPos = new Vector3(Mathf.RoundToInt(m_aLevelGenerator.levelWidth / 2f) + 0.5f,
            Mathf.RoundToInt(m_aLevelGenerator.levelHeight / 2f) + 0.5f);
        GameObject PlayerObj = Singleton<ResouceLoadManager>.Instance.LoadObj(strPlayerPath);
        PlayerObj.transform.position = vPlayerSpawnPos;
        PlayerControl playerControl = PlayerObj.GetComponent<PlayerControl>();
        playerControl.Init();
        // InitCamera and MySceneManager read this PlayerControlCom, so it must be set before
        // either uses it.
        Singleton<PlayerManager>.Instance.PlayerControlCom = playerControl;
    }

    private void OpenMainUI()
    {
        m_aMainUI.Open();

        List<int> ltWeight = new List<int>();
        ltWeight.Add(m_aMySceneManager.m_aCopeSceneData.nRandombuffWeight1);
        ltWeight.Add(m_aMySceneManager.m_aCopeSceneData.nRandombuffWeight2);
        ltWeight.Add(m_aMySceneManager.m_aCopeSceneData.nRandombuffWeight3);
        ltWeight.Add(m_aMySceneManager.m_aCopeSceneData.nRandombuffWeight4);
        // Index 0 marks the buff choice shown before the first stage. GetRandomBuff also sets
        // bPuse.
        m_aMySceneManager.GetRandomBuff(ltWeight,0);
        Invoke("CloseLoading", 1f);
    }

    private void CloseLoading()
    {
        Singleton<UIManager>.Instance.OnOpenLoading(false);
    }

    public void ReturnToLobby()
    {
        // Release must run before the scene load so that players, map, scene manager and pools are
        // cleaned up.
        Release();
        SceneManager.LoadScene("Lobby");
    }

    public void GotoNextScene()
    {
        bPuse = false;
        m_aMySceneManager.GotoNextScene();
    }

    public override void Release()
    {
        base.Release();
        Singleton<PlayerManager>.Instance.Release();
        m_aMainUI?.Release();
        m_aMainUI = null;
        Singleton<MapManager>.Instance.Release();
        if(m_aMySceneManager != null)
        {
            m_aMySceneManager.Release();
        }
        m_aMySceneManager = null;
        EngineFactory.EnemyPool.DestroyAllPrefabPool();
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
