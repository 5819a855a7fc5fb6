// Rules under the jobs: commands, path finding and the distance field, stages, sprite paths.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests share one static world: Map() rebuilds the map on the shared MapManager singleton, and
/// the wave and sprite tests build a TestGame, which clears every singleton first.
/// </summary>
public class RuleTestsWorld
{
    [Fact]
    public void CommandQueueTriggerListenersAndSwap()
    {
        CommandManager m = new CommandManager();
        List<int> got = new List<int>();
        CommandType t = CommandType.CmdType_StartCD;
        Cmd_StartCD Cd(int n) => new Cmd_StartCD { nSkillID = n };
        CommandListenerDeleagate a = c => got.Add(((Cmd_StartCD)c).nSkillID);
        CommandListenerDeleagate b = c => { if (((Cmd_StartCD)c).nSkillID == 7) m.VQueueCommand(Cd(8)); };

        // Cd(0) is queued while no listener is registered; a is added before the tick, yet got
        // stays empty, so that command is never delivered.
        m.VQueueCommand(Cd(0));
        Assert.True(m.VAddListener(a, t));
        Assert.False(m.VAddListener(a, t));
        m.VTick(int.MaxValue);
        Assert.Empty(got);
        // VTriggerCommand dispatches at once, returning false for a type nobody listens to and
        // true once a listens.
        Assert.False(m.VTriggerCommand(new Cmd_PlayerDie()));
        Assert.True(m.VTriggerCommand(Cd(1)));
        Assert.Equal(new[] { 1 }, got);

        m.VQueueCommand(Cd(2));
        m.VQueueCommand(Cd(3));
        m.VQueueCommand(Cd(4));
        // Queued commands reach listeners only on VTick, so got still holds just the 1.
        Assert.Single(got);
        // With false, VAbortCommand drops only the oldest queued command of the type, here Cd(2),
        // leaving 3 and 4.
        Assert.True(m.VAbortCommand(t, false));
        m.VTick(int.MaxValue);
        Assert.Equal(new[] { 1, 3, 4 }, got);
        m.VQueueCommand(Cd(5));
        m.VQueueCommand(Cd(6));
        // With true it drops every queued command of the type (5 and 6); a second call, or a type
        // with nothing queued, returns false.
        Assert.True(m.VAbortCommand(t, true));
        Assert.False(m.VAbortCommand(t, true));
        Assert.False(m.VAbortCommand(CommandType.CmdType_PlayerDie, true));
        m.VTick(int.MaxValue);
        Assert.Equal(3, got.Count);

        m.VAddListener(b, t);
        // Listener b queues Cd(8) while the tick is dispatching Cd(7); even with int.MaxValue
        // passed, Cd(8) waits for the next tick, so a tick never runs commands queued during
        // itself.
        m.VQueueCommand(Cd(7));
        m.VTick(int.MaxValue);
        Assert.Equal(new[] { 1, 3, 4, 7 }, got);
        m.VTick(int.MaxValue);
        Assert.Equal(new[] { 1, 3, 4, 7, 8 }, got);

        Assert.True(m.VRemoveListener(a, t));
        Assert.False(m.VRemoveListener(a, t));
        // Only a is removed; b still hears Cd(9) but queues nothing since 9 is not 7, so got keeps
        // five entries.
        m.VTriggerCommand(Cd(9));
        Assert.Equal(5, got.Count);
    }

    // Rows from the top; '#' wall. A wall column at x=4 with a gap at y=5, and a sealed pocket at (8,1)-(8,2).
    static void Map()
    {
        string[] rows =
        {
            "##########",
            "#........#",
            "#...#....#",
            "#...#...##",
            "#...#..#.#",
            "#...#..#.#",
            "##########",
        };
        int w = rows[0].Length, h = rows.Length;
        LevelTile[,] grid = new LevelTile[w, h];
        for (int x = 0; x < w; x++)
        {
            for (int y = 0; y < h; y++)
            {
                // Row strings run top to bottom while y grows upward, so y=0 reads rows[6], the
                // bottom wall row, and y=5 reads rows[1], where x=4 is the gap.
                grid[x, y] = rows[h - 1 - y][x] == '#' ? LevelTile.wall : LevelTile.floor;
            }
        }
        Singleton<MapManager>.Instance.CreateMap(w, h, grid);
    }

