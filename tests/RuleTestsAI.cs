// AI rules in a running fight: the trash and suicide AIs, the behaviour-tree tasks, summons.
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;
using static RuleTestsBullets;
using static TestGame;

public class RuleTestsAI
{
    /// <summary>
    /// Flattens the tree in pre-order, each parent before its children and children in their listed
    /// order.
    /// </summary>
    static IEnumerable<Task> All(Task t) => t is ParentTask p ? new[] { t }.Concat(p.children.SelectMany(All)) : new[] { t };
    /// <summary>
    /// Returns the first task of that type in that order, and throws if the tree has none.
    /// </summary>
    static T Task<T>(AIControl c) where T : Task => All(c.m_aBehaviorTree.rootTask).OfType<T>().First();
    static SharedVariable Var(AIControl c, string name) => c.m_aBehaviorTree.GetVariable(name);
    /// <summary>
    /// Index in m_ltSkill of the skill whose id matches the tree's nSkillID variable, or -1 if none
    /// matches.
    /// </summary>
    static int Picked(AIControl c) => c.m_ltSkill.FindIndex(s => s.m_nSkillId == ((SharedInt)Var(c, "nSkillID")).Value);
    static BaseBuff Stun(ControlBase c)
    {
        // The buff is returned so a test can remove the stun again with DelBuff.
        BaseBuff b = new BaseBuff(Resources.Load<BuffDataBase>("Prefer/Buff/Stun"));
        c.AddBuff(b);
        return b;
    }
    /// <summary>
    /// True only for a cell centre, where both coordinates end in .5, whose truncated cell is floor
    /// in the map.
    /// </summary>
    static bool OnFloor(Vector2 p) => p.x % 1 == 0.5f && p.y % 1 == 0.5f && Singleton<MapManager>.Instance.IsFloot((int)p.x, (int)p.y);

    [Fact]
    public void TrashAICastsAtThePlayerEveryEnemySkillCDAndWandersBetween()
    {
        using TestGame g = Fight();
        EnemyControl m = Spawn<EnemyControl>("LobbyMonster", 6.5f, 7.5f);
        List<float> casts = new List<float>();
        List<Vector2> between = new List<Vector2>();
        Vector2 stood = Vector2.zero;
        // 600 steps of 0.02 s make 12 s of fight.
        for (int i = 1; i <= 600; i++)
        {
            // Records whether a skill was running before this step, so the first step of a cast
            // can be told apart.
            bool was = m.m_aCurSkill != null;
            g.Host.Wait(0.02f);
            if (m.m_aCurSkill == null)
            {
                // Positions between casts collect the wandering path.
                between.Add(m.GetPos());
                continue;
            }
            if (!was)
            {
                casts.Add(i * 0.02f);
                stood = m.GetPos();
                // Single fails if the monster has any other live bullet, so each cast fires
                // exactly one. Its heading must be within 1 degree of the direction to the player.
                BulletBase shot = Pm.m_ltBulletBase.Single(b => b.m_aControl == m && b.gameObject.activeInHierarchy);
                Assert.InRange(Z(shot) - Deg(Player.GetPos() - stood), -1, 1);
            }
            // The monster must not move while a skill runs.
            Assert.Equal(stood, m.GetPos());
        }
        float cd = Singleton<AllSkillData>.Instance.EnemySkillCD;
        Assert.Equal(3, casts.Count);
        Assert.Equal(1, casts[0], 1);
        Assert.Equal(cd, casts[1] - casts[0], 1);
        Assert.Equal(cd, casts[2] - casts[1], 1);
        // Some point of the idle path lies more than 1 unit from where it began.
        Assert.True(between.Max(p => Vector2.Distance(p, between[0])) > 1);
    }

