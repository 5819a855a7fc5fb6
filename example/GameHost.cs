// The Unity player's part: starts the Main scene, runs 0.02 s frames and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game with no player: the constructor loads Main, Execute splits a typed line and hands
/// it to Run, and every printed or logged line collects in m_aOut until Take returns it. Game time
/// advances only in the constructor's one frame and in the wait and aim commands.
/// </summary>
public class GameHost
{
    public const float Frame = 0.02f;
    public const string Help =
        "wait S          run frames of 0.02 s for S seconds\n" +
        "show            the active texts, sliders and clickables under the UI root\n" +
        "world           the fighters (class, camp, position, HP/max, MP, boss) and the bullet count\n" +
        "click NAME      click the first active button/toggle whose path ends with NAME (NAME#k: the k-th)\n" +
        "key H V         set the keyboard axes Horizontal and Vertical\n" +
        "move X Y        hold the HUD move stick at (X, Y); moveend lets it go\n" +
        "press N         hold HUD skill button N (0-based); release N lets it go\n" +
        "aim X Y         move the aim stick to (X, Y) and let it go (while it shows)\n" +
        "pause / resume  send OnApplicationPause(true / false)\n" +
        "help            this list";

    // Lines (command output and logs, which Debug hands to the host) also go here as they happen, when set.
    public TextWriter Echo;
    // The logs printed while the host started.
    public string StartLog { get; }

    /// <summary>
    /// Print appends to this buffer and Take empties it, so StartLog and each command's result hold
    /// only their own lines.
    /// </summary>
    StringBuilder m_aOut = new StringBuilder();

    /// <summary>
    /// The data path, seed and log hook are all set before Main loads, so saves go under dataDir,
    /// UnityEngine.Random starts from the seed, and logs written while loading are captured. One
    /// frame runs before StartLog takes the buffer.
    /// </summary>
    public GameHost(string dataDir, int seed)
    {
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = dataDir;
        UnityEngine.Random.InitState(seed);
        EngineLoop.Reset();
        Debug.OnLog = Print;
        Scenes.Register();
        EngineLoop.LoadSceneNow("Main");
        EngineLoop.Step(Frame);
        StartLog = Take();
    }

    void Print(string line)
    {
        m_aOut.AppendLine(line);
        Echo?.WriteLine(line);
    }

    string Take()
    {
        string s = m_aOut.ToString();
        m_aOut.Clear();
        return s;
    }

    public void Wait(float seconds)
    {
        // Rounds to whole frames of Frame seconds: 1 s runs 50 frames, and anything under half a
        // frame runs none, as does a negative time.
        int n = (int)Math.Round(seconds / Frame);
        for (int i = 0; i < n; i++)
        {
            EngineLoop.Step(Frame);
        }
    }

