// Stands in for the Unity engine's platform services: Application, SystemInfo, Screen, PlayerPrefs, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2, IPhonePlayer = 8, Android = 11,
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    static class ProjectPaths
    {
        static string _project, _data;

        // UNITY_PROJECT_DIR, else the first folder holding Assets/data above the working or program directory.
        internal static string projectDir
        {
            get
            {
                if (_project != null) return _project;
                var env = Environment.GetEnvironmentVariable("UNITY_PROJECT_DIR");
                if (!string.IsNullOrEmpty(env)) return _project = Path.GetFullPath(env);
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets", "data"))) return _project = d.FullName;
                return _project = Directory.GetCurrentDirectory();
            }
        }

        internal static string dataDir
        {
            get
            {
                if (_data != null) return _data;
                var env = Environment.GetEnvironmentVariable("UNITY_DATA_DIR");
                _data = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(projectDir, ".userdata") : env);
                Directory.CreateDirectory(_data);
                return _data;
            }
        }
    }

    public static class Application
    {
        /// <summary>
        /// These are fixed values in this stub: always Android, never the editor, always a
        /// reachable network. Unity reports the real platform and connection.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string persistentDataPath => ProjectPaths.dataDir;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static string identifier => "com.example.swing";
        /// <summary>
        /// Only logs the address, where Unity opens it in the browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[OpenURL] " + url);
    }

    public static class SystemInfo
    {
        static string _id;

        // Stable per data folder: a hash of its full path.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_id != null) return _id;
                var hash = MD5.HashData(Encoding.UTF8.GetBytes(ProjectPaths.dataDir));
                return _id = Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
        public static string deviceModel => "Generic Android";
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait size, where Unity gives the real screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class PlayerPrefs
    {
        static readonly object _lock = new object();
        static Dictionary<string, object> _values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        _values[p.Name] = p.Value.Type == JTokenType.Integer ? (int)p.Value
                            : p.Value.Type == JTokenType.Float ? (float)p.Value : (object)(string)p.Value;
                return _values;
            }
        }

        static T Get<T>(string key, T defaultValue) { lock (_lock) return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
        /// <summary>
        /// Every set rewrites PlayerPrefs.json at once, while Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, object value) { lock (_lock) { Values[key] = value; Write(); } }
        static void Write() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));

        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void DeleteAll() { lock (_lock) { Values.Clear(); Write(); } }
        public static void Save() { lock (_lock) Write(); }
    }

    public static class Debug
    {
        static readonly object _lock = new object();
        static void Write(string line) { lock (_lock) Console.Out.WriteLine(line); }
        static string Str(object m) => m?.ToString() ?? "Null";

        public static void Log(object message) => Write(Str(message));
        public static void LogWarning(object message) => Write("[Warning] " + Str(message));
        public static void LogError(object message) => Write("[Error] " + Str(message));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception)
        {
            var at = exception.StackTrace?.Split('\n')[0].Trim();
            Write("[Exception] " + exception.GetType().FullName + ": " + exception.Message + (string.IsNullOrEmpty(at) ? "" : " " + at));
        }
    }
}
