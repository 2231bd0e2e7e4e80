// Stand-in for Unity's static services: Application (scene loading), Time (the game clock that the
// frame loop advances), Debug, Input (keys the player presses), PlayerPrefs (kept in a file), Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public static string loadedLevelName = "";
        /// <summary>
        /// A folder beside the program here, where Unity gives a per-user folder that depends on
        /// the platform.
        /// </summary>
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
        /// <summary>Set once Quit is called.</summary>
        public static bool quitRequested;

        /// <summary>Loads the scene at the end of the frame; scene names match without regard to case.</summary>
        public static void LoadLevel(string name) { EngineLoop.RequestLoad(name); }
        /// <summary>
        /// Only logs the address, where Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }
        /// <summary>
        /// Only sets quitRequested and logs, where Unity closes the application.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("[Quit]"); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// A fixed frame length times timeScale, where Unity measures each real frame.
        /// </summary>
        public static float deltaTime { get { return EngineLoop.FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return EngineLoop.FrameTime; } }
        public static float time { get { return EngineLoop.time; } }
        /// <summary>
        /// The game clock here, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return EngineLoop.time; } }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineLoop.Log(LogType.Log, Str(message)); }
        public static void LogWarning(object message) { EngineLoop.Log(LogType.Warning, Str(message)); }
        public static void LogError(object message) { EngineLoop.Log(LogType.Error, Str(message)); }
        public static void LogException(Exception e) { EngineLoop.Log(LogType.Exception, e.ToString()); }
        static string Str(object o) { return o == null ? "Null" : o.ToString(); }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>A key press that the game sees in the next frame's GetKeyDown.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }
        internal static void BeginFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Always false: no mouse input here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return false; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        public static string FilePath = Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                }
            return values;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            List<string> lines = new List<string>();
            foreach (var kv in Values()) lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(FilePath, lines, Encoding.UTF8);
        }

        /// <summary>
        /// Each set writes the file at once, where Unity writes only on Save or quit.
        /// </summary>
        static void Set(string key, string value) { Values()[key] = value; Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values().TryGetValue(key, out string v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void DeleteAll() { Values().Clear(); Save(); }
    }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
        public static int sleepTimeout;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public enum FullScreenMovieControlMode { CancelOnInput }
    public enum FullScreenMovieScalingMode { AspectFit }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode control, FullScreenMovieScalingMode scaling)
        {
            Debug.Log("[movie] " + path);
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
