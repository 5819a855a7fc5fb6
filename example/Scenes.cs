// Composes the scenes the game loads by name, with only the objects and inspector values the code reads.
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.Tilemaps;

public static class Scenes
{
    public static void Register()
    {
        EngineLoop.RegisterScene("Main", ComposeMain);
        EngineLoop.RegisterScene("Lobby", ComposeLobby);
        EngineLoop.RegisterScene("Fight1", ComposeFight);
    }

    /// <summary>
    /// Passing false to SetParent keeps the local position, rotation and scale as set instead of
    /// preserving the world placement. A tag is applied only when one is given.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = null)
    {
        GameObject obj = new GameObject(name);
        if (parent != null)
        {
            obj.transform.SetParent(parent, false);
        }
        if (tag != null)
        {
            obj.tag = tag;
        }
        return obj;
    }

    static void ComposeMain()
    {
        GameObject main = Make("Main");
        // GameHost finds the UI tree by this tag, and the six parents made below become its
        // top-level paths, such as HUDParent.
        GameObject uiRoot = Make("UIRoot", main.transform, "UIRoot");
        uiRoot.AddComponent<RectTransform>();
        Camera uiCamera = Make("UICamera", uiRoot.transform).AddComponent<Camera>();
        uiCamera.orthographic = true;
        uiRoot.AddComponent<Canvas>().worldCamera = uiCamera;
        foreach (string level in new[] { "HUDParent", "MenuParent", "PopUIParent", "MsgBoxParent", "LoadingParent", "TopParent" })
        {
            Make(level, uiRoot.transform).AddComponent<RectTransform>();
        }
        Make("Hide", main.transform, "Hide");
        // The player skills unlocked on a first run.
        main.AddComponent<Main>().ltInitOpenSkill = new List<int> { 101, 102, 103, 104 };
        main.AddComponent<Test>();
    }

    static void ComposeLobby()
    {
        LobbySceneLogic logic = Make("LobbySceneLogic").AddComponent<LobbySceneLogic>();
        // The out parameters write the cameras straight into the logic's fields.
        logic.m_aLevelGenerator = ComposeMap(out logic.m_aMainCamera, out logic.m_aVirtualCamera);
        logic.strPlayerPath = "Prefer/Character/LobbyMonster";
    }

    static void ComposeFight()
    {
        MainGameSceneLogic logic = Make("MainGameSceneLogic").AddComponent<MainGameSceneLogic>();
        LevelGenerator level = ComposeMap(out logic.m_aMainCamera, out logic.m_aVirtualCamera);
        logic.m_aLevelGenerator = level;
        // The fight logic gets the same grid and tilemap objects that the level generator paints,
        // not copies.
        logic.m_aGrid = level.m_aGrid;
        logic.m_aBG = level.m_aBG;
        logic.m_aCo = level.m_aCo;
        logic.m_aMiniMapCamera = Make("MiniMap Camera").AddComponent<Camera>();
        logic.m_aMiniMapCamera.orthographic = true;
        logic.strPlayerPath = "Prefer/Character/Player";
    }

    // Cameras, the grid with its three tilemaps and the level generator with its tiles.
    static LevelGenerator ComposeMap(out Camera mainCamera, out CinemachineVirtualCamera vcam)
    {
        // The MainCamera tag lets Camera.main find it. orthographicSize 7 shows 14 world units
        // vertically, and z = -10 puts the camera in front of tilemaps at z = 0.
        mainCamera = Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
        mainCamera.orthographic = true;
        mainCamera.orthographicSize = 7;
        mainCamera.transform.position = new Vector3(0, 0, -10);
        vcam = Make("CM vcam").AddComponent<CinemachineVirtualCamera>();
        GameObject grid = Make("Grid");
        LevelGenerator level = Make("LevelGenerator").AddComponent<LevelGenerator>();
        level.m_aGrid = grid.AddComponent<Grid>();
        level.m_aBG = Make("BG", grid.transform).AddComponent<Tilemap>();
        // Only this tilemap gets the Wall tag, layer 8 and a TilemapCollider2D, so wall tiles
        // collide while floor and empty tiles do not.
        GameObject co = Make("Co", grid.transform, "Wall");
        co.layer = 8;
        level.m_aCo = co.AddComponent<Tilemap>();
        co.AddComponent<TilemapCollider2D>();
        level.m_aEmpty = Make("Empty", grid.transform).AddComponent<Tilemap>();
        level.floorTile = MakeTile("floor");
        level.wallTile = MakeTile("wall");
        level.bottomWallTile = MakeTile("bottomWall");
        level.emptyTileBase = MakeTile("empty");
        return level;
    }

    static TileBase MakeTile(string name)
    {
        // Each tile carries only a name; no sprite is assigned.
        Tile tile = ScriptableObject.CreateInstance<Tile>();
        tile.name = name;
        return tile;
    }
}
