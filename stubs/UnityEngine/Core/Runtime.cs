// Stand-in for UnityEngine's Time, Debug, Application, PlayerPrefs, Input and Screen: frame
// timing, the log, the data folder, prefs kept in a JSON file, and input/screen values the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        // When set, log lines go to this hook instead of the console.
        public static Action<string> OnLog;
        static void Write(string s)
        {
            if (OnLog != null) OnLog(s);
            else Console.Out.WriteLine(s);
        }
        public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
    }

    public static class Application
    {
        static string strData;
        // Like Unity's, the folder exists when it is asked for.
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(strData); return strData; }
            set { strData = value; }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> dic;
        static string strLoadedFrom;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (dic == null || strLoadedFrom != File)
                {
                    strLoadedFrom = File;
                    dic = System.IO.File.Exists(File)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, JsonElement>();
                }
                return dic;
            }
        }
        static void Set(string key, object value)
        {
            Data[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
        public static void Save()
        {
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));
        }
        public static void SetString(string key, string value) { Set(key, value); }
        public static string GetString(string key)
        {
            return Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : "";
        }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> dicAxes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) { return dicAxes.TryGetValue(axisName, out float f) ? f : 0; }
        internal static void Clear() { dicAxes.Clear(); }
        // Host side: holds an axis at a value (clamped to -1..1 like a real axis).
        public static void SetAxis(string axisName, float value) { dicAxes[axisName] = Math.Clamp(value, -1f, 1f); }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }
}
