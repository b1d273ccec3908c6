// Stands in for Unity's static services: Input, Screen, Application, Debug, PlayerPrefs, QualitySettings, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow, RightArrow, LeftArrow }

    // One pointer (touch 0 and mouse button 0) and keys, fed by EngineHost and advanced once a frame.
    public static class Input
    {
        internal static bool s_pendingDown, s_pendingUp;
        internal static Vector2 s_pendingPos, s_pos;
        internal static TouchPhase? s_phase;
        internal static readonly List<KeyCode> s_pendingKeys = new List<KeyCode>();
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();

        public static int touchCount => s_phase.HasValue ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !s_phase.HasValue) throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, position = s_pos, phase = s_phase.Value };
        }
        public static Vector3 mousePosition => s_pos;
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_keysUp.Contains(key);
        // "Horizontal": -1 while the left arrow is down, 1 for the right one (a typed key is down for one frame).
        public static float GetAxis(string axisName) => axisName != "Horizontal" ? 0 : (GetKeyDown(KeyCode.RightArrow) ? 1 : 0) - (GetKeyDown(KeyCode.LeftArrow) ? 1 : 0);

        internal static void PointerDown(Vector2 pos) { s_pendingDown = true; s_pendingPos = pos; }
        internal static void BeginFrame()
        {
            if (s_phase == TouchPhase.Ended) s_phase = null;
            if (s_pendingDown && !s_phase.HasValue) { s_phase = TouchPhase.Began; s_pos = s_pendingPos; s_pendingDown = false; }
            else if (s_phase.HasValue)
            {
                if (s_pendingUp) { s_phase = TouchPhase.Ended; s_pendingUp = false; }
                else s_phase = TouchPhase.Stationary;
            }
            else s_pendingUp = false;
            s_keysUp.Clear();
            s_keysUp.UnionWith(s_keysDown);
            s_keysDown.Clear();
            s_keysDown.UnionWith(s_pendingKeys);
            s_pendingKeys.Clear();
        }
        internal static void Reset()
        {
            s_pendingDown = s_pendingUp = false; s_phase = null;
            s_pendingKeys.Clear(); s_keysDown.Clear(); s_keysUp.Clear();
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public static class Screen
    {
        /// <summary>
        /// The screen stays 1080 by 1920 unless the host sets these fields, unlike Unity, where
        /// width and height report the real display or window.
        /// </summary>
        internal static int s_width = 1080, s_height = 1920;
        public static int width => s_width;
        public static int height => s_height;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    // Project settings are plain settable values here (the host may set them).
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string identifier { get; set; } = "com.zombiehorde.game";
        public static string productName { get; set; } = "Zombie Horde";
        public static NetworkReachability internetReachability => EngineHost.InternetReachability;
        public static string persistentDataPath => EngineHost.DataPath;
        /// <summary>
        /// Quit and OpenURL only leave a flag and a record on EngineHost here, unlike Unity, which
        /// ends the player and hands the URL to the system.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        internal static void Write(string prefix, object message)
        {
            if (unityLogger.logEnabled) EngineHost.LogWriter?.WriteLine(prefix + (message ?? "Null"));
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
    }

    // Saved to DataPath/playerprefs.json on every change, so a killed process loses nothing.
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
        static Store s_store;
        static string s_loadedFrom;
        static string FilePath => Path.Combine(EngineHost.DataPath, "playerprefs.json");
        static Store Data
        {
            get
            {
                if (s_store == null || s_loadedFrom != FilePath)
                {
                    s_loadedFrom = FilePath;
                    s_store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                }
                return s_store;
            }
        }
        internal static void Reload() { s_store = null; }
        static void Set<T>(Dictionary<string, T> d, string key, T value)
        {
            var s = Data;
            s.ints.Remove(key); s.strings.Remove(key);
            d[key] = value;
            Save();
        }
        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        public static void Save()
        {
            var s = Data;
            Directory.CreateDirectory(EngineHost.DataPath);
            var tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(s, Formatting.Indented));
            File.Move(tmp, FilePath, true);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    // Layers get their numbers on first use of a name (after Unity's built-in ones).
    [Serializable]
    public struct LayerMask
    {
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
        [SerializeField] int m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int i = s_names.IndexOf(name);
            if (i >= 0) return i;
            // An unknown name takes the next free number, up to 32 layers, unlike Unity, which
            // returns -1 for any name not defined in the project's layer settings.
            if (s_names.Count >= 32) return -1;
            s_names.Add(name);
            return s_names.Count - 1;
        }
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }
}
