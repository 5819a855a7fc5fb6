// Rules the fights rest on: damage, buffs and the skill gates, through the game's own classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using A = T_BaseCharacterAttribute;

public class RuleTests
{
    /// <summary>
    /// Loads the goblin prefab through the resource manager and runs Init, so its player data is
    /// ready for the buff and damage calls. It is neither placed nor registered with PlayerManager,
    /// which is enough for these rules but not for anything that needs the running fight.
    /// </summary>
    static EnemyControl Goblin()
    {
        EnemyControl c = Singleton<ResouceLoadManager>.Instance.LoadObj("Prefer/Character/EnemyGoblin").GetComponent<EnemyControl>();
        c.Init();
        return c;
    }

    /// <summary>
    /// Loads the buff data asset from its Resources path and hands it to the overload below.
    /// </summary>
    static BaseBuff Add(ControlBase c, string path) => Add(c, Resources.Load<BuffDataBase>(path));

    /// <summary>
    /// Wraps the data in a fresh BaseBuff and adds it through ControlBase.AddBuff. It returns that
    /// instance so a test can later pass it to DelBuff or look for it in m_ltAllBuff.
    /// </summary>
    static BaseBuff Add(ControlBase c, BuffDataBase d)
    {
        BaseBuff b = new BaseBuff(d);
        c.AddBuff(b);
        return b;
    }

    /// <summary>
    /// Builds buff data in memory with these defaults: not a base-attribute buff, m_fAllTime of -1
    /// and always active. The optional callback runs last, so it can override any default, such as
    /// the depend attribute or the active type.
    /// </summary>
    static BuffDataBase Buff(A attr, float value, Action<BuffDataBase> set = null)
    {
        BuffDataBase b = ScriptableObject.CreateInstance<BuffDataBase>();
        b.m_eBaseCharacterAttribute = attr;
        b.m_fValue = value;
        b.m_bBaseAttribute = false;
        b.m_fAllTime = -1;
        b.m_eBuffActiveType = T_BuffActiveType.E_Always;
        set?.Invoke(b);
        return b;
    }

