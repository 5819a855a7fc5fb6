// One test a job of the game, driven through the host as a player would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class JobTests
{
    /// <summary>
    /// The live save object; several tests compare it with the SaveData.json written into the
    /// game's data folder.
    /// </summary>
    static SaveData Save => Singleton<GameData>.Instance.m_aSaveData;
    static PlayerManager Pm => Singleton<PlayerManager>.Instance;
    /// <summary>
    /// The PlayerManager's control list; the tests count it to learn whether a wave has spawned and
    /// kill its members to end a wave.
    /// </summary>
    static List<ControlBase> Enemies => Pm.m_ltControlBase;

    /// <summary>
    /// Advances the new game by 0.1 s so that the startup frames have run and the lobby exists
    /// before a test acts.
    /// </summary>
    static TestGame Lobby()
    {
        TestGame g = new TestGame();
        g.Host.Wait(0.1f);
        return g;
    }

    /// <summary>
    /// Polls in 0.02 s steps for at most seconds / 0.02 steps (the default 5 s gives 250). The
    /// condition is checked once more after the loop, so one that turns true on the last step still
    /// passes; otherwise the test fails with "timed out".
    /// </summary>
    static void Until(TestGame g, Func<bool> done, float seconds = 5)
    {
        for (int i = 0; i < seconds / 0.02f && !done(); i++)
        {
            g.Host.Wait(0.02f);
        }
        Assert.True(done(), "timed out");
    }

    /// <summary>
    /// Selects list item k (the "#k" selector counts from 1, as J04 shows), presses Use and drops
    /// the skill into SlotN, which counts from 1: Slot2 writes save index 1 (J03).
    /// </summary>
    static void Equip(TestGame g, int k, int slot)
    {
        g.Run("click SkillButton/Icon#" + k, "click SkillButton/Use", "click Slot" + slot + "/Skill");
    }

    // The first offered buff that does not save the player from death.
    static int PlainBuff()
    {
        // Gives an index into the three offered buffs for PickBuff; FindIndex returns -1 if all
        // three are of the two excluded kinds.
        return Find<SelectBuffDev>().ltBuffDataBase.FindIndex(b => b.m_eBaseCharacterAttribute != T_BaseCharacterAttribute.E_Miansijingpai
            && b.m_eBaseCharacterAttribute != T_BaseCharacterAttribute.E_Fuhuo);
    }

    /// <summary>
    /// A skill is locked when its nSN is missing from the save's unlock list.
    /// </summary>
    static bool Locked(SkillData d)
    {
        return !Save.ltUnLoackSkill.Contains(d.nSN);
    }

    /// <summary>
    /// Returns the text after the first occurrence of key on each line that contains it, e.g. key
    /// "SkillButton/Name: " on "…/SkillButton/Name: abc" gives "abc".
    /// </summary>
    static IEnumerable<string> Lines(string show, string key)
    {
        return show.Split('\n').Where(l => l.Contains(key)).Select(l => l.Substring(l.IndexOf(key) + key.Length));
    }

    /// <summary>
    /// A sound counts as playing while an active object whose name starts with the given name
    /// exists.
    /// </summary>
    static bool Playing(string sound)
    {
        return EngineLoop.AllObjects.Any(o => o.activeInHierarchy && o.name.StartsWith(sound));
    }

    [Fact]
    public void J01_StartUp_KeepsUserIdStartsTapDBAndReportsPause()
    {
        using TestGame g = Lobby();
        // The user id lives in PlayerPrefs; J15 checks that it is the same after a restart.
        string id = PlayerPrefs.GetString("UserID");
        Assert.False(string.IsNullOrEmpty(id));
        Assert.Contains("TapDB.onStart ", g.Host.StartLog);
        // Carriage returns are removed so that the expected "\n" matches whichever line ending the
        // log uses.
        Assert.Contains("TapDB.setUser " + id + "\n", g.Host.StartLog.Replace("\r", ""));
        // On a fresh save the unlocked skills are exactly Main's initial list.
        Assert.Equal(Find<Main>().ltInitOpenSkill, Save.ltUnLoackSkill);
        Assert.Contains("选择技能，即将开始游戏", g.Run("show"));
        // After 60.1 s without input the stop line is logged but not yet the resume line; the next
        // second brings the resume line.
        string log = g.Run("wait 60.1");
        Assert.Contains("TapDB.onStop", log);
        Assert.DoesNotContain("TapDB.onResume", log);
        Assert.Contains("TapDB.onResume", g.Run("wait 1"));
        // The host's pause and resume commands each log the stop or resume line followed by the
        // pauseStatus value.
        Assert.Contains("TapDB.onStop\npauseStatus = True", g.Run("pause").Replace("\r", ""));
        Assert.Contains("TapDB.onResume\npauseStatus = False", g.Run("resume").Replace("\r", ""));
    }

    [Fact]
    public void J02_Lobby_ListsSkillsSortedChangesTipsAndMovesTheMonster()
    {
        using TestGame g = Lobby();
        string show = g.Run("show");
        Assert.Contains("LobbyUI/Title: 选择技能，即将开始游戏", show);
        List<SkillData> all = Singleton<AllSkillData>.Instance.PlayerSkill;
        // Maps each listed name back to its SkillData; Single fails the test if a name matches no
        // skill or several.
        List<SkillData> listed = Lines(show, "SkillButton/Name: ").Select(n => all.Single(d => d.m_strSkillName == n)).ToList();
        // Every player skill except the first one is listed; both sides are ordered by nSN so the
        // comparison ignores display order.
        Assert.Equal(all.Skip(1).OrderBy(d => d.nSN), listed.OrderBy(d => d.nSN));
        // The display order: unlocked before locked (false sorts first), then by quality, then by
        // nSN.
        Assert.Equal(listed.OrderBy(Locked).ThenBy(d => d.m_eQuality).ThenBy(d => d.nSN), listed);
        // Each locked item carries exactly one Lock line in the show output.
        Assert.Equal(listed.Count(Locked), show.Split('\n').Count(l => l.EndsWith("SkillButton/Lock")));
        Assert.NotNull(Singleton<MapManager>.Instance.map);
        ControlBase monster = Pm.BossControl;
        Vector2 from = monster.GetPos();
        LobbyUIDev lobby = Find<LobbyUIDev>();
        HashSet<string> tips = new HashSet<string>();
        // Samples the tip ten times, each time after one full tip period plus 0.05 s; at least two
        // distinct texts must appear.
        for (int i = 0; i < 10; i++)
        {
            tips.Add(lobby.m_Tips.text);
            g.Host.Wait(lobby.fAllTipsTime + 0.05f);
        }
        Assert.True(tips.Count > 1);
        // The lobby monster has moved during those ten periods.
        Assert.NotEqual(from, monster.GetPos());
    }

    [Fact]
    public void J03_EquipSkill_GoesIntoSlotAndIsSaved()
    {
        using TestGame g = Lobby();
        // Selecting item 2 and pressing Use opens a card showing that skill's name.
        g.Run("click SkillButton/Icon#2", "click SkillButton/Use");
        string show = g.Run("show");
        Assert.Contains("LobbyUI/Card/Name: 雷霆一击", show);
        // While a skill waits to be placed, the first slot's parent leaves its zero local position
        // within 0.06 s; placing the skill puts it back at zero.
        Transform slot = Find<LobbyUIDev>().ltSelectSkill[0].transform.parent;
        g.Host.Wait(0.06f);
        Assert.NotEqual(Vector3.zero, slot.localPosition);
        g.Run("click Slot2/Skill");
        Assert.DoesNotContain("Card/Name", g.Run("show"));
        Assert.Equal(Vector3.zero, slot.localPosition);
        // Slot2 stores skill 102 at save index 1; the other slots stay 0.
        Assert.Equal(new List<int> { 0, 102, 0, 0 }, Save.ltSelectSkill);
        // The equip is written to disk at once, not only kept in memory.
        Assert.Contains("102", File.ReadAllText(Path.Combine(g.DataDir, "SaveData.json")));
        // Putting item 1 into the same slot replaces 102 with 101; the equipped skill leaves the
        // list and 102 returns to it.
        Equip(g, 1, 2);
        show = g.Run("show");
        Assert.Equal(new List<int> { 0, 101, 0, 0 }, Save.ltSelectSkill);
        Assert.Contains("SkillButton/Name: 雷霆一击", show);
        Assert.DoesNotContain("SkillButton/Name: 穿云箭", show);
        // Clicking the background closes an open card without equipping anything.
        g.Run("click SkillButton/Icon", "click SkillButton/Use", "click LobbyUI/BG");
        Assert.DoesNotContain("Card/Name", g.Run("show"));
    }

    [Fact]
    public void J04_LockedSkill_OpensMessageBoxThatClosesAndCallsBack()
    {
        using TestGame g = Lobby();
        List<LobbySkillButton> items = Find<LobbyUIDev>().ltToggle;
        // k is the 1-based position of the first locked item, as the "#k" selectors count from 1.
        int k = items.FindIndex(b => b.bLock) + 1;
        SkillData d = items[k - 1].m_aSkillData;
        // The lock covers the item: neither its icon nor its toggle takes a click, so it can't be equipped.
        Assert.Contains("Icon is covered by HUDParent/LobbyUI/SkillList/Content/SkillButton/Lock", g.Run("click SkillButton/Icon#" + k));
        Assert.Contains("covered by", g.Run("click SkillButton#" + k));
        Equip(g, k, 1);
        // The Equip clicks are blocked by the lock, so the save has no slot holding this skill.
        Assert.DoesNotContain(d.nSN, Save.ltSelectSkill);
        // Only unlocked items offer a clickable icon.
        Assert.Equal(items.Count(b => !b.bLock), g.Run("show").Split('\n').Count(l => l.StartsWith("[button]") && l.EndsWith("SkillButton/Icon")));
        g.Run("click SkillButton/Lock");
        // The doubled backslash matches a literal "\n" in the show output, where the message's
        // line break appears escaped; the text holds the unlock level, the name and the
        // description.
        Assert.Contains("MessageBoxUI/Message: 起开！该技能在第" + d.m_nCopeSceneIndex + "关才能解锁！\\n【" + d.m_strSkillName + "】：" + d.strDescribe, g.Run("show"));
        bool called = false;
        // A message box opened directly runs its callback when OK is clicked and then closes.
        Singleton<UIManager>.Instance.OpenMessageBox("hi", () => called = true);
        g.Run("click MessageBoxUI/OK");
        Assert.True(called);
        Assert.DoesNotContain("MessageBoxUI", g.Run("show"));
    }

    [Fact]
    public void J05_GMButton_TenClicksUnlockEverySkill()
    {
        using TestGame g = Lobby();
        // Nine clicks change nothing; the tenth unlocks every player skill except the first, in
        // memory and in the saved file.
        for (int i = 0; i < 9; i++)
        {
            g.Run("click LobbyUI/GM");
        }
        Assert.Equal(Find<Main>().ltInitOpenSkill.Count, Save.ltUnLoackSkill.Count);
        g.Run("click LobbyUI/GM");
        Assert.Contains("MessageBoxUI/Message: 解锁所有技能", g.Run("show"));
        List<int> all = Singleton<AllSkillData>.Instance.PlayerSkill.Skip(1).Select(d => d.nSN).OrderBy(n => n).ToList();
        Assert.Equal(all, Save.ltUnLoackSkill.OrderBy(n => n));
        string json = File.ReadAllText(Path.Combine(g.DataDir, "SaveData.json"));
        Assert.Equal(all, JsonUtility.FromJson<SaveData>(json).ltUnLoackSkill.OrderBy(n => n));
    }

    [Fact]
    public void J06_LevelChoice_LocksLaterLevelsAndLoadsTheFight()
    {
        using TestGame g = Lobby();
        Equip(g, 1, 3);
        string show = g.Run("click LobbyUI/Start", "show");
        Assert.Contains("LobbyUI/Title: 选择关卡，立刻开始游戏", show);
        Assert.Contains("CopeButton/Name: 青青草原", show);
        Assert.Contains("CopeButton/Name: 恶魔巢穴", show);
        // Exactly one level is locked and exactly one level button is clickable.
        Assert.Single(show.Split('\n'), l => l.EndsWith("CopeButton/Lock"));
        Assert.Single(show.Split('\n'), l => l.StartsWith("[button]") && l.EndsWith("/CopeButton"));
        // The second level's button lies under its lock, so clicking it starts no loading.
        Assert.Contains("CopeButton is covered by HUDParent/LobbyUI/CopeList/Content/CopeButton/Lock", g.Run("click CopeButton#2", "wait 0.5"));
        Assert.DoesNotContain("Loading", g.Run("show"));
        // Clicking the lock shows which skills the level rewards.
        Assert.Contains("通过本关卡可以获得 【召唤守卫】，【黑洞】，【爆裂傀儡】吆~", g.Run("click CopeButton/Lock", "show"));
        g.Run("click MessageBoxUI/OK", "click CopeButton", "wait 0.5");
        show = g.Run("show");
        Assert.Contains("LoadingParent/Loading/Tips: 小提示：", show);
        // Half a second after the click the loading bar reads from 0.3 up to just under 0.6 (the
        // pattern matches "0.3" to "0.5…").
        Assert.Matches(@"Loading/Slider: 0\.[3-5]", show);
        Assert.Equal(new List<int> { 0, 0, 101, 0 }, JsonUtility.FromJson<SaveData>(File.ReadAllText(Path.Combine(g.DataDir, "SaveData.json"))).ltSelectSkill);
        // The fight scene's logic exists and the lobby's logic is gone.
        Assert.NotNull(Find<MainGameSceneLogic>());
        Assert.Null(Find<LobbySceneLogic>());
    }

    [Fact]
    public void J07_FightStart_SpawnsPlayerOpensHudAndOffersThreeBuffs()
    {
        using TestGame g = Lobby();
        Equip(g, 2, 1);
        g.ToFight();
        // The player starts at (12.5, 7.5), the centre of cell (12, 7), which J09 and J16 use as
        // their origin.
        Assert.Equal(new Vector2(12.5f, 7.5f), Player.GetPos());
        // One equipped skill gives two entries in the player's skill list.
        Assert.Equal(2, Player.m_ltSkill.Count);
        Assert.Same(Player.transform, Find<Cinemachine.CinemachineVirtualCamera>().Follow);
        string show = g.Run("show");
        Assert.Contains("Player/HPText: 500/500", show);
        Assert.Contains("Player/Attack: 60", show);
        Assert.Contains("Player/Defense: 5", show);
        Assert.Contains("Skills/Skill1/Type: 攻击", show);
        Assert.Contains("SelectBuff/Title: 即将开始，选择奖励", show);
        // The buff screen offers three different buffs.
        Assert.Equal(3, Find<SelectBuffDev>().ltBuffDataBase.Distinct().Count());
        Assert.NotNull(Find<BuffDescribe>().m_aQuality.sprite);
        Assert.Contains("LoadingParent/Loading", show);
        // The loading cover is gone 1.1 s later.
        Assert.DoesNotContain("LoadingParent/Loading", g.Run("wait 1.1", "show"));
        // Each of the three draws rolls the tiers by their weights: level 2's 30/30/25/15 gives quality 4 about one buff in seven.
        List<BuffDataBase> drawn = new List<BuffDataBase>();
        // Collects the buffs of every command of this type; the cast assumes each such command is
        // a Cmd_ShowGoToNextScene.
        Singleton<CommandManager>.Instance.VAddListener(c => drawn.AddRange(((Cmd_ShowGoToNextScene)c).ltBuffDataBase), CommandType.CmdType_ShowGoToNextScene);
        MySceneManager scene = new MySceneManager(Find<MainGameSceneLogic>());
        for (int i = 0; i < 100; i++)
        {
            // Each call yields one command with three buffs; the wait below lets the commands
            // reach the listener before counting.
            scene.GetRandomBuff(new List<int> { 30, 30, 25, 15 }, 0);
        }
        g.Host.Wait(0.02f);
        // 100 calls × 3 buffs = 300.
        Assert.Equal(300, drawn.Count);
        // Weight 15 of 100 expects about 300 × 0.15 = 45 quality-4 buffs; 30 to 70 allows for
        // chance.
        Assert.InRange(drawn.Count(b => b.m_eQuality == T_Quality.E_Lev4), 30, 70);
        // Only the third buff of each draw (indices 2, 5, 8, …) is counted, about 100 × 0.15 = 15
        // expected, 5 to 30 allowed.
        Assert.InRange(drawn.Where((b, i) => i % 3 == 2).Count(b => b.m_eQuality == T_Quality.E_Lev4), 5, 30);
    }

    [Fact]
    public void J08_PickBuff_AppliesItAndSpawnsTheWaves()
    {
        using TestGame g = Lobby();
        g.ToFight();
        BuffDataBase buff = Find<SelectBuffDev>().ltBuffDataBase[0];
        g.PickBuff(0);
        // The picked buff is now among the player's buffs.
        Assert.Contains(Player.m_aPlayerData.m_ltAllBuff, b => b.m_aBuffData == buff);
        Assert.Null(Find<SelectBuffDev>());
        Assert.Contains("Player/Layer: 第1关", g.Run("show"));
        // No enemy exists right after the pick; the waves arrive later.
        Assert.Empty(Enemies);
        Until(g, () => Enemies.Count > 0);
        // Enemies spawn no closer than 4.9 units to the player.
        Assert.All(Enemies, e => Assert.True(Vector2.Distance(e.GetPos(), Player.GetPos()) >= 4.9f));
        // Each listed enemy matches one active object carrying MonsterHP.
        Assert.Equal(Enemies.Count, EngineLoop.AllObjects.Count(o => o.activeInHierarchy && o.GetComponent<MonsterHP>() != null));
        foreach (ControlBase e in Enemies.ToList())
        {
            // 100000 damage kills any enemy, clearing the waves so the boss follows.
            e.SubHP(100000);
        }
        Until(g, () => Pm.BossControl != null);
        // The boss HP bar line starts with 1.
        Assert.Contains("MainUI/BossHP/HP: 1", g.Run("show"));
    }

    [Fact]
    public void J09_Move_StickAndKeysMoveThePlayerUpToTheWalls()
    {
        using TestGame g = Lobby();
        Equip(g, 4, 1);
        g.ToFight();
        g.PickBuff(PlainBuff());
        MapManager map = Singleton<MapManager>.Instance;
        (int x, int y) d = new[] { (1, 0), (-1, 0), (0, 1), (0, -1) }
            .First(v => map.IsFloot(12 + v.Item1, 7 + v.Item2) && map.IsFloot(12 + 2 * v.Item1, 7 + 2 * v.Item2));
        Vector2 from = Player.GetPos();
        g.Run($"move {d.x} {d.y}", "wait 0.2");
        // 0.2 s of stick input moves the player 0.7 to 1.05 units, i.e. about 3.5 to 5.25 units
        // per second.
        Assert.InRange(Vector2.Distance(from, Player.GetPos()), 0.7f, 1.05f);
        g.Run("moveend", "wait 0.1");
        // After the stick is released the last input direction is kept.
        Assert.Equal(new Vector2(d.x, d.y), Player.LastInputVector);
        from = Player.GetPos();
        // The keys move the player as far as the stick does, here back the other way.
        g.Run($"key {-d.x} {-d.y}", "wait 0.2", "key 0 0");
        Assert.InRange(Vector2.Distance(from, Player.GetPos()), 0.7f, 1.05f);
        // Holding skill button 0 for 0.4 s uses item 4's skill; bGlissade is true again
        // afterwards.
        g.Run("press 0", "wait 0.4", "release 0");
        Assert.True(Player.bGlissade, "the dash is over: sliding along walls again");
        g.Run($"key {d.x} {d.y}", "wait 4");
        NodeItem wall;
        // After 4 s of walking the same way the player centre still lies at least its radius (less
        // 0.01) from the nearest static wall.
        Assert.True(map.SDFStatic(Player.GetPos(), out wall) >= Player.fPlayerR - 0.01f);
    }

    [Fact]
    public void J10_Fight_AutoAttackAndSkillButtonHitEnemies()
    {
        using TestGame g = Lobby();
        Equip(g, 2, 1);
        g.ToFight();
        g.PickBuff(PlainBuff());
        Until(g, () => Enemies.Count > 0);
        // Auto attack damages an enemy without any input.
        Until(g, () => Enemies.Any(e => e.m_aPlayerData.CurHP < e.m_aPlayerData.CurMaxHP));
        // A floating damage text appears within the next two frames.
        Assert.Matches(@"HurtFonts/Hurt\d+/Text: -\d+", g.Run("wait 0.04", "show"));
        g.Run("press 0", "wait 0.1", "release 0");
        // Using the skill lowers MP to 85 or less.
        Assert.True(Player.m_aPlayerData.CurMP <= 85);
        g.Host.Wait(1);
        SkillButtonCom button = Find<MainUIDev>().m_arrAttack[0];
        // One second later the button's cooldown image is shown and still more than half full.
        Assert.True(button.m_aCD.enabled && button.m_aCD.fillAmount > 0.5f);
        // The camera follows with a lag, so within 3 s its position differs from the player's.
        Until(g, () => (Vector2)Camera.main.transform.position != Player.GetPos(), 3);
    }

    [Fact]
    public void J11_Buffs_StepPerSecondTimedEndAndImmunityMedal()
    {
        using TestGame g = Lobby();
        g.ToFight();
        g.PickBuff(PlainBuff());
        // Loads a buff asset under Prefer/Buff by its sub-path.
        BuffDataBase Buff(string path) => Resources.Load<BuffDataBase>("Prefer/Buff/" + path);
        // The player is damaged first so that the regeneration has room to heal.
        Player.SubHP(200);
        Player.AddBuff(new BaseBuff(Buff("Random1/Regen")));
        float hp = Player.m_aPlayerData.CurHP;
        Until(g, () => Player.m_aPlayerData.CurHP != hp, 1.1f);
        // Within about a second the regeneration adds exactly 10 HP.
        Assert.Equal(hp + 10, Player.m_aPlayerData.CurHP);
        Player.AddBuff(new BaseBuff(Buff("Random4/Miansi")));
        hp = Player.m_aPlayerData.CurHP;
        // With the medal buff a lethal hit leaves HP unchanged, keeps the player alive and makes
        // it invincible.
        Player.SubHP(100000);
        Assert.False(Player.bDie);
        Assert.Equal(hp, Player.m_aPlayerData.CurHP);
        Assert.True(Player.m_aPlayerData.Invincible);
        Assert.Contains("免死金牌", g.Run("wait 0.02", "show"));
        g.Host.Wait(2.1f);
        // The invincibility ends within 2.1 s, after which the next lethal hit kills.
        Assert.False(Player.m_aPlayerData.Invincible);
        Player.SubHP(100000);
        Assert.True(Player.bDie);
    }

    [Fact]
    public void J12_EnemyAI_ChasesAndHurtsThePlayer()
    {
        using TestGame g = Lobby();
        g.ToFight();
        g.PickBuff(PlainBuff());
        Until(g, () => Enemies.Count > 0);
        // Snapshots each enemy's position so that movement can be checked half a second later.
        Dictionary<ControlBase, Vector2> at = Enemies.ToDictionary(e => e, e => e.GetPos());
        g.Host.Wait(0.5f);
        // At least one enemy from the snapshot that has a behaviour tree has moved.
        Assert.Contains(Enemies, e => at.ContainsKey(e) && e.GetComponent<BehaviorTree>() != null && e.GetPos() != at[e]);
        // An enemy hurts the player within 15 s.
        Until(g, () => Player.m_aPlayerData.CurHP < Player.m_aPlayerData.CurMaxHP, 15);
    }

    [Fact]
    public void J13_WinLevel1_ShowsVictoryUnlocksAndSaves()
    {
        using TestGame g = Lobby();
        g.ToFight();
        g.PickBuff(PlainBuff());
        for (int stage = 1; stage <= 2; stage++)
        {
            bool first = true;
            // Each stage kills waves, at most ten rounds, until the buff screen or the victory
            // panel appears.
            for (int n = 0; n < 10 && Find<SelectBuffDev>() == null && !g.Run("show").Contains("Result/Victory"); n++)
            {
                // Waits up to 6 s for the next wave or the buff screen.
                Until(g, () => Enemies.Count > 0 || Find<SelectBuffDev>() != null, 6);
                foreach (ControlBase e in Enemies.ToList())
                {
                    if (stage == 2 && first)
                    {
                        // In stage 2 the enemies of the first wave start with 1.2 times their
                        // MaxHP, as both current and maximum HP, to 2 decimal places.
                        Assert.Equal(e.MaxHP * 1.2f, e.m_aPlayerData.CurHP, 2);
                        Assert.Equal(e.MaxHP * 1.2f, e.m_aPlayerData.CurMaxHP, 2);
                    }
                    e.SubHP(100000);
                }
                first = false;
                g.Host.Wait(1.2f);
            }
            if (stage == 1)
            {
                // Clearing stage 1 opens the buff screen for the next stage instead of ending the
                // level.
                Assert.Contains("SelectBuff/Title: 通过第 1 关，选择奖励", g.Run("show"));
                g.PickBuff(PlainBuff());
            }
        }
        string show = g.Run("show");
        Assert.Contains("Result/Victory/Text: 【青青草原】，通关！", show);
        Assert.Contains("MessageBoxUI/Message: 恭喜通过第1关！\\n解锁新技能：【战神之躯】，【扇形飞镖】", show);
        Assert.True(Playing("CombatVictory"));
        SaveData saved = JsonUtility.FromJson<SaveData>(File.ReadAllText(Path.Combine(g.DataDir, "SaveData.json")));
        // The save records level 1 as cleared.
        Assert.Equal(1, saved.nOpenCopeScene);
        // Union keeps the initial skills in order and appends 105 and 106, and Equal compares in
        // order, so the saved list must have this exact order.
        Assert.Equal(Find<Main>().ltInitOpenSkill.Union(new[] { 105, 106 }), saved.ltUnLoackSkill);
    }

    [Fact]
    public void J14_Defeat_ShowsPanelAfterOneSecondAndReturnsToLobby()
    {
        using TestGame g = Lobby();
        g.ToFight();
        g.PickBuff(PlainBuff());
        Player.SubHP(100000);
        // The defeat panel appears between 0.9 and 1.1 s after the death.
        Assert.DoesNotContain("Result/Defeat", g.Run("wait 0.9", "show"));
        Assert.Contains("Result/Defeat/Text: 胜败乃兵家常事", g.Run("wait 0.2", "show"));
        Assert.True(Playing("CombatFail"));
        // Reset returns to the lobby: the player and the fight HUD are gone, and a new fight can
        // be started and reaches its waves.
        g.Run("click Result/Reset", "wait 0.1");
        Assert.Null(Player);
        Assert.Null(Find<MainUIDev>());
        Assert.Contains("LobbyUI/Title: 选择关卡，立刻开始游戏", g.Run("click LobbyUI/Start", "show"));
        g.Run("click CopeButton");
        Until(g, () => Find<SelectBuffDev>() != null);
        g.PickBuff(PlainBuff());
        Until(g, () => Enemies.Count > 0);
    }

    [Fact]
    public void J15_SaveAndUserId_SurviveARestart()
    {
        using TestGame g = Lobby();
        Equip(g, 2, 4);
        string id = PlayerPrefs.GetString("UserID");
        using TestGame again = new TestGame(2, g.DataDir);
        again.Host.Wait(0.1f);
        Assert.Equal(id, PlayerPrefs.GetString("UserID"));
        // Slot 4 is save index 3, holding the skill of item 2.
        Assert.Equal(new List<int> { 0, 0, 0, 102 }, Save.ltSelectSkill);
        Assert.True(Find<LobbyUIDev>().ltSelectSkill[3].m_aIcon.gameObject.activeInHierarchy);
        // The equipped skill is missing from the restarted lobby's list, as it is after equipping.
        Assert.DoesNotContain("SkillButton/Name: 雷霆一击", again.Run("show"));
    }

    [Fact]
    public void J16_AStar_FindsAClearPathRoundWallsOnTheRealMap()
    {
        using TestGame g = Lobby();
        MapManager map = Singleton<MapManager>.Instance;
        NodeItem start = map.GetNode(12, 7);
        // Samples 51 evenly spaced points from a to b and calls the segment clear when none of
        // them lies in a wall cell.
        Func<Vector2, Vector2, bool> clear = (a, b) => Enumerable.Range(0, 51).Select(i => a + (b - a) * (i / 50f))
            .All(p => !map.IsWall(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y)));
        int found = 0, steps = 0, cells = 0;
        foreach (NodeItem end in map.map)
        {
            // Only non-wall cells with no straight clear line from the start are searched, with a
            // clearance of 0.4.
            List<NodeItem> path = end.bWall || clear(start.vPos, end.vPos) ? null : Singleton<AStartFindPath>.Instance.FindingPath(start.vPos, end.vPos, 0.4f);
            if (path == null || path.Count == 0)
            {
                continue;
            }
            found++;
            steps += path.Count;
            cells += Math.Abs(end.x - start.x) + Math.Abs(end.y - start.y);
            // Every path found ends at the requested cell.
            Assert.Same(end, path.Last());
            // Every node on a path keeps at least the 0.4 clearance from static walls.
            Assert.All(path, n => Assert.True(map.SDFStatic(n.vPos, out NodeItem w) >= 0.4f));
        }
        // Paths hold fewer nodes than half the summed Manhattan cell distance, so they skip
        // intermediate cells.
        Assert.True(steps < cells / 2);
        Assert.True(found > 10, "found " + found);
    }

    [Fact]
    public void J18_HeapCheck_LogsTheHeapPopsAndLogsAgain()
    {
        using TestGame g = Lobby();
        // A min-heap pop: the root 1 is removed, the last item 3 moves to the root and swaps with
        // its smaller child 2, giving 2 4 3 7 5 6.
        Assert.Contains("BinaryHeap(7): 1 4 2 7 5 6 3\nPop----------- TestData\nBinaryHeap(6): 2 4 3 7 5 6", g.Host.StartLog.Replace("\r", ""));
    }

    [Fact]
    public void J19_ViewParts_BulletImageToggleRedFlashAndFacing()
    {
        using TestGame g = Lobby();
        g.Run("click LobbyUI/Music");
        // One click turns the music toggle off.
        Assert.False(Find<MyToggle>().isOn());
        Find<MyToggle>().SetName("静音");
        Assert.Contains("Music/Label: 静音", g.Run("show"));
        g.ToFight();
        Assert.Contains(Find<LoadingUIDev>().transform.Find("BG").GetComponent<Image>().sprite.name, new[] { "bg1", "bg2" });
        g.PickBuff(PlainBuff());
        GameObject spark = Singleton<ResouceLoadManager>.Instance.LoadObj("Prefer/Effect/Spark");
        spark.transform.position = Vector3.zero;
        // Rotated 90° about z, the spark's own x axis points up; after 0.1 s it has moved exactly
        // 0.05 along it.
        spark.transform.rotation = Quaternion.Euler(0, 0, 90);
        g.Host.Wait(0.1f);
        Assert.True(spark.transform.position == new Vector3(0, 0.05f, 0));
        SpriteRenderer body = Player.GetComponentInChildren<SpriteRenderer>();
        Player.BeHurt(1, new HurtAgs(), null);
        // A hit tints the body red (green below 0.5); 0.3 s later it is white again.
        Assert.True(body.color.g < 0.5f);
        g.Host.Wait(0.3f);
        Assert.Equal(Color.white, body.color);
        // The renderer's private facing field is read by reflection.
        FieldInfo facing = typeof(CharacterRenderer).GetField("lastDirection", BindingFlags.Instance | BindingFlags.NonPublic);
        g.Run("move -1 0", "wait 0.1");
        Assert.True(Player.MoveVector.x < 0);
        // Moving left sets the facing to 0, and it stays 0 after the stick is released.
        Assert.Equal(0, facing.GetValue(Player.aCharacterRenderer));
        g.Run("moveend", "wait 0.1");
        Assert.Equal(Vector2.zero, Player.MoveVector);
        Assert.Equal(0, facing.GetValue(Player.aCharacterRenderer));
        g.Run("move 1 0", "wait 0.1");
        Assert.True(Player.MoveVector.x > 0);
        // Moving right sets the facing to 1.
        Assert.Equal(1, facing.GetValue(Player.aCharacterRenderer));
    }
}