    public string Execute(string commandLine)
    {
        // Drops anything buffered since the last Take, so the returned text holds just this
        // command's lines.
        m_aOut.Clear();
        // A word starting with '#' starts a comment ("click Icon#2" is not one).
        string[] a = commandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
            .TakeWhile(w => !w.StartsWith("#")).ToArray();
        // The line is split on any white space, so a name with spaces cannot be given. A blank
        // line or one that is all comment returns an empty string without running anything.
        if (a.Length == 0)
        {
            return "";
        }
        // Any exception from a command, such as a missing or malformed number or no HUD, becomes
        // one error line and the host carries on.
        try
        {
            Run(a[0], a.Skip(1).ToArray());
        }
        catch (Exception e)
        {
            Print("error: " + e.Message);
        }
        return Take();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same in any locale. Text that is not a number
    /// throws FormatException, which Execute reports.
    /// </summary>
    static float F(string[] a, int i)
    {
        if (i >= a.Length)
        {
            throw new ArgumentException("missing number");
        }
        return float.Parse(a[i], CultureInfo.InvariantCulture);
    }

    void Run(string cmd, string[] a)
    {
        switch (cmd)
        {
            case "wait": Wait(F(a, 0)); break;
            case "show": Show(); break;
            case "world": World(); break;
            case "click": Click(a.Length == 1 ? a[0] : throw new ArgumentException("usage: click NAME")); break;
            // Horizontal is set before the second number is read, so "key 1" sets Horizontal and
            // then fails on the missing Vertical.
            case "key": Input.SetAxis("Horizontal", F(a, 0)); Input.SetAxis("Vertical", F(a, 1)); break;
            case "move": Hud().joystick.Move(new Vector2(F(a, 0), F(a, 1))); break;
            case "moveend": Hud().joystick.Release(); break;
            case "press": SkillButton(a).Press(); break;
            case "release": SkillButton(a).Release(); break;
            case "aim": Aim(F(a, 0), F(a, 1)); break;
            case "pause": EngineLoop.SendPause(true); break;
            case "resume": EngineLoop.SendPause(false); break;
            case "help": Print(Help); break;
            default: Print("error: unknown command '" + cmd + "' (try help)"); break;
        }
    }

    static MainUIDev Hud()
    {
        MainUIDev hud = EngineLoop.AllObjects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<MainUIDev>()).FirstOrDefault(c => c != null);
        return hud ?? throw new InvalidOperationException("no HUD shown");
    }

    static ETCButton SkillButton(string[] a)
    {
        List<SkillButtonCom> buttons = Hud().m_arrAttack;
        // The cast truncates toward zero, so "press 1.7" uses button 1 and "press -0.5" uses
        // button 0.
        int n = (int)F(a, 0);
        if (n < 0 || n >= buttons.Count)
        {
            throw new ArgumentException("skill button index 0.." + (buttons.Count - 1));
        }
        return buttons[n].m_aButton;
    }

    /// <summary>
    /// Holds the stick for one frame, then releases it and runs one more frame so the release is
    /// handled. Each aim therefore advances game time by 0.04 s.
    /// </summary>
    void Aim(float x, float y)
    {
        ETCJoystick stick = Hud().Skilljoystick;
        if (!stick.gameObject.activeInHierarchy)
        {
            throw new InvalidOperationException("the aim stick is not shown (press an aiming skill first)");
        }
        stick.Move(new Vector2(x, y));
        EngineLoop.Step(Frame);
        stick.Release();
        EngineLoop.Step(Frame);
    }

    // Every active object under the UI root with its path, depth first in sibling order.
    static IEnumerable<(string path, GameObject obj)> UIObjects()
    {
        GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
        Stack<(string, Transform)> todo = new Stack<(string, Transform)>();
        // The root has the empty path and is not yielded. Every other path is names joined by '/',
        // such as HUDParent/Panel.
        todo.Push(("", root.transform));
        while (todo.Count > 0)
        {
            (string path, Transform t) = todo.Pop();
            if (!t.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (path != "")
            {
                yield return (path, t.gameObject);
            }
            // Children are pushed last to first so they pop in sibling order. An inactive object's
            // children are never pushed, which skips its whole subtree.
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                Transform c = t.GetChild(i);
                todo.Push((path == "" ? c.name : path + "/" + c.name, c));
            }
        }
    }

    static bool On(Behaviour b)
    {
        return b != null && b.enabled;
    }

