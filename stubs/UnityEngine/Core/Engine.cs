// Stand-in for the Unity player's object lifecycle and frame loop: the live objects, message
// dispatch by name (Awake, OnEnable, Start, Update, ...), Invoke timers, deferred Destroy, scene
// loading; EngineLoop is the face the host drives it through.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> ltObjects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> dicScenes = new Dictionary<string, Action>();
        internal static string strPendingScene;
        internal static int nSuspend;
        static readonly List<Object> ltDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> dicMethods = new Dictionary<(Type, string, int), MethodInfo>();

        class Inv { public MonoBehaviour b; public string m; public double due; public float rate; }
        static readonly List<Inv> ltInvokes = new List<Inv>();

        internal static void Register(GameObject go) { go.bLive = true; ltObjects.Add(go); }

        // ---- messages ----
        // The method of that name and parameter count on the most derived type, private ones included.
        internal static MethodInfo FindMethod(Type t, string name, int n = 0)
        {
            if (dicMethods.TryGetValue((t, name, n), out MethodInfo r)) return r;
            for (Type b = t; b != null && r == null && b != typeof(Object); b = b.BaseType)
                foreach (MethodInfo m in b.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length == n && !m.IsAbstract && !m.IsGenericMethodDefinition) { r = m; break; }
            return dicMethods[(t, name, n)] = r;
        }
        internal static bool Send(Component c, string name, object arg = null)
        {
            MethodInfo m = arg == null ? null : FindMethod(c.GetType(), name, 1);
            object[] args = m == null ? null : new[] { arg };
            if (m == null && (m = FindMethod(c.GetType(), name)) == null) return false;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        // ---- activation ----
        internal static void Activate(Component c)
        {
            if (nSuspend > 0 || c.bDestroyed || c is Transform) return;
            if (!c.bAwoken)
            {
                c.bAwoken = true;
                Send(c, "Awake");
            }
            if (c.IsEnabled && !c.bEnabledSent && !c.bDestroyed && c.aGameObject.activeInHierarchy)
            {
                c.bEnabledSent = true;
                Send(c, "OnEnable");
            }
        }
        static void Disable(Component c)
        {
            if (!c.bEnabledSent) return;
            c.bEnabledSent = false;
            Send(c, "OnDisable");
        }
        internal static void Tree(GameObject go, List<GameObject> lt)
        {
            lt.Add(go);
            foreach (Transform t in go.aTransform.lt) Tree(t.aGameObject, lt);
        }
        static List<GameObject> Tree(GameObject go) { List<GameObject> lt = new List<GameObject>(); Tree(go, lt); return lt; }
        internal static void ActivateAll(IEnumerable<GameObject> lt)
        {
            foreach (GameObject go in lt)
                if (go.activeInHierarchy)
                    foreach (Component c in go.lt.ToArray()) if (c.aGameObject == go && go.activeInHierarchy) Activate(c);
        }
        internal static void ActiveChanged(GameObject go, bool bNow)
        {
            if (nSuspend > 0) return;
            List<GameObject> lt = Tree(go);
            if (bNow) ActivateAll(lt);
            else foreach (GameObject g in lt) foreach (Component c in g.lt.ToArray()) Disable(c);
        }
        internal static void Reparented(GameObject go, bool bWas)
        {
            if (go.activeInHierarchy != bWas) ActiveChanged(go, !bWas);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.aGameObject == null || !b.aGameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b);
            else Disable(b);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o)
        {
            if (o is GameObject go) { if (go.bDestroyQueued) return; go.bDestroyQueued = true; }
            else if (ltDestroy.Contains(o)) return;
            ltDestroy.Add(o);
        }
        internal static void DestroyNow(Object o)
        {
            if (o.bDestroyed) return;
            if (o is GameObject go)
            {
                List<GameObject> lt = Tree(go);
                foreach (GameObject g in lt) foreach (Component c in g.lt.ToArray()) Disable(c);
                foreach (GameObject g in lt) foreach (Component c in g.lt.ToArray()) if (c.bAwoken && !c.bDestroyed) Send(c, "OnDestroy");
                go.aTransform.parent?.lt.Remove(go.aTransform);
                foreach (GameObject g in lt)
                {
                    g.bDestroyed = true;
                    foreach (Component c in g.lt) c.bDestroyed = true;
                    ltObjects.Remove(g);
                }
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of " + c.name); return; }
                Disable(c);
                if (c.bAwoken) Send(c, "OnDestroy");
                c.aGameObject.lt.Remove(c);
                c.bDestroyed = true;
            }
            else o.bDestroyed = true;
        }
        static void FlushDestroy()
        {
            while (ltDestroy.Count > 0)
            {
                Object[] arr = ltDestroy.ToArray();
                ltDestroy.Clear();
                foreach (Object o in arr) DestroyNow(o);
            }
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour b, string m, float t, float rate)
        {
            ltInvokes.Add(new Inv { b = b, m = m, due = EngineLoop.dTime + t, rate = rate });
        }
        static void RunInvokes()
        {
            foreach (Inv i in ltInvokes.ToArray())
            {
                if (i.b.bDestroyed) { ltInvokes.Remove(i); continue; }
                if (i.due > EngineLoop.dTime + 1e-6) continue;
                if (i.rate < 0) ltInvokes.Remove(i);
                else i.due += Math.Max(i.rate, 1e-6);
                if (!Send(i.b, i.m)) Debug.LogError("Trying to Invoke method: " + i.b.GetType().Name + "." + i.m + " couldn't be called.");
            }
        }

        // ---- frame ----
        static List<Component> Live()
        {
            List<Component> r = new List<Component>();
            foreach (GameObject go in ltObjects.ToArray()) if (go.activeInHierarchy) r.AddRange(go.lt);
            return r;
        }
        static bool Runs(Component c) { return !c.bDestroyed && c.bEnabledSent && c.aGameObject.activeInHierarchy && c.IsEnabled; }
        static void Start(Component c)
        {
            if (c.bStarted) return;
            c.bStarted = true;
            Send(c, "Start");
        }
        internal static void Step()
        {
            // Input the host fed between frames belongs to this frame's start in Unity: what it destroyed or loaded is done first.
            EndOfFrame();
            foreach (Component c in Live()) if (Runs(c)) Start(c);
            // FixedUpdate runs exactly once per Step, whatever dt is; Unity instead runs it on a
            // fixed timestep, zero or several times in a frame.
            foreach (Component c in Live()) if (Runs(c) && c.bStarted) Send(c, "FixedUpdate");
            foreach (Component c in Live()) if (Runs(c)) { Start(c); if (Runs(c)) Send(c, "Update"); }
            RunInvokes();
            foreach (Component c in Live()) if (Runs(c) && c.bStarted) Send(c, "LateUpdate");
            // Physics steps here once per frame, after LateUpdate; in Unity the simulation runs
            // inside the fixed-timestep loop right after FixedUpdate, before Update.
            Physics2D.Simulate();
            EndOfFrame();
        }
        static void EndOfFrame()
        {
            FlushDestroy();
            if (strPendingScene != null)
            {
                string s = strPendingScene;
                strPendingScene = null;
                LoadNow(s);
            }
        }
        internal static void LoadNow(string name)
        {
            if (!dicScenes.TryGetValue(name, out Action compose))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in ltObjects.ToArray())
                if (go.aTransform.parent == null && !go.bKeepOnLoad) DestroyNow(go);
            FlushDestroy();
            int n = ltObjects.Count;
            nSuspend++;
            try { compose(); }
            finally { nSuspend--; }
            ActivateAll(ltObjects.GetRange(n, ltObjects.Count - n));
        }
        internal static void Reset()
        {
            foreach (GameObject go in ltObjects)
            {
                go.bDestroyed = true;
                foreach (Component c in go.lt) c.bDestroyed = true;
            }
            ltObjects.Clear();
            ltDestroy.Clear();
            ltInvokes.Clear();
            strPendingScene = null;
            nSuspend = 0;
        }
        internal static void SendAll(string name, object arg)
        {
            foreach (GameObject go in ltObjects.ToArray())
                foreach (Component c in go.lt.ToArray()) if (c.bAwoken && !c.bDestroyed) Send(c, name, arg);
        }

        // ---- instantiate ----
        internal static Object Clone(Object original)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.aGameObject;
            if (src == null)
            {
                if (original is ScriptableObject so) return so.Copy();
                throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            }
            // Only objects loaded from Resources can be cloned here, because the copy is rebuilt
            // from that source; Unity can also instantiate objects that were placed in the scene
            // or built in code.
            if (src.aSource == null) throw new NotSupportedException("Instantiate of an object not loaded from Resources: " + src.name);
            GameObject go = Loader.Build(src.aSource.Value);
            if (original is GameObject) return go;
            int nIndex = src.lt.IndexOf((Component)original);
            return go.lt[nIndex];
        }
    }

    public static class EngineLoop
    {
        internal static double dTime;

        // Destroys every object without messages; scene registrations are kept.
        public static void Reset()
        {
            Engine.Reset();
            dTime = 0;
            Time.time = 0; Time.deltaTime = 0;
            Resources.ClearCache();
            Input.Clear();
        }
        public static void RegisterScene(string name, Action compose) { Engine.dicScenes[name] = compose; }
        public static void LoadSceneNow(string name) { Engine.LoadNow(name); }

        // One frame of dt seconds.
        public static void Step(float dt)
        {
            dTime += dt;
            Time.deltaTime = dt;
            Time.time = (float)dTime;
            Engine.Step();
        }
        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                foreach (GameObject go in Engine.ltObjects.ToArray()) if (!go.bDestroyed) yield return go;
            }
        }
        public static void SendPause(bool bPause) { Engine.SendAll("OnApplicationPause", bPause); }
    }
}

namespace UnityEngine.SceneManagement
{
    // Stand-in for UnityEngine.SceneManagement.SceneManager: the load happens at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.strPendingScene = sceneName; }
    }
}