    [Fact]
    public void AStarStraightDetourWallGoalNoPath()
    {
        Map();
        AStartFindPath f = Singleton<AStartFindPath>.Instance;
        Vector2 s = new Vector2(2.5f, 2.5f);

        // (2,2) to (2,4) is open, so the result is a single node: the start cell is left out and
        // the collinear (2,3) is dropped.
        List<NodeItem> p = f.FindingPath(s, new Vector2(2.5f, 4.5f), 0.4f);
        Assert.Equal((2, 4), (p.Single().x, p.Single().y));

        p = f.FindingPath(s, new Vector2(6.5f, 2.5f), 0.4f);
        // The wall column forces a detour through the y=5 gap: (2,2) up to (3,5), along to (5,5),
        // down to (6,2), each straight run collapsed to its end cell.
        Assert.Equal("35 55 62", string.Join(" ", p.Select(i => i.x + "" + i.y)));
        // The last turn stays: going straight from (5,1) to (4,5) would cross the wall column.
        p = f.FindingPath(new Vector2(5.5f, 1.5f), new Vector2(4.5f, 5.5f), 0.4f);
        Assert.Equal("55 45", string.Join(" ", p.Select(i => i.x + "" + i.y)));

        // A goal inside wall cell (4,2) gives null, while an open but unreachable goal, like the
        // sealed pocket below, gives an empty list.
        Assert.Null(f.FindingPath(s, new Vector2(4.5f, 2.5f), 0.4f));
        Assert.Empty(f.FindingPath(s, new Vector2(8.5f, 1.5f), 0.4f));
        // Cell (2,5) is open and its centre lies 0.5 from the top wall row; with 0.6 as the third
        // argument instead of 0.4 no path is found.
        Assert.Empty(f.FindingPath(s, new Vector2(2.5f, 5.5f), 0.6f));
    }

    [Fact]
    public void DistanceFieldAndWallNormal()
    {
        Map();
        MapManager m = Singleton<MapManager>.Instance;
        NodeItem n;
        // Inside a wall cell the distance is 0 and n is that cell.
        Assert.Equal(0, m.SDFStatic(new Vector2(4.5f, 2.5f), out n));
        Assert.Equal((4, 2), (n.x, n.y));
        // From (2.5,2.5) the nearest wall faces are 1.5 away on three sides, yet the asserted
        // value is 1.
        Assert.Equal(1, m.SDFStatic(new Vector2(2.5f, 2.5f), out n));
        // (3.8,2.5) is 0.2 left of the face x=4 of wall cell (4,2), and the gradient points
        // straight away from that face, (-1,0).
        Assert.Equal(0.2f, m.SDFStatic(new Vector2(3.8f, 2.5f), out n), 4);
        Assert.Equal((4, 2), (n.x, n.y));
        Assert.Equal(new Vector2(-1, 0), m.GetBoxGradient(new Vector2(3.8f, 2.5f), n));
        // (3.8,5.2) sits beside corner (4,5) of cell (4,4): dx=0.2, dy=0.2, distance sqrt(0.08) ≈
        // 0.283, and the gradient is (-1,1) normalized.
        Assert.Equal((float)Math.Sqrt(0.08), m.SDFStatic(new Vector2(3.8f, 5.2f), out n), 4);
        Assert.Equal((4, 4), (n.x, n.y));
        Vector2 g = m.GetBoxGradient(new Vector2(3.8f, 5.2f), n);
        Assert.Equal(-0.7071f, g.x, 3);
        Assert.Equal(0.7071f, g.y, 3);

        // With a zero second argument and 0, GetInclineBoxGradient returns just the point's own
        // direction.
        Test t = new GameObject("Test").AddComponent<Test>();
        Assert.Equal(new Vector2(1, 0), t.GetBoxGradient(new Vector2(1.5f, 0.9f), Vector2.one));
        Assert.Equal(new Vector2(-2, -1).normalized, t.GetInclineBoxGradient(new Vector2(-2, -1), Vector2.zero, 0));
    }

    static void Kill(PlayerManager pm)
    {
        // Iterates a copy so that any change SubHP makes to m_ltControlBase cannot break the loop.
        foreach (ControlBase c in pm.m_ltControlBase.ToList())
        {
            c.SubHP(100000);
        }
    }