    // The path of the active overlay that takes the clicks on the object at path, or null: as in Unity, a
    // rect stretched over its parent and drawn after the object (a child of it, a later sibling of it or of
    // an ancestor).
    static string Cover(string path, GameObject o)
    {
        // At the object itself after starts true, so any active stretched child covers it. At each
        // ancestor only the children after the one on the way up count. For o at A/B, a stretched
        // A/C listed after B yields "A/C", but one listed before B does not.
        Transform below = null;
        for (Transform t = o.transform; t != null; below = t, t = t.parent)
        {
            bool after = below == null;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (after && c is RectTransform r && r.stretch && c.gameObject.activeInHierarchy)
                {
                    return path == "" ? c.name : path + "/" + c.name;
                }
                after |= c == below;
            }
            // A top-level path has no '/', so LastIndexOf gives -1 and Math.Max cuts it to the
            // empty string instead of throwing.
            path = path.Substring(0, Math.Max(0, path.LastIndexOf('/')));
        }
        return null;
    }

    void Show()
    {
        foreach ((string path, GameObject o) in UIObjects())
        {
            Text text = o.GetComponent<Text>();
            if (On(text))
            {
                Print(path + ": " + (text.text ?? "").Replace("\r", "").Replace("\n", "\\n"));
            }
            Slider slider = o.GetComponent<Slider>();
            if (On(slider))
            {
                // The "0.##" format prints 0.5 as 0.5, 1 as 1 and 0.333 as 0.33.
                Print(path + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            }
            // Texts and sliders are listed even when covered. Only buttons and toggles are hidden,
            // matching Click, which refuses covered ones.
            if (Cover(path, o) != null)
            {
                continue;   // an overlay takes its clicks
            }
            if (On(o.GetComponent<Button>()))
            {
                Print("[button] " + path);
            }
            Toggle toggle = o.GetComponent<Toggle>();
            if (On(toggle))
            {
                Print("[toggle" + (toggle.isOn ? " on] " : "] ") + path);
            }
        }
    }

    /// <summary>
    /// "Icon#2" gives k 2 and name "Icon". A k of 0 or less never reaches zero and ends in the
    /// not-found error, and a non-number after '#' throws from int.Parse.
    /// </summary>
    void Click(string name)
    {
        int k = 1;
        int hash = name.LastIndexOf('#');
        if (hash >= 0)
        {
            k = int.Parse(name.Substring(hash + 1));
            name = name.Substring(0, hash);
        }
        foreach ((string path, GameObject o) in UIObjects())
        {
            // Matches the whole path or its tail after a '/', so "Start" matches Menu/Start but
            // not Menu/QuickStart.
            if (path != name && !path.EndsWith("/" + name))
            {
                continue;
            }
            Button button = o.GetComponent<Button>();
            Toggle toggle = o.GetComponent<Toggle>();
            // k counts down before the cover check, so a covered match uses up its index and is
            // reported rather than skipped. An object with both an enabled button and an enabled
            // toggle gets the button click.
            if ((On(button) || On(toggle)) && --k == 0)
            {
                string cover = Cover(path, o);
                if (cover != null)
                {
                    Print("error: " + path + " is covered by " + cover);
                    return;
                }
                if (On(button))
                {
                    button.onClick.Invoke();
                }
                else
                {
                    toggle.isOn = !toggle.isOn;
                }
                Print("clicked " + path);
                return;
            }
        }
        Print("error: no active button or toggle '" + name + "'");
    }

    void World()
    {
        // The player comes first. Distinct drops its repeat when m_ltControlBase also holds it,
        // and null entries are skipped. HP and MP are truncated to whole numbers, with "-" for a
        // fighter without data.
        PlayerManager pm = Singleton<PlayerManager>.Instance;
        List<ControlBase> all = new List<ControlBase>();
        all.Add(pm.PlayerControlCom);
        all.AddRange(pm.m_ltControlBase);
        foreach (ControlBase c in all.Distinct())
        {
            if (c == null)
            {
                continue;
            }
            Vector3 p = c.transform.position;
            BaseData d = c.m_aPlayerData;
            string hp = d == null ? "-" : (int)d.CurHP + "/" + (int)d.CurMaxHP;
            string mp = d == null ? "-" : ((int)d.CurMP).ToString();
            Print(string.Format(CultureInfo.InvariantCulture, "{0} {1} pos=({2:0.00}, {3:0.00}) HP={4} MP={5}{6}",
                c.GetType().Name, c.m_eCamp, p.x, p.y, hp, mp, c.bIsBoss ? " boss" : ""));
        }
        Print("bullets: " + pm.m_ltBulletBase.Count);
    }
}