    [Fact]
    public void SuicideBomberChasesRoundAWallAndExplodesOnContact()
    {
        using TestGame g = Fight();
        // A wall column at x 10 spanning y 3 to 10 sits between the bomber and its target. The
        // player is parked far away.
        Room(Enumerable.Range(3, 8).Select(y => (10, y)).ToArray());
        Player.SetPos(new Vector2(1.5f, 12.5f));
        // near sits 0.9 from target and far sits 4 away, so the blast range is shown to lie
        // between them.
        EnemyControl target = Goblin(14.5f, 6.5f), near = Goblin(15.4f, 6.5f), far = Goblin(18.5f, 6.5f);
        EnemyControl bomber = Spawn<EnemyControl>("Bomber", 6.5f, 6.5f, enemy: target);
        float top = 0, bottom = 99;
        for (int i = 0; i < 500 && !bomber.bDie; i++)
        {
            g.Host.Wait(0.02f);
            Vector2 p = bomber.GetPos();
            // The bomber must keep more than 0.25 clear of every wall while it chases.
            Assert.True(Singleton<MapManager>.Instance.SDFStatic(p, out NodeItem w) > 0.25f);
            top = System.Math.Max(top, p.y);
            bottom = System.Math.Min(bottom, p.y);
        }
        Assert.True(bomber.bDie);
        // Since the wall spans y 3 to 10, reaching above 11 or below 3 shows the bomber went round
        // an end of it.
        Assert.True(top > 11 || bottom < 3);
        Assert.InRange(Vector2.Distance(bomber.GetPos(), target.GetPos()), 0, 0.9f);
        // target and near each lose 80; far keeps all 100.
        Assert.Equal((20f, 20f, 100f), (HP(target), HP(near), HP(far)));
        Assert.Contains(EngineLoop.AllObjects, o => o.activeInHierarchy && o.name.StartsWith("Spark") && Vector2.Distance(o.transform.position, bomber.GetPos()) < 0.01f);
        g.Host.Wait(0.04f);
        // 0.04 s after the blast, the bomber has left the fighter list.
        Assert.DoesNotContain(bomber, Pm.m_ltControlBase);
    }

