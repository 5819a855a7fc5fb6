// Bullet rules on an open 24x14 room in a running fight: flight, hits, bounce, return, homing, areas and spawns.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class RuleTestsBullets
{
    internal static PlayerManager Pm => Singleton<PlayerManager>.Instance;
    internal static float HP(ControlBase c) => c.m_aPlayerData.CurHP;
    /// <summary>
    /// A bullet counts as ended only when it is both inactive and out of PlayerManager's list.
    /// </summary>
    internal static bool Gone(BulletBase b) => !b.gameObject.activeInHierarchy && !Pm.m_ltBulletBase.Contains(b);
    /// <summary>
    /// World heading of the object's local x axis, in whole degrees.
    /// </summary>
    internal static float Z(Component c) => Deg(c.transform.TransformDirection(Vector3.right));
    /// <summary>
    /// The angle is rounded to whole degrees and moved into 0 to 359. For example (1, 1) gives 45
    /// and (0, -1) gives -90 + 360 = 270.
    /// </summary>
    internal static float Deg(Vector2 d) => (float)((Math.Round(Math.Atan2(d.y, d.x) * 180 / Math.PI) + 360) % 360);

    // A fight with these skills in the slots, time running, no wave yet, the player's auto attack held back.
    internal static TestGame Fight(params int[] skills)
    {
        TestGame g = new TestGame();
        // The slots are padded with zeros and cut to four, so Fight(108) selects 108, 0, 0, 0.
        Singleton<GameData>.Instance.m_aSaveData.ltSelectSkill = skills.Concat(new int[4]).Take(4).ToList();
        g.ToFight();
        Find<MainGameSceneLogic>().bPuse = false;
        // A near-endless cooldown on skill 0 keeps the player's auto attack from firing.
        Player.m_ltSkill[0].m_fCurCD = 1e9f;
        Room();
        // One step of 0.02 s lets the fight settle on the new room before the test begins.
        g.Host.Wait(0.02f);
        return g;
    }

    // Walls round the border and on the given cells, in the tile map and the path map alike.
    internal static void Room(params (int x, int y)[] walls)
    {
        MapManager m = Singleton<MapManager>.Instance;
        LevelTile[,] grid = new LevelTile[24, 14];
        // Clears the old tiles first, so only the border and the given cells show as wall.
        m.m_aCo.ClearAllTiles();
        for (int x = 0; x < 24; x++)
        {
            for (int y = 0; y < 14; y++)
            {
                // Cell (x, y) covers x to x+1, so its centre is at x.5, y.5, the kind of point
                // OnFloor accepts.
                bool wall = x == 0 || y == 0 || x == 23 || y == 13 || walls.Contains((x, y));
                grid[x, y] = wall ? LevelTile.wall : LevelTile.floor;
                if (wall)
                {
                    m.m_aCo.SetTile(new Vector3Int(x, y, 0), Find<LevelGenerator>().wallTile);
                }
            }
        }
        // The same grid goes into the path map, so movement and drawn tiles agree.
        m.CreateMap(24, 14, grid);
    }

    // A fighter as the waves spawn one, its behaviour tree held (tests run its tasks themselves).
    internal static T Spawn<T>(string name, float x, float y, T_Camp camp = T_Camp.E_None, ControlBase enemy = null) where T : AIControl
    {
        T c = Singleton<ResouceLoadManager>.Instance.LoadObj("Prefer/Character/" + name).GetComponent<T>();
        c.transform.position = new Vector3(x, y, 0);
        // E_None keeps the prefab's own camp.
        c.m_eCamp = camp == T_Camp.E_None ? c.m_eCamp : camp;
        // The enemy is set before Init.
        c.m_aEnemyControl = enemy;
        c.Init();
        // Registered with PlayerManager so bullets and searches find it.
        Pm.AddControlBase(c);
        if (c.m_aBehaviorTree != null)
        {
            // A disabled tree leaves the fighter idle until a test calls its tasks.
            c.m_aBehaviorTree.enabled = false;
        }
        return c;
    }

    internal static EnemyControl Goblin(float x, float y, T_Camp camp = T_Camp.E_None) => Spawn<EnemyControl>("EnemyGoblin", x, y, camp);

    // A bullet of the player's (skill 0 unless given) or of another caster, set off like ControlBase.FreeBullet does.
    internal static BulletBase Fire(string name, float x, float y, float angle, ControlBase enemy = null, int hurt = 10, int skill = 0, ControlBase from = null)
    {
        from = from ?? Player;
        GameObject o = Singleton<ResouceLoadManager>.Instance.LoadObj("Prefer/Skill/" + name);
        o.transform.position = new Vector3(x, y, 0);
        BulletBase b = o.GetComponent<BulletBase>();
        // Only the player's bullets carry a skill id, taken from the given slot; other casters
        // pass 0. Camp, fighter type and owner all come from the caster.
        b.Init(from == Player ? Player.m_ltSkill[skill].m_nSkillId : 0, hurt, angle, from.m_eCamp, from.m_PlayerType, from, enemy);
        return b;
    }

    internal static void Until(TestGame g, Func<bool> done, float seconds)
    {
        // Steps 0.02 s at a time and stops as soon as done holds, so the time given is only an
        // upper bound.
        for (int i = 0; i < seconds / 0.02f && !done(); i++)
        {
            g.Host.Wait(0.02f);
        }
        Assert.True(done(), "timed out");
    }

    [Fact]
    public void StraightShotPassesAlliesAndBulletsThenHitsOnce()
    {
        using TestGame g = Fight();
        EnemyControl ally = Goblin(9.5f, 3.5f, T_Camp.Player), first = Goblin(14.5f, 3.5f), behind = Goblin(16.5f, 3.5f);
        BulletBase other = Fire("ThunderHit", 11.5f, 3.5f, 0);
        // An enemy-camp bullet placed in the flight path.
        other.m_eCamp = T_Camp.Enemy;
        BulletBase b = Fire("Bullet", 4.5f, 3.5f, 0, null, 30);
        g.Host.Wait(0.2f);
        // After 0.2 s the shot has gone 2.4, that is 12 units per second. Unity's Vector3 ==
        // compares within a small tolerance.
        Assert.True(b.transform.position == new Vector3(6.9f, 3.5f, 0));
        Until(g, () => Gone(b), 2);
        // It passes the ally and the bullet, takes 30 from the first enemy only, and ends there,
        // with its x between 13.8 and 14.1.
        Assert.Equal((100f, 70f, 100f), (HP(ally), HP(first), HP(behind)));
        Assert.True(other.gameObject.activeInHierarchy);
        Assert.InRange(b.transform.position.x, 13.8f, 14.1f);
    }

    [Fact]
    public void ArrowReflectsOffWallsUpToItsCountThenEnds()
    {
        using TestGame g = Fight();
        BulletBase b = Fire("Arrow", 6.5f, 7.5f, 45);
        List<float> heading = new List<float> { Z(b) };
        for (int i = 0; i < 200 && !Gone(b); i++)
        {
            g.Host.Wait(0.02f);
            if (Z(b) != heading.Last())
            {
                heading.Add(Z(b));
            }
        }
        // Traced: starting up-right at 45, the top wall turns it to 315 and the right wall to 225.
        // Its next wall contact, near the bottom, ends it.
        Assert.Equal(new float[] { 45, 315, 225 }, heading);
        Assert.True(Gone(b));
        Assert.InRange(b.transform.position.y, 1, 1.45f);
    }

    [Fact]
    public void BoomerangHitsOnTheWayOutAndBackAndEndsAtItsOwner()
    {
        using TestGame g = Fight();
        EnemyControl e = Goblin(15.5f, 7.5f);
        BulletBase b = Fire("Boomerang", 12.5f, 7.5f, 0);
        float far = 0;
        // 35 steps make 0.7 s. far records the greatest distance out from the start.
        for (int i = 0; i < 35; i++)
        {
            g.Host.Wait(0.02f);
            far = Math.Max(far, b.transform.position.x - 12.5f);
        }
        // It turns back 4.6 to 5 out and hits the goblin once on the way out.
        Assert.InRange(far, 4.6f, 5f);
        Assert.Equal(90, HP(e));
        // Moving the player shows that the return follows where the owner now stands.
        Player.SetPos(new Vector2(12.5f, 4.5f));
        Until(g, () => Gone(b), 2);
        // It ends 0.8 to 1 from the player after a second hit on the way back.
        Assert.InRange(Vector2.Distance(b.transform.position, Player.GetPos()), 0.8f, 1);
        Assert.Equal(80, HP(e));
    }

    [Fact]
    public void HomingTurnsTowardItsEnemy()
    {
        using TestGame g = Fight();
        EnemyControl e = Goblin(8.5f, 10.5f);
        BulletBase b = Fire("Homing", 4.5f, 7.5f, 180, e);
        g.Host.Wait(0.02f);
        // Fired at 180, away from the goblin, it faces it after one step: the offset (4, 3) gives
        // atan2(3, 4) ≈ 36.87, rounded to 37.
        Assert.Equal(37, Z(b));
        g.Host.Wait(0.3f);
        // The goblin is moved, and the homing shot still reaches it.
        e.SetPos(new Vector2(4.5f, 11.5f));
        Until(g, () => Gone(b), 3);
        Assert.Equal(90, HP(e));
    }

    [Fact]
    public void WhirlSpinsHurtsOnceAndLastsItsTime()
    {
        using TestGame g = Fight();
        EnemyControl a = Goblin(6.5f, 7.5f), late = Goblin(6.5f, 11.5f);
        BulletBase w = Fire("Whirl", 6.5f, 7.5f, 0);
        g.Host.Wait(0.1f);
        // After 0.1 s the whirl has turned to 60 and hurt the goblin standing inside it.
        Assert.Equal(60, Z(w));
        Assert.Equal(90, HP(a));
        // A goblin entering after that first hit is not hurt, and neither is a second hit on the
        // first goblin.
        late.SetPos(new Vector2(7.5f, 7.5f));
        g.Host.Wait(0.8f);
        Assert.False(Gone(w));
        Assert.Equal((90f, 100f), (HP(a), HP(late)));
        // Still alive at 0.9 s and gone by 1.05 s.
        g.Host.Wait(0.15f);
        Assert.True(Gone(w));
    }

    [Fact]
    public void BlackHoleStopsAtItsDistancePullsStunsAndReleases()
    {
        using TestGame g = Fight(108);
        // Slot 1's skill id and a hurt value of 5 are passed. h is cast to BulletContinue to read
        // bActive.
        BulletContinue h = (BulletContinue)Fire("BlackHole", 4.5f, 7.5f, 0, null, 5, 1);
        EnemyControl a = Goblin(8.5f, 11.5f), b = Goblin(10.5f, 11.5f), c = Goblin(12.5f, 11.5f);
        Until(g, () => h.bActive, 1);
        Vector3 at = h.transform.position;
        // It settles about 4 out from 4.5, at x 8.5 to 8.65.
        Assert.InRange(at.x, 8.5f, 8.65f);
        // One unit above the centre, the goblin is stunned and hurt within 0.06 s.
        a.SetPos(new Vector2(at.x, 8.5f));
        g.Host.Wait(0.06f);
        Assert.False(a.bCanMove());
        Assert.Equal(90, HP(a));
        g.Host.Wait(0.5f);
        // Over 0.5 s it is pulled to 0.3 to 0.6 from the centre, while the hole itself stays put.
        Assert.InRange(Vector2.Distance(a.GetPos(), at), 0.3f, 0.6f);
        Assert.Equal(at, h.transform.position);
        b.SetPos(new Vector2(at.x, 6.5f));
        g.Host.Wait(0.2f);
        Assert.False(b.bCanMove());
        // Four units out, b is free to move again within 0.06 s.
        b.SetPos(new Vector2(at.x, 3.5f));
        g.Host.Wait(0.06f);
        Assert.True(b.bCanMove());
        g.Host.Wait(0.5f);
        Assert.Equal((80f, 90f), (HP(a), HP(b)));
        // A goblin arriving one unit away late in its life is still caught. The hole ends within
        // 0.6 s more and releases it.
        c.SetPos(new Vector2(at.x + 1, at.y));
        g.Host.Wait(1.2f);
        Assert.False(c.bCanMove());
        Assert.Equal(70, HP(a));
        Until(g, () => Gone(h), 0.6f);
        Assert.True(c.bCanMove());
    }

    [Fact]
    public void FanSpreadsEvenlyFromTheAim()
    {
        using TestGame g = Fight();
        List<BulletBase> before = Pm.m_ltBulletBase.ToList();
        BulletBase fan = Fire("Fan", 6.5f, 7.5f, 30, null, 25);
        // Darts are read straight after Fire, before any wait, so they exist at once.
        List<BulletBase> darts = Pm.m_ltBulletBase.Except(before).Where(d => d != fan).ToList();
        Assert.Equal(3, darts.Count);
        foreach (BulletBase d in darts)
        {
            Vector2 off = d.transform.position - new Vector3(6.5f, 7.5f, 0);
            // Each dart starts 1 from the origin, faces outward along its offset, and inherits the
            // damage, camp and owner.
            Assert.Equal(1, off.magnitude, 3);
            Assert.Equal(Z(d), Deg(off));
            Assert.Equal((25, T_Camp.Player, (ControlBase)Player), (d.nHurtValue, d.m_eCamp, d.m_aControl));
        }
        g.Host.Wait(0.12f);
        Assert.True(Gone(fan));
        List<float> z = darts.Select(Z).OrderBy(f => f).ToList();
        // The headings are evenly spaced, the lowest 15 below the aim of 30.
        Assert.Equal(z[1] - z[0], z[2] - z[1]);
        Assert.Equal(30 - 15, z[0], 3);
    }

    [Fact]
    public void NovaSpawnsABlastThatHurtsEveryoneInRange()
    {
        using TestGame g = Fight();
        EnemyControl hit = Goblin(10.5f, 7.5f), near = Goblin(9.5f, 9f), far = Goblin(9.5f, 10.8f);
        List<BulletBase> before = Pm.m_ltBulletBase.ToList();
        BulletBase nova = Fire("Nova", 6.5f, 7.5f, 0, null, 40);
        g.Host.Wait(0.28f);
        // At 0.28 s the only new bullet is the nova itself.
        Assert.Single(Pm.m_ltBulletBase.Except(before));
        g.Host.Wait(0.04f);
        Assert.True(Gone(nova));
        // By 0.32 s the nova is gone and the one new bullet is its blast, so the blast appears
        // between those times.
        BulletBase blast = Pm.m_ltBulletBase.Except(before).Single();
        Assert.Equal((40, 0f), (blast.nHurtValue, Z(blast)));
        Until(g, () => Gone(blast), 1);
        // hit and near each lose the 40 carried over; far, 3.3 above the line, keeps 100.
        Assert.Equal((60f, 60f, 100f), (HP(hit), HP(near), HP(far)));
        Assert.Contains(EngineLoop.AllObjects, o => o.activeInHierarchy && o.name.StartsWith("Spark") && Vector2.Distance(o.transform.position, blast.transform.position) < 0.01f);
    }

    [Fact]
    public void ThunderStrikesTheEnemyAtIntervalsUntilItsTime()
    {
        using TestGame g = Fight();
        EnemyControl e = Goblin(8.5f, 10.5f);
        BulletBase t = Fire("Thunder", 12.5f, 7.5f, 0, e, 10);
        float[] hp = new float[4];
        // Each round waits 0.1 s, reads HP, moves the goblin, then waits 0.5 s.
        for (int i = 0; i < 4; i++)
        {
            g.Host.Wait(0.1f);
            hp[i] = HP(e);
            e.SetPos(new Vector2(4.5f + 3 * i, 3.5f + i));
            g.Host.Wait(0.5f);
        }
        // Three strikes follow the goblin wherever it was moved, and the fourth round finds no
        // strike. By then the thunder has ended.
        Assert.Equal(new float[] { 90, 80, 70, 70 }, hp);
        Assert.True(Gone(t));
    }

    [Fact]
    public void BomberCallSpawnsAlliesAtRandomPointsWithAThirdOfTheCaster()
    {
        using TestGame g = Fight();
        PublicConst.bGameStart = false;
        EnemyControl ogre = Spawn<EnemyControl>("EnemyOgre", 3.5f, 3.5f);
        int n = Pm.m_ltControlBase.Count;
        // Cast by the ogre at (12.5, 7.5), aimed at the player.
        BulletBase call = Fire("BomberCall", 12.5f, 7.5f, 0, Player, 10, 0, ogre);
        g.Host.Wait(0.32f);
        List<ControlBase> bombers = Pm.m_ltControlBase.Skip(n).ToList();
        // Within 0.32 s exactly two fighters appear, on cell centres, in the Enemy camp, with
        // attack 80/3 and 500 HP.
        Assert.Equal(2, bombers.Count);
        foreach (ControlBase c in bombers)
        {
            Vector2 p = c.GetPos();
            Assert.True(p.x % 1 == 0.5f && p.y % 1 == 0.5f);
            Assert.Equal((T_Camp.Enemy, 80 / 3f, 500f), (c.m_eCamp, c.m_aPlayerData.CurAttack, HP(c)));
        }
        g.Host.Wait(0.2f);
        Assert.True(Gone(call));
        // By 0.52 s the call has ended without adding more fighters.
        Assert.Equal(n + 2, Pm.m_ltControlBase.Count);
    }
}
