// Stand-in for UnityEngine (engine not available here): Time, Input (fed by the host through HostRuntime), Application,
// Screen, SystemInfo, PlayerPrefs (a file under persistentDataPath), Resources (files under HostRuntime.ResourcesRoot),
// Debug (to stdout), Profiler and the engine's small enums and exceptions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static int s_frameCount;
        internal static double s_time, s_unscaledTime, s_realExtra;
        internal static float s_deltaTime, s_unscaledDeltaTime;
        static float s_timeScale = 1f;

        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float time { get { return (float)s_time; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static float realtimeSinceStartup { get { return (float)(s_unscaledTime + s_realExtra); } }
        public static int frameCount { get { return s_frameCount; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float dt)
        {
            s_unscaledDeltaTime = dt;
            s_unscaledTime += dt;
            s_deltaTime = dt * s_timeScale;
            s_time += s_deltaTime;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // Host events (HostRuntime.SetMouse/PressKey) are applied one per frame, in order; a pressed key is released the frame after.
    public static class Input
    {
        internal struct HostEvent
        {
            public Vector3 position;
            public bool hasPosition;
            public bool? button;
            public KeyCode key;
        }

        internal static readonly Queue<HostEvent> s_events = new Queue<HostEvent>();
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static readonly List<KeyCode> s_release = new List<KeyCode>();
        static Vector3 s_mousePosition;

        internal static void NextFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (KeyCode k in s_release)
            {
                s_held.Remove(k);
                s_up.Add(k);
            }
            s_release.Clear();
            if (s_events.Count > 0)
            {
                HostEvent e = s_events.Peek();
                KeyCode k = e.key != KeyCode.None ? e.key : e.button.HasValue ? KeyCode.Mouse0 : KeyCode.None;
                if (k != KeyCode.None && s_up.Contains(k))
                    return;
                s_events.Dequeue();
                if (e.hasPosition)
                    s_mousePosition = e.position;
                if (e.key != KeyCode.None)
                {
                    s_down.Add(k);
                    s_held.Add(k);
                    s_release.Add(k);
                }
                else if (e.button == true && s_held.Add(k))
                    s_down.Add(k);
                else if (e.button == false && s_held.Remove(k))
                    s_up.Add(k);
            }
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetMouseButton(int button) { return s_held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_up.Contains(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static bool anyKeyDown { get { return s_down.Count > 0; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string s_persistentDataPath;
        internal static LogCallback s_logCallback;

        public static void LoadLevel(string name)
        {
            HostRuntime.RequestLoad(name, null);
        }

        public static void LoadLevel(int index)
        {
            HostRuntime.RequestLoad(HostRuntime.SceneName(index), null);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            HostRuntime.RequestLoad(name, operation);
            return operation;
        }

        public static string loadedLevelName { get { return HostRuntime.s_loadedScene; } }
        public static int loadedLevel { get { return HostRuntime.s_loadedIndex; } }

        // From the GAME_SAVE_DIR environment variable (default ./save), created when first asked for.
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                    s_persistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "save" : dir);
                    Directory.CreateDirectory(s_persistentDataPath);
                }
                return s_persistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            HostRuntime.s_quitRequested = true;
        }

        /// <summary>
        /// Only prints the address to standard output, unlike Unity, which opens it with the
        /// system's browser or handler; nothing is launched here.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_logCallback = handler;
        }

        // A device on a local network: whether the internet answers is for the game's own checks (WWW) to find out.
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Always Android, and isEditor is always false, whatever system the host runs on, while
        /// Unity reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, unlike Unity, which gives the current window or display
        /// resolution.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Model, name and the Handheld device type are fixed here, while Unity reports the real
        /// device; only operatingSystem comes from the host.
        /// </summary>
        public static string deviceModel { get { return "Headless host"; } }
        public static string deviceName { get { return "host"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
    }

    // Kept in persistentDataPath/playerprefs.txt, one "kind<TAB>key<TAB>value" a line (kind i, f or s; key and value
    // escaped), written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length != 3)
                                continue;
                            string key = Unescape(p[1]), value = Unescape(p[2]);
                            if (p[0] == "i")
                                s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                            else if (p[0] == "f")
                                s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                            else
                                s_values[key] = value;
                        }
                }
                return s_values;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // The whole file is rewritten on each set, while Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    // Loads from HostRuntime.ResourcesRoot by path without extension: .xml/.txt/.json/.bytes/.csv as TextAsset, .png/.jpg
    // as a Texture2D (a PNG's pixels, LoadImage), .wav/.ogg/.mp3 as an AudioClip. Absent (or no prefabs here) = null.
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_soundExtensions = { ".wav", ".ogg", ".mp3" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object loaded;
            if (!s_loaded.TryGetValue(path, out loaded) || loaded == null)
            {
                loaded = LoadFile(path);
                if (loaded != null)
                    s_loaded[path] = loaded;
            }
            return loaded != null && systemTypeInstance.IsInstanceOfType(loaded) ? loaded : null;
        }

        static string Find(string path, string[] extensions)
        {
            string basePath = Path.Combine(HostRuntime.ResourcesRoot, path.Replace('\\', '/'));
            foreach (string ext in extensions)
                if (File.Exists(basePath + ext))
                    return basePath + ext;
            return null;
        }

        static Object LoadFile(string path)
        {
            string file = Find(path, s_textExtensions);
            Object result = null;
            if (file != null)
                result = new TextAsset(File.ReadAllText(file));
            else if ((file = Find(path, s_imageExtensions)) != null)
            {
                Texture2D texture = new Texture2D(1, 1);
                texture.LoadImage(File.ReadAllBytes(file));
                result = texture;
            }
            else if ((file = Find(path, s_soundExtensions)) != null)
                result = (Object)Activator.CreateInstance(typeof(AudioClip), true);
            if (result != null)
                result.name = Path.GetFileName(path);
            return result;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_loaded))
                if (ReferenceEquals(kv.Value, assetToUnload))
                    s_loaded.Remove(kv.Key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Frees nothing and hands back an operation that is already done, while Unity unloads
            // unreferenced assets over later frames.
            return new AsyncOperation { m_isDone = true };
        }

        // Every live object of the type, inactive ones and prefab assets included.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in HostRuntime.s_objects)
            {
                if (go.m_destroyed)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }
    }

    public static class Debug
    {
        static void Write(string prefix, object message, LogType type, string stackTrace = "")
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + text);
            Application.LogCallback callback = Application.s_logCallback;
            if (callback != null)
                callback(text, stackTrace, type);
        }

        public static void Log(object message) { Write("", message, LogType.Log); }
        /// <summary>
        /// The context object is ignored here, as in every overload taking one, while Unity uses it
        /// to point at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("Warning: ", message, LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write("Error: ", message, LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            // The reflection frames of the message dispatch are left out.
            string text = exception == null ? null : string.Join("\n", Array.FindAll(exception.ToString().Split('\n'),
                line => !line.TrimStart().StartsWith("at System.Reflection.", StringComparison.Ordinal)));
            Write("Exception: ", text, LogType.Exception, exception == null ? "" : exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        /// <summary>
        /// Draws nothing because the body is empty, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f)
        {
        }
    }

    public static class Profiler
    {
        public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public class MissingComponentException : SystemException
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }
}