    // "E_Crit=1,E_HP=50": base attributes set on the fighter.
    static void Set(ControlBase c, string spec)
    {
        // Empty entries are dropped, so an empty spec sets nothing; DamageRules relies on this for
        // fighters with no changes.
        foreach (string kv in spec.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] p = kv.Split('=');
            // Enum.Parse throws on a name that is not a T_BaseCharacterAttribute. The invariant
            // culture makes "1.5" parse the same on every locale. Each value overwrites the base
            // attribute in place.
            c.m_aPlayerData.m_mapBaseAttribute[Enum.Parse<A>(p[0])] = float.Parse(p[1], CultureInfo.InvariantCulture);
        }
    }

    static List<Cmd_ShowHurtValue> Listen()
    {
        List<Cmd_ShowHurtValue> l = new List<Cmd_ShowHurtValue>();
        // Every ShowHurtValue command sent after this point is collected, cast to
        // Cmd_ShowHurtValue.
        Singleton<CommandManager>.Instance.VAddListener(c => l.Add((Cmd_ShowHurtValue)c), CommandType.CmdType_ShowHurtValue);
        return l;
    }

    static string Shown(List<Cmd_ShowHurtValue> l)
    {
        // Runs the command manager with an unbounded budget so queued commands reach the listener
        // before the list is read.
        Singleton<CommandManager>.Instance.VTick(int.MaxValue);
        // An E_Spe entry shows its text, and any other entry shows its type and value, for example
        // "E_Normal 35". Clearing the list afterwards means the next call sees only newer hits.
        string s = string.Join(",", l.Select(c => c.nType == Cmd_ShowHurtValue.HurtType.E_Spe ? c.strDes : c.nType + " " + c.fValue));
        l.Clear();
        return s;
    }

    /// <summary>
    /// Each row reads attacker spec, target spec, hit, target HP after, attacker HP after, shown
    /// text. Traced from the rows: a hit of 50 on defence 15 shows 35 and leaves 65, and defence 80
    /// against 50 still shows 1. With suck blood 0.5 the attacker at 50 gains half of the 40 dealt
    /// and ends at 70. Cut 0.25 turns 40 into 30 and leaves 70. Dodge and invincible leave HP at
    /// 100, and Miaosha leaves 0 and dead.
    /// </summary>
    [Theory]
    [InlineData("", "E_PhysicsDefense=15", 50, 65, 100, "E_Normal 35")]
    [InlineData("", "E_PhysicsDefense=80", 50, 99, 100, "E_Normal 1")]
    [InlineData("E_Crit=1,E_CritValue=1.5", "E_PhysicsDefense=10", 30, 40, 100, "E_Crit 60")]
    [InlineData("", "E_Dodge=1", 50, 100, 100, "Miss")]
    [InlineData("", "E_Invincible=1", 50, 100, 100, "无敌")]
    [InlineData("E_Miaosha=1", "E_PhysicsDefense=15", 5, 0, 100, "Bingo")]
    [InlineData("E_SuckBlood=0.5,E_HP=50", "", 40, 60, 70, "E_Normal 40")]
    [InlineData("", "E_CutHurtValue=0.25", 40, 70, 100, "E_Normal 30")]
    public void DamageRules(string attacker, string target, int hit, int hp, int attackerHp, string shown)
    {
        using TestGame g = new TestGame();
        EnemyControl a = Goblin();
        EnemyControl t = Goblin();
        Set(a, attacker);
        Set(t, target);
        List<Cmd_ShowHurtValue> l = Listen();
        a.HurtCharacter(0, hit, t);
        Assert.Equal(shown, Shown(l));
        Assert.Equal(hp, t.m_aPlayerData.CurHP);
        // The death flag must follow HP reaching zero, and only then.
        Assert.Equal(hp == 0, t.bDie);
        Assert.Equal(attackerHp, a.m_aPlayerData.CurHP);
    }

    [Fact]
    public void ArmourSavesOnce()
    {
        using TestGame g = new TestGame();
        EnemyControl a = Goblin();
        EnemyControl r = Goblin();
        // Loads the revive buff from its asset.
        Add(r, "Prefer/Buff/Random3/Fuhuojia");
        r.m_aPlayerData.CurHP = 10;
        List<Cmd_ShowHurtValue> l = Listen();

        // Traced: 10 HP takes 50, the revive fires and adds 100, giving 60. The shown list gets
        // the buff's own text after the hit, and E_Fuhuo drops to 0, so the second hit of 80
        // kills.
        a.HurtCharacter(0, 50, r);
        Assert.Equal("E_Normal 50,复活甲", Shown(l));
        Assert.False(r.bDie);
        Assert.Equal(10 - 50 + 100, r.m_aPlayerData.CurHP);
        Assert.Equal(0, r.m_aPlayerData.GetBaseOrCurAttributeByType(A.E_Fuhuo));
        a.HurtCharacter(0, 80, r);
        Assert.True(r.bDie);
    }

    [Fact]
    public void TemporaryBaseDependAndExpiry()
    {
        using TestGame g = new TestGame();
        EnemyControl c = Goblin();
        BaseData d = c.m_aPlayerData;

        // This base-attribute buff raises BaseAttack from 10 to 20. Removing it does not take the
        // 20 back, which the next assertion checks.
        BaseBuff atk = Add(c, "Prefer/Buff/Random1/Attack");
        Assert.Equal(20, d.BaseAttack);
        c.DelBuff(atk);
        Assert.Equal(20, d.CurAttack);

        BaseBuff slow = Add(c, "Prefer/Buff/Slow");
        Assert.Equal((2f, 1f), (d.BaseMoveSpeed, d.CurMoveSpeed));
        // Traced: 1.9 s in, the slow still holds, and 0.2 s later it has lapsed and left
        // m_ltAllBuff. Its length therefore lies between 1.9 and 2.1 s.
        d.TickBuff(1.9f);
        Assert.Equal(1, d.CurMoveSpeed);
        d.TickBuff(0.2f);
        Assert.Equal(2, d.CurMoveSpeed);
        Assert.DoesNotContain(slow, d.m_ltAllBuff);

        // 0.1 of max HP is added to current attack only: 20 plus 10 gives 30, with the base left
        // at 20.
        Add(c, Buff(A.E_Attack, 0.1f, b => b.m_eDependCharacterAttribute = A.E_MaxHP));
        Assert.Equal((20f, 30f), (d.BaseAttack, d.CurAttack));
        // As a base buff depending on base attack, defence becomes 0.5 × 20 = 10. The next buff
        // depends on current attack instead, so it adds 0.5 × 30 = 15, giving 25.
        Add(c, Buff(A.E_PhysicsDefense, 0.5f, b => { b.m_eDependCharacterAttribute = A.E_Attack; b.m_bBaseAttribute = true; }));
        Assert.Equal(10, d.BaseDefense);
        Add(c, Buff(A.E_PhysicsDefense, 0.5f, b => { b.m_eDependCharacterAttribute = A.E_Attack; b.m_bBaseAttribute = true; b.m_bDependBaseAttribute = false; }));
        Assert.Equal(25, d.BaseDefense);

        Add(c, "Prefer/Buff/Random1/Speed");
        Add(c, "Prefer/Buff/Random4/Miansi");
        Assert.Equal(4, d.CurMoveSpeed);
        // RemoveTempBuff drops the speed gain from 4 back to 2. It keeps the Miansijingpai
        // attribute at 1 and the attack of 30 built above.
        d.RemoveTempBuff();
        Assert.Equal(2, d.CurMoveSpeed);
        Assert.Equal(1, d.GetBaseOrCurAttributeByType(A.E_Miansijingpai));
        Assert.Equal(30, d.CurAttack);
    }

    [Fact]
    public void StepsPerAttackAndHpShare()
    {
        using TestGame g = new TestGame();
        EnemyControl c = Goblin();
        BaseData d = c.m_aPlayerData;

        // Each finished skill adds a 3-point step, up to 3 attacks: 10 becomes 16 after two and 19
        // after three. A tick of zero seconds then clears it back to 10.
        Add(c, Buff(A.E_Attack, 0, b => { b.m_fStepValue = 3; b.m_nAttackNum = 3; b.m_eBuffActiveType = T_BuffActiveType.E_Attack; }));
        c.SkillEnd();
        c.SkillEnd();
        Assert.Equal(16, d.CurAttack);
        c.SkillEnd();
        Assert.Equal(19, d.CurAttack);
        d.TickBuff(0);
        Assert.Equal(10, d.CurAttack);
        // A per-second step of -5 takes one SecondTick to move HP from 100 to 95.
        Add(c, Buff(A.E_HP, 0, b => { b.m_fStepValue = -5; b.m_eBuffActiveType = T_BuffActiveType.E_Second; }));
        d.SecondTick();
        Assert.Equal(95, d.CurHP);

        EnemyControl e = Goblin();
        // Traced from the asserts: losses of 5, 11, 14 and 21 HP give attack 10, 11, 11 and 12.
        // That matches one point per full 10 HP lost.
        Add(e, "Prefer/Buff/Random3/Berserk");
        e.SubHP(5);
        Assert.Equal(10, e.m_aPlayerData.CurAttack, 3);
        e.SubHP(6);
        Assert.Equal(11, e.m_aPlayerData.CurAttack, 3);
        e.SubHP(3);
        Assert.Equal(11, e.m_aPlayerData.CurAttack, 3);
        e.SubHP(7);
        Assert.Equal(12, e.m_aPlayerData.CurAttack, 3);
    }

    [Fact]
    public void SkillGates()
    {
        // With both flags set, time alone does not open the gate. PressUp opens it and Release
        // closes it. With the last flag false, Release leaves it open.
        FreeSkillBeforeImmediately arrows = new FreeSkillBeforeImmediately(T_UseType.E_Immediately, true, true);
        arrows.Tick(5);
        Assert.False(arrows.CanFree());
        arrows.PressUp();
        Assert.True(arrows.CanFree());
        arrows.Release();
        Assert.False(arrows.CanFree());
        FreeSkillBeforeImmediately plain = new FreeSkillBeforeImmediately(T_UseType.E_Immediately, true, false);
        plain.Release();
        Assert.True(plain.CanFree());

        // Sing time counts only after PressUp: 0.3 s is short and 0.6 s is enough. Release resets
        // it, so 0.3 s is short again.
        FreeSkillBeforeSing sing = new FreeSkillBeforeSing(T_UseType.E_Sing, true) { m_fSingTime = 0.5f };
        sing.PressUp();
        sing.Tick(0.3f);
        Assert.False(sing.CanFree());
        sing.Tick(0.3f);
        Assert.True(sing.CanFree());
        sing.Release();
        sing.Tick(0.3f);
        Assert.False(sing.CanFree());

        // The 0.5 s ticked before PressUp does not open the gate. After a 1 s press it opens with
        // scale 0.25, Release closes it, and a further 3 s opens it again with the scale capped at
        // 1.
        FreeSkillBeforePress press = new FreeSkillBeforePress(T_UseType.E_Press, true) { m_fPressTime = 2 };
        press.Tick(0.5f);
        Assert.False(press.CanFree());
        press.PressUp();
        press.Tick(1);
        Assert.True(press.CanFree());
        Assert.Equal(0.25f, press.PressScale());
        press.Release();
        Assert.False(press.CanFree());
        press.Tick(3);
        Assert.True(press.CanFree());
        Assert.Equal(1, press.PressScale());

        // With the second argument false, each kind of gate is open at once, whatever its sing or
        // press time.
        Assert.True(new FreeSkillBeforeSing(T_UseType.E_Sing, false) { m_fSingTime = 9 }.CanFree());
        Assert.True(new FreeSkillBeforeImmediately(T_UseType.E_Immediately, false, true).CanFree());
        Assert.True(new FreeSkillBeforePress(T_UseType.E_Press, false) { m_fPressTime = 9 }.CanFree());
    }
}
