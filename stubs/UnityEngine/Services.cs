// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// Static engine services: Time (advanced by Host.RunFrame), Input (set by the Host), Screen, Application
// (OpenURL/Quit recorded, LoadLevel via Host), PlayerPrefs (a JSON file under persistentDataPath),
// Debug (one console line per call with its level) and SystemInfo. No real device, window or store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixed;
        static float scaledDelta;

        public static float deltaTime => inFixed ? fixedDeltaTime : scaledDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            realtimeSinceStartup += dt;
            scaledDelta = dt * timeScale;
            time += scaledDelta;
        }

        internal static void Reset()
        {
            time = realtimeSinceStartup = scaledDelta = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            inFixed = false;
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        // After a frame the one-frame events go; a full reset also puts the mouse back.
        internal static void Reset(bool all = true)
        {
            down.Clear();
            up.Clear();
            if (all)
                mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here so a test can choose the screen size. Screen.width and Screen.height are
        /// read-only in Unity.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Application
    {
        // The folder Host.Reset set, else $UNITY_PERSISTENT_DATA_PATH, else ./.save; created when asked for.
        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                var path = Host.dataPath ?? (string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), ".save") : env);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string loadedLevelName { get; internal set; } = "";

        public static void LoadLevel(string name) => Host.LoadLevel(name);

        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
            Debug.Log("Application.Quit");
            Host.SendAll("OnApplicationQuit", null);
        }
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "game.playerprefs.json");
        /// <summary>
        /// The file is read once, on first use, and again only after Reload clears the cache.
        /// </summary>
        static Store S => store ?? (store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store());

        internal static void Reload() => store = null;

        public static int GetInt(string key, int defaultValue = 0) => S.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => S.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => S.Ints.ContainsKey(key) || S.Floats.ContainsKey(key) || S.Strings.ContainsKey(key);

        /// <summary>
        /// Each Set and DeleteKey writes the whole file at once. Unity keeps changes in memory
        /// until Save or quit. Setting a key first removes it from all three tables, so a key holds
        /// one type at a time.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            S.Ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            S.Floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            S.Strings[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            S.Ints.Remove(key);
            S.Floats.Remove(key);
            S.Strings.Remove(key);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(S, options));
    }

    public static class Debug
    {
        static void Write(string level, object message) =>
            Console.Out.WriteLine("[" + level + "] " + (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | "));

        public static void Log(object message) => Write("Log", message);
        /// <summary>
        /// The context is ignored here. In the Unity editor it links the message to that object.
        /// </summary>
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        // The exception with its stack, less the reflection frames of the stand-in's message dispatch.
        public static void LogException(Exception exception) =>
            Write("Exception", string.Join("\n", exception.ToString().Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains("InvokeStub_"))));

        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string. In Unity the identifier differs from device to device.
        /// </summary>
        public static string deviceUniqueIdentifier => "stand-in-device-0000000000000001";
    }
}