    [Fact]
    public void SkillPickingTasks()
    {
        using TestGame g = Fight();
        // The wall cell (7,3) lies between the goblin and the player on row 3.5 only.
        Room((7, 3));
        EnemyControl gob = Goblin(6.5f, 7.5f);
        // Puts the player d to the right of the goblin on row y, then runs the target task and the
        // distance-based skill task as one tree step would.
        int Pick(float d, float y)
        {
            gob.SetPos(new Vector2(6.5f, y));
            Player.SetPos(new Vector2(6.5f + d, y));
            Task<GetTargetByDis>(gob).OnUpdate();
            Task<GetSkillByDis>(gob).OnUpdate();
            return Picked(gob);
        }
        // The thresholds sit at 2.5 and 5 inclusive: distance 2 picks 0, 2.5 and 4.9 pick 1, and 5
        // and 7 pick 2.
        Assert.Equal(new[] { 0, 1, 1, 2, 2 }, new[] { 2, 2.5f, 4.9f, 5, 7 }.Select(d => Pick(d, 7.5f)));
        // At the same distance 2 but with the wall cell in between, skill 2 is picked instead of
        // 0.
        Assert.Equal(2, Pick(2, 3.5f));
        EnemyControl ally = Goblin(4.5f, 3.5f, T_Camp.Player);
        // With a Player-camp goblin 2 away on the open side, the nearest-enemy search returns the
        // offset to that ally rather than to the player.
        Assert.Equal(ally.GetPos() - gob.GetPos(), Pm.GetAngleByNearEnemyControlBase(gob, float.MaxValue, out ControlBase near));
        GetTargetByDis search = Task<GetTargetByDis>(gob);
        search.bSelectPlayer = false;
        ((SharedFloat)Var(gob, "fDis")).Value = 10;
        // Searching without the player and with fDis 10, offsets of 4 and 7 succeed and 12 fails.
        Assert.Equal(new[] { TaskStatus.Success, TaskStatus.Failure, TaskStatus.Success }, new[] { 4, 12, 7f }.Select(d =>
        {
            ally.SetPos(gob.GetPos() + new Vector2(d, 0));
            return search.OnUpdate();
        }));

        EnemyControl sham = Spawn<EnemyControl>("EnemyShaman", 16.5f, 7.5f);
        GetQuenSkill quen = Task<GetQuenSkill>(sham);
        // The queue task walks the shaman's skills in order and wraps: 0, 1, 2, 0.
        Assert.Equal(new[] { 0, 1, 2, 0 }, Enumerable.Range(0, 4).Select(i => quen.OnUpdate() == TaskStatus.Success ? Picked(sham) : -1));
        Random.InitState(3);
        GetRandomSkill rnd = Task<GetRandomSkill>(sham);
        // The fixed seed makes the 30 random picks repeatable, and together they must cover every
        // index from 0 to 2.
        Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, 30).Select(i => rnd.OnUpdate() == TaskStatus.Success ? Picked(sham) : -1).Distinct().OrderBy(i => i));

        AutoSelectSkill auto = Task<AutoSelectSkill>(sham);
        // As in the tree, each failed tick ends the task.
        int Ticks(BTConditionalBase t)
        {
            int n = 1;
            // Counts updates up to the first success and stops at 200. The loop never advances the
            // game clock.
            for (; n < 200 && t.OnUpdate() == TaskStatus.Failure; n++)
            {
                t.OnEnd();
            }
            return n;
        }
        // The default interval takes 50 or 51 updates. At 0.5 it takes 25 or 26, so each update
        // counts as about 0.02 s.
        Assert.InRange(Ticks(auto), 50, 51);
        Assert.InRange(Picked(sham), 0, 2);
        auto.fSkillIntervalCD = 0.5f;
        auto.OnEnd();
        BaseBuff stun = Stun(sham);
        // While stunned the task never succeeds within the 200-update cap.
        Assert.Equal(200, Ticks(auto));
        sham.DelBuff(stun);
        Assert.InRange(Ticks(auto), 25, 26);

        CanAttack can = Task<CanAttack>(gob);
        IsDie die = Task<IsDie>(gob);
        // A fresh goblin can attack at once and is not dead.
        Assert.Equal((TaskStatus.Success, TaskStatus.Failure), (can.OnUpdate(), die.OnUpdate()));
        can.fSkillIntervalCD = 0.5f;
        can.OnEnd();
        Assert.InRange(Ticks(can), 25, 26);
        Stun(gob);
        // A stun blocks the attack check straight away.
        Assert.Equal(TaskStatus.Failure, can.OnUpdate());
        gob.Die();
        Assert.Equal(TaskStatus.Success, die.OnUpdate());
    }

    [Fact]
    public void PositionTasksAndMoveToPos()
    {
        using TestGame g = Fight();
        // A wall column at x 10 and two cells at (13,7) and (13,8) give the path search obstacles.
        Room(Enumerable.Range(3, 8).Select(y => (10, y)).Concat(new[] { (13, 7), (13, 8) }).ToArray());
        EnemyControl gob = Goblin(6.5f, 7.5f);
        GetPosToTarget to = Task<GetPosToTarget>(gob);
        SharedVector2 pos = (SharedVector2)Var(gob, "MoveToTargetPos");
        Random.InitState(5);
        // Each of 20 draws must succeed and land on a floor cell centre that meets the given test.
        void Draws(Vector2 at, ControlBase target, System.Func<Vector2, bool> ok)
        {
            Player.SetPos(at);
            Var(gob, "aTarget").SetValue(target);
            for (int i = 0; i < 20; i++)
            {
                Assert.Equal(TaskStatus.Success, to.OnUpdate());
                Assert.True(OnFloor(pos.Value) && ok(pos.Value));
            }
        }
        // Target beyond the wall: each point lies within 2 of it. Target 2 away: each point lies 5
        // to 8 from the goblin. No target: any floor point passes.
        Draws(new Vector2(12.5f, 7.5f), Player, p => Vector2.Distance(p, Player.GetPos()) <= 2);
        Draws(new Vector2(8.5f, 7.5f), Player, p => Vector2.Distance(p, gob.GetPos()) is >= 5 and <= 8);
        Draws(Vector2.zero, null, p => true);

        MoveToPos mv = Task<MoveToPos>(gob);
        // Sets the destination and runs MoveToPos until it leaves Running or 600 steps pass. Every
        // step the goblin must keep its own radius, less 0.05, clear of walls.
        TaskStatus Run(Vector2 dest)
        {
            pos.Value = dest;
            mv.OnStart();
            TaskStatus s = TaskStatus.Running;
            float top = 0;
            for (int i = 0; i < 600 && s == TaskStatus.Running; i++)
            {
                s = mv.OnUpdate();
                g.Host.Wait(0.02f);
                Assert.True(Singleton<MapManager>.Instance.SDFStatic(gob.GetPos(), out NodeItem w) > gob.fPlayerR - 0.05f);
                top = System.Math.Max(top, gob.GetPos().y);
            }
            return s;
        }
        Player.SetPos(new Vector2(1.5f, 1.5f));
        Var(gob, "aTarget").SetValue(null);
        // With no target, the goblin reaches a point past the wall to within 0.3.
        Assert.Equal(TaskStatus.Success, Run(new Vector2(14.5f, 7.5f)));
        Assert.InRange(Vector2.Distance(gob.GetPos(), new Vector2(14.5f, 7.5f)), 0, 0.3f);
        Player.SetPos(new Vector2(18.5f, 7.5f));
        Var(gob, "aTarget").SetValue(Player);
        // With the player as target, it stops short of the destination, between 1 and its attack
        // distance from the player, and is no longer moving.
        Assert.Equal(TaskStatus.Success, Run(new Vector2(21.5f, 7.5f)));
        Assert.InRange(Vector2.Distance(gob.GetPos(), Player.GetPos()), 1, gob.fAttackDis);
        Assert.Equal(Vector2.zero, gob.MoveVector);
        Stun(gob);
        pos.Value = new Vector2(14.5f, 3.5f);
        mv.OnStart();
        // A stunned goblin fails on its first update.
        Assert.Equal(TaskStatus.Failure, mv.OnUpdate());
    }

    [Fact]
    public void SummonJoinsTheCasterCampAndWandersOnTheFloor()
    {
        using TestGame g = Fight();
        EnemyControl caster = Goblin(3.5f, 3.5f);
        int n = Pm.m_ltControlBase.Count;
        // Fired at (12.5, 7.5) by an enemy-camp caster, with a hurt value of 10.
        Fire("SummonCall", 12.5f, 7.5f, 0, null, 10, 0, caster);
        SummonControl s = (SummonControl)Pm.m_ltControlBase.Skip(n).Single();
        // The only new fighter is a summon in the caster's Enemy camp, standing where the bullet
        // was fired.
        Assert.Equal((T_Camp.Enemy, T_PlayerType.Summon), (s.m_eCamp, s.m_PlayerType));
        Assert.Equal(new Vector2(12.5f, 7.5f), s.GetPos());
        SharedVector2 to = (SharedVector2)Var(s, "MoveToTargetPos");
        Vector2 from = s.GetPos(), last = to.Value;
        int draws = 0;
        // 150 steps of 0.02 s make 3 s. The test never runs the summon's tasks itself, so any
        // change of MoveToTargetPos comes from the fight.
        for (int i = 0; i < 150; i++)
        {
            Vector2 p = s.GetPos();
            g.Host.Wait(0.02f);
            if (to.Value != last)
            {
                draws++;
                last = to.Value;
                // Each new destination is a floor cell centre within 3.1 of where the summon stood
                // before that step.
                Assert.True(OnFloor(last) && Vector2.Distance(last, p) <= 3.1f);
            }
        }
        Assert.True(draws > 0 && Vector2.Distance(from, s.GetPos()) > 0.5f);
    }
}
