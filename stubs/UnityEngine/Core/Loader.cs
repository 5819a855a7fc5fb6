// Stand-in for Unity's serialized data: builds prefabs (object trees with components) and fills
// fields of components, ScriptableObjects and plain classes from JSON; JsonUtility reads and
// writes objects with the same field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using BehaviorDesigner.Runtime;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Loader
    {
        internal class Ctx { public GameObject root; public bool bQuiet; public readonly List<System.Action> ltLater = new List<System.Action>(); }
        static readonly object Later = new object();
        const BindingFlags Decl = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // ---- types by name ----
        static Dictionary<string, List<Type>> dicTypes;
        static int nAssemblies;
        internal static Type FindType(string name, Type baseType)
        {
            Assembly[] arr = AppDomain.CurrentDomain.GetAssemblies();
            if (dicTypes == null || arr.Length != nAssemblies)
            {
                dicTypes = new Dictionary<string, List<Type>>();
                nAssemblies = arr.Length;
                foreach (Assembly a in arr)
                {
                    string n = a.GetName().Name;
                    if (a.IsDynamic || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard") continue;
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                        if (t != null)
                            foreach (string k in new[] { t.Name, t.FullName })
                            {
                                if (!dicTypes.TryGetValue(k, out List<Type> lt)) dicTypes[k] = lt = new List<Type>();
                                lt.Add(t);
                            }
                }
            }
            if (name != null && dicTypes.TryGetValue(name, out List<Type> r))
                foreach (Type t in r) if (baseType.IsAssignableFrom(t) && !t.IsAbstract) return t;
            return null;
        }

        // ---- prefabs ----
        // A template (strTemplate = its default name) stays out of the scene; otherwise the copy goes live.
        internal static GameObject Build(JsonElement e, string strTemplate = null, System.Action<GameObject> created = null)
        {
            Ctx ctx = new Ctx();
            List<(Component, JsonElement)> ltFill = new List<(Component, JsonElement)>();
            GameObject root = ctx.root = Create(e, null, ltFill, strTemplate ?? "GameObject");
            root.aSource = e;
            created?.Invoke(root);   // cached before its fields, so prefabs may refer to each other
            foreach ((Component c, JsonElement j) in ltFill) Fill(c, j, ctx);
            foreach (System.Action a in ctx.ltLater) a();
            if (strTemplate != null) return root;
            List<GameObject> lt = new List<GameObject>();
            Engine.Tree(root, lt);
            foreach (GameObject go in lt) Engine.Register(go);
            Engine.ActivateAll(lt);
            return root;
        }
        static GameObject Create(JsonElement e, Transform parent, List<(Component, JsonElement)> ltFill, string strName)
        {
            bool Has(string k, out JsonElement v) { return e.TryGetProperty(k, out v) && v.ValueKind != JsonValueKind.Null; }
            GameObject go = new GameObject(Has("name", out JsonElement v) ? v.GetString() : strName, false, Has("rect", out v) && v.GetBoolean());
            if (Has("tag", out v)) go.tag = v.GetString();
            if (Has("active", out v)) go.bActive = v.GetBoolean();
            Transform t = go.aTransform;
            if (Has("stretch", out v) && t is RectTransform rt) rt.stretch = v.GetBoolean();
            if (parent != null) t.SetParent(parent, false);
            if (Has("position", out v)) t.localPosition = (Vector3)Conv(typeof(Vector3), v, null, null);
            if (Has("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                {
                    string strType = c.TryGetProperty("type", out JsonElement ct) ? ct.GetString() : null;
                    Type type = FindType(strType, typeof(Component));
                    if (type == null) Debug.LogWarning("Unknown component type " + strType + " on " + go.name);
                    else ltFill.Add((go.AddComponent(type), c));
                }
            if (Has("children", out v))
                foreach (JsonElement c in v.EnumerateArray()) Create(c, t, ltFill, "GameObject");
            return go;
        }

        // ---- fields ----
        internal static FieldInfo FindField(Type t, string name)
        {
            for (Type b = t; b != null; b = b.BaseType)
            {
                FieldInfo f = b.GetField(name, Decl);
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsLiteral) return f;
            }
            return null;
        }
        internal static void Fill(object target, JsonElement e, Ctx ctx)
        {
            foreach (JsonProperty p in e.EnumerateObject())
                if (p.Name != "type") SetMember(target, p.Name, p.Value, ctx);
        }
        static void SetMember(object target, string key, JsonElement v, Ctx ctx)
        {
            Type t = target.GetType();
            FieldInfo f = FindField(t, key);
            PropertyInfo pi = null;
            for (Type b = t; f == null && pi == null && b != null; b = b.BaseType)
            {
                // When no field matches, a public property with a public setter is filled here
                // too, whereas Unity's JsonUtility reads fields only.
                pi = b.GetProperty(key, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
                if (pi != null && pi.SetMethod?.IsPublic != true) pi = null;
            }
            if (f == null && pi == null)
            {
                if (!ctx.bQuiet) Debug.LogWarning(t.Name + " has no field " + key);
                return;
            }
            Type mt = f?.FieldType ?? pi.PropertyType;
            System.Action<object> set = x => { if (f != null) f.SetValue(target, x); else pi.SetValue(target, x); };
            if (typeof(UnityEventBase).IsAssignableFrom(mt) && v.ValueKind == JsonValueKind.Array)
            {
                UnityEventBase ev = (UnityEventBase)(f != null ? f.GetValue(target) : pi.CanRead ? pi.GetValue(target) : null);
                if (ev == null) set(ev = (UnityEventBase)Activator.CreateInstance(mt));
                foreach (JsonElement call in v.EnumerateArray())
                {
                    string strPath = call.GetProperty("target").GetString(), strMethod = call.GetProperty("method").GetString();
                    ctx.ltLater.Add(() =>
                    {
                        GameObject go = At(ctx, strPath);
                        Component c = go?.lt.Find(x => Array.Exists(x.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance), m => m.Name == strMethod));
                        if (c == null) Debug.LogWarning("No method " + strMethod + " on '" + strPath + "' in " + ctx.root.name);
                        else ev.AddPersistentCall(c, strMethod);
                    });
                }
                return;
            }
            object val = Conv(mt, v, ctx, set);
            if (val != Later) set(val);
        }
        static GameObject At(Ctx ctx, string path)
        {
            if (ctx.root == null) return null;
            return path == "" ? ctx.root : ctx.root.aTransform.Find(path)?.aGameObject;
        }

        // The value of type t from JSON; Later when it is set afterwards through set (a path inside the prefab).
        internal static object Conv(Type t, JsonElement v, Ctx ctx, System.Action<object> set)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.String)
            {
                string s = v.GetString();
                if (typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t))
                {
                    if (ctx?.root == null) return Ref(t, s, ctx);
                    ctx.ltLater.Add(() => set(Ref(t, s, ctx)));
                    return Later;
                }
                if (t == typeof(Sprite))
                {
                    int i = s.LastIndexOf(':');
                    return i < 0 ? Resources.Load<Sprite>(s) : Resources.Load<U2D.SpriteAtlas>(s.Substring(0, i))?.GetSprite(s.Substring(i + 1));
                }
                Object o = Resources.Load(s);
                if (!t.IsInstanceOfType(o)) Warn(ctx, "No " + t.Name + " asset at " + s);
                return t.IsInstanceOfType(o) ? o : null;
            }
            if (typeof(SharedVariable).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.String)
            {
                SharedVariable sv = (SharedVariable)Activator.CreateInstance(t);
                sv.Name = v.GetString();
                return sv;
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                int n = v.GetArrayLength(), i = 0;
                if (t.IsArray || typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
                {
                    Type te = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    IList l = t.IsArray ? Array.CreateInstance(te, n) : (IList)Activator.CreateInstance(t);
                    foreach (JsonElement x in v.EnumerateArray())
                    {
                        int k = i++;
                        if (!t.IsArray) l.Add(te.IsValueType ? Activator.CreateInstance(te) : null);
                        object val = Conv(te, x, ctx, o => l[k] = o);
                        if (val != Later) l[k] = val;
                    }
                    return l;
                }
                if (t.IsValueType)   // vectors and colours: [x, y(, z(, w))]
                {
                    ConstructorInfo best = null;
                    foreach (ConstructorInfo c in t.GetConstructors())
                        if (c.GetParameters().Length >= n && (best == null || c.GetParameters().Length < best.GetParameters().Length)) best = c;
                    ParameterInfo[] ps = best.GetParameters();
                    object[] args = new object[ps.Length];
                    JsonElement[] xs = new JsonElement[n];
                    foreach (JsonElement x in v.EnumerateArray()) xs[i++] = x;
                    for (int k = 0; k < ps.Length; k++)
                        args[k] = Convert.ChangeType(k < n ? xs[k].GetDouble() : t == typeof(Color) ? 1 : 0, ps[k].ParameterType);
                    return best.Invoke(args);
                }
            }
            if (v.ValueKind == JsonValueKind.Object && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
            {
                Type rt = t;
                if (v.TryGetProperty("type", out JsonElement tn) && tn.ValueKind == JsonValueKind.String)
                    rt = FindType(tn.GetString(), t) ?? t;
                if (rt.IsAbstract || rt.IsInterface) { Warn(ctx, "Can't make " + rt.Name); return Later; }
                object o = Activator.CreateInstance(rt, true);
                Fill(o, v, ctx ?? new Ctx());
                return o;
            }
            Warn(ctx, "Can't read " + t.Name + " from " + v.GetRawText());
            return Later;
        }
        static void Warn(Ctx ctx, string s) { if (ctx == null || !ctx.bQuiet) Debug.LogWarning(s); }
        static object Ref(Type t, string s, Ctx ctx)
        {
            GameObject go = At(ctx, s) ?? Resources.Load(s) as GameObject;   // inside the prefab, else another prefab
            object r = go == null ? null : t == typeof(GameObject) ? go : go.GetComponent(t);
            if (r == null) Warn(ctx, "No " + t.Name + " at '" + s + "'" + (ctx?.root != null ? " in " + ctx.root.name : ""));
            return r;
        }

        // ---- writing (JsonUtility) ----
        internal static void Write(Utf8JsonWriter w, object o, Type t)
        {
            if (o == null)
            {
                if (t == typeof(string)) w.WriteStringValue("");
                else if (typeof(IList).IsAssignableFrom(t)) { w.WriteStartArray(); w.WriteEndArray(); }
                else w.WriteNullValue();
                return;
            }
            switch (o)
            {
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum en: w.WriteNumberValue(Convert.ToInt64(en)); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case IList l:
                    Type te = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
                    w.WriteStartArray();
                    foreach (object x in l) Write(w, x, te);
                    w.WriteEndArray();
                    return;
            }
            if (o.GetType().IsPrimitive || o is decimal) { w.WriteNumberValue(Convert.ToDecimal(o)); return; }
            w.WriteStartObject();
            List<Type> ltTypes = new List<Type>();
            for (Type b = o.GetType(); b != null && b != typeof(object) && b != typeof(Object); b = b.BaseType) ltTypes.Insert(0, b);
            foreach (Type b in ltTypes)
                foreach (FieldInfo f in b.GetFields(Decl))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(o), f.FieldType);
                    }
            w.WriteEndObject();
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            MemoryStream ms = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Loader.Write(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        public static T FromJson<T>(string json)
        {
            // Invalid JSON throws a JsonException here, where Unity's JsonUtility throws an
            // ArgumentException; a top-level array or a ScriptableObject type is also built here,
            // and a Component type gives null, while Unity throws an ArgumentException for all
            // three.
            using (JsonDocument d = JsonDocument.Parse(json))
            {
                object o = Loader.Conv(typeof(T), d.RootElement, new Loader.Ctx { bQuiet = true }, null);
                return o is T t ? t : default(T);
            }
        }
    }
}
