// Stand-in for UnityEngine's Resources, ScriptableObject, TextAsset, Sprite and
// UnityEngine.U2D.SpriteAtlas: assets read from the Resources folder (one JSON file an asset,
// other files as text) and cached per path; prefabs load as templates that Instantiate copies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.U2D;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className) { return CreateInstance(Loader.FindType(className, typeof(ScriptableObject))); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            return type == null ? null : (ScriptableObject)Activator.CreateInstance(type, true);
        }
        internal ScriptableObject Copy() { return (ScriptableObject)MemberwiseClone(); }
    }

    public class TextAsset : Object
    {
        readonly string strText;
        public TextAsset(string text) { strText = text ?? ""; }
        public string text { get { return strText; } }
    }

    public class Sprite : Object { }

    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> dicCache = new Dictionary<string, Object>();

        internal static void ClearCache() { dicCache.Clear(); }

        public static Object Load(string path)
        {
            if (path == null) return null;
            if (dicCache.TryGetValue(path, out Object o)) return o;
            string strFile = Path.Combine(Root, path + ".json");
            // Only files other than .json become TextAssets here, each read as text whatever its
            // kind, while in Unity a .json file in Resources also loads as a TextAsset and images
            // load as textures.
            if (!File.Exists(strFile))
            {
                string strDir = Path.GetDirectoryName(Path.Combine(Root, path));
                strFile = null;
                if (Directory.Exists(strDir))
                    foreach (string f in Directory.GetFiles(strDir, Path.GetFileName(path) + ".*")) { strFile = f; break; }
                if (strFile == null) return null;
                return dicCache[path] = new TextAsset(File.ReadAllText(strFile)) { name = Path.GetFileName(path) };
            }
            JsonElement e = JsonDocument.Parse(File.ReadAllText(strFile)).RootElement.Clone();
            string strName = Path.GetFileName(path);
            if (!e.TryGetProperty("type", out JsonElement t)) return Loader.Build(e, strName, go => dicCache[path] = go);
            if (t.GetString() == "SpriteAtlas")
            {
                SpriteAtlas a = new SpriteAtlas { name = strName };
                if (e.TryGetProperty("sprites", out JsonElement arr)) foreach (JsonElement s in arr.EnumerateArray()) a.ltNames.Add(s.GetString());
                return dicCache[path] = a;
            }
            ScriptableObject so = ScriptableObject.CreateInstance(t.GetString());
            if (so == null) { Debug.LogError("Unknown asset type " + t.GetString() + " in " + path); return null; }
            so.name = strName;
            dicCache[path] = so;
            Loader.Fill(so, e, new Loader.Ctx());
            return so;
        }

        public static T Load<T>(string path) where T : Object { return As<T>(Load(path)); }
        static T As<T>(Object o) where T : Object
        {
            if (o is T t) return t;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            return null;
        }

        // Assets of type T directly in the folder, sorted by file name.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> r = new List<T>();
            string strDir = Path.Combine(Root, path);
            if (!Directory.Exists(strDir)) return r.ToArray();
            string[] arrFiles = Directory.GetFiles(strDir);
            Array.Sort(arrFiles, StringComparer.Ordinal);
            foreach (string f in arrFiles)
            {
                T t = As<T>(Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f)));
                if (t != null) r.Add(t);
            }
            return r.ToArray();
        }

        // Loaded assets are still referenced by the game, so they stay cached.
        public static void UnloadUnusedAssets() { }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal readonly List<string> ltNames = new List<string>();
        readonly Dictionary<string, Sprite> dicSprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            if (!ltNames.Contains(name)) return null;
            // The same Sprite comes back on every call for a given name, while Unity's
            // SpriteAtlas.GetSprite returns a new clone each time.
            if (!dicSprites.TryGetValue(name, out Sprite s)) dicSprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}
