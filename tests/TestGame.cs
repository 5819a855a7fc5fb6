// A fresh game in-process: static state reset, a data folder, the host; plus the steps into a fight.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time, as parallelization is disabled for the assembly, because each TestGame
/// resets process-wide statics that all tests share.
/// </summary>
public sealed class TestGame : IDisposable
{
    public GameHost Host { get; }
    public string DataDir { get; }
    bool m_bOwnDir;

    public static PlayerControl Player => Singleton<PlayerManager>.Instance.PlayerControlCom;

    public TestGame(int seed = 1, string dataDir = null)
    {
        // Walks every type's base chain; each closed Singleton<X> has its own static m_aInstance,
        // so each one found is cleared separately.
        foreach (Type t in typeof(PlayerManager).Assembly.GetTypes())
        {
            for (Type b = t.BaseType; b != null; b = b.BaseType)
            {
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                {
                    b.GetField("m_aInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
        }
        // PublicConst fields are static and outlive each game, so they are set back to start
        // values.
        PublicConst.bGameStart = true;
        PublicConst.fDeltaTime = 0;
        PublicConst.m_aCurCopeScene = null;
        PublicConst.m_nCurCopeSceneIndex = 0;
        PublicConst.ltInitOpenSkill = new List<int>();
        // Only a folder this instance made up is deleted on Dispose; a caller's dataDir is kept.
        m_bOwnDir = dataDir == null;
        // Format "N" gives 32 hex digits without hyphens, so each game gets its own temp folder.
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Host = new GameHost(DataDir, seed);
    }

    public string Run(params string[] commands)
    {
        // Commands run in order and their outputs are joined with newlines.
        return string.Join("\n", commands.Select(c => Host.Execute(c)));
    }

    public static T Find<T>() where T : Component
    {
        // Returns the first active object carrying T, or null if none does.
        return EngineLoop.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public void ToFight(int level = 0)
    {
        Host.Wait(0.1f);
        Run("click LobbyUI/Start");
        Host.Wait(0.1f);
        // Stage buttons are numbered from 1, so level 0 clicks CopeButton#1.
        Run("click CopeButton#" + (level + 1));
        // Polls up to 500 times 0.02 s, 10 s of game time, for the buff panel; on failure the
        // exception carries the show output.
        for (int i = 0; i < 500 && Find<SelectBuffDev>() == null; i++)
        {
            Host.Wait(0.02f);
        }
        if (Find<SelectBuffDev>() == null)
        {
            throw new InvalidOperationException("no buff panel: " + Run("show"));
        }
    }

    public void PickBuff(int index = 0)
    {
        // Buff buttons are numbered from 1; each pick then advances 0.02 s.
        Run("click SelectBuff/Buff" + (index + 1), "wait 0.02");
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Debug.OnLog = null;
        if (m_bOwnDir)
        {
            try
            {
                // Only IOException is caught, which includes DirectoryNotFoundException, so an
                // absent or in-use folder does not fail the test.
                Directory.Delete(DataDir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