    [Fact]
    public void WavesBossAndStageScaling()
    {
        using TestGame g = new TestGame();
        PlayerManager pm = Singleton<PlayerManager>.Instance;
        g.ToFight(0);
        PublicConst.bGameStart = false;
        g.PickBuff(0);
        g.Host.Wait(0.9f);
        // Counting the 0.02 s wait inside PickBuff, the first wave is absent at 0.92 s and present
        // with two enemies at 1.12 s, all at full HP, none a boss.
        Assert.Empty(pm.m_ltControlBase);
        g.Host.Wait(0.2f);
        Assert.Equal(2, pm.m_ltControlBase.Count);
        Assert.All(pm.m_ltControlBase, c => Assert.Equal(c.MaxHP, c.m_aPlayerData.CurHP));
        Assert.True(pm.BossControl == null);
        pm.m_ltControlBase[0].SubHP(100000);
        // With one enemy of the wave still alive, no new wave appears within 1.5 s.
        g.Host.Wait(1.5f);
        Assert.Single(pm.m_ltControlBase);
        Kill(pm);
        g.Host.Wait(0.9f);
        Assert.Empty(pm.m_ltControlBase);
        g.Host.Wait(0.2f);
        // Clearing the wave brings the boss wave between 0.9 and 1.1 s later, and BossControl
        // points at that boss.
        Assert.True(pm.m_ltControlBase.Single().bIsBoss);
        Assert.Same(pm.BossControl, pm.m_ltControlBase[0]);
        Kill(pm);
        g.Host.Wait(0.1f);
        // Killing the boss clears stage 1, which the show output reports.
        Assert.Contains("通过第 1 关", g.Run("show"));

        g.PickBuff(0);
        g.Host.Wait(1.1f);
        Assert.NotEmpty(pm.m_ltControlBase);
        foreach (ControlBase c in pm.m_ltControlBase)
        {
            // In stage 2 every spawned enemy's BaseAttack is 1.2 times AttackValue, e.g. 10
            // becomes 12.
            Assert.Equal(c.AttackValue * 1.2f, c.m_aPlayerData.BaseAttack, 3);
        }
        Kill(pm);
        g.Host.Wait(1.2f);
        // The next stage-2 wave holds one normal enemy and then a boss, in list order.
        Assert.Equal(new[] { false, true }, pm.m_ltControlBase.Select(c => c.bIsBoss));

        // Each group draws one enemy by the weights: at 1/1/1 all three come up.
        WeightData W(string s) => new WeightData { nWeight = 1, strEnemyPath = "Prefer/Character/" + s };
        RandomEnemySpwan group = new RandomEnemySpwan { ltEnemy = new List<WeightData> { W("EnemyGoblin"), W("EnemyShaman"), W("EnemyOgre") } };
        MySceneManager scene = new MySceneManager(null);
        scene.Init();
        // Reflection writes the private m_aCurEnemyWave with 30 copies of the group, so one
        // Tick(0) makes 30 draws; if draws are independent, a given type misses all 30 with chance
        // (2/3)^30, about 5e-6.
        typeof(MySceneManager).GetField("m_aCurEnemyWave", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scene, new EnemyWave { ltRandomEnemySpwan = Enumerable.Repeat(group, 30).ToList() });
        List<ControlBase> before = pm.m_ltControlBase.ToList();
        scene.Tick(0);
        // Except(before) keeps only the enemies this Tick added; the three types are told apart by
        // their MaxHP.
        Assert.Equal(new[] { 100, 200, 1500 }, pm.m_ltControlBase.Except(before).Select(c => c.MaxHP).Distinct().OrderBy(h => h));
    }

    [Fact]
    public void SpritePaths()
    {
        using TestGame g = new TestGame();
        g.Host.Wait(0.1f);
        UIManager ui = Singleton<UIManager>.Instance;
        // A path is an atlas path, a colon, then the sprite name.
        Assert.Equal("Lev2", ui.SetSpriteFromSpriteAtlas("Prefer/UI/Atlas/BuffIcon:Lev2").name);
        Assert.Equal(new[] { "Lev1", "Lev2", "Lev3", "Lev4" }, Enum.GetValues<T_Quality>().Select(q => ui.GetSpriteByQuality(q).name));
        // T_Quality values map in order to Lev1..Lev4; a value past them gives null.
        Assert.Null(ui.GetSpriteByQuality((T_Quality)4));
        // A missing or extra ':' segment, an unknown atlas, or an empty string each give null.
        foreach (string bad in new[] { "Prefer/UI/Atlas/BuffIcon", "Prefer/UI/Atlas/BuffIcon:Lev1:x", "Prefer/UI/Atlas/None:Lev1", "" })
        {
            Assert.Null(ui.SetSpriteFromSpriteAtlas(bad));
        }
        // Skills with an empty icon path are skipped; every other player skill icon must resolve.
        foreach (SkillData s in Singleton<AllSkillData>.Instance.PlayerSkill.Where(s => s.SkillIconPath != ""))
        {
            Assert.NotNull(ui.SetSpriteFromSpriteAtlas(s.SkillIconPath));
        }
    }
}
