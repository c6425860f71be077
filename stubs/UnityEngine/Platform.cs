// Stands in for the Unity engine's platform services: Application, SystemInfo, Screen, PlayerPrefs, Debug, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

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
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isPlaying => true;
        public static string persistentDataPath => ProjectPaths.dataDir;
        public static string dataPath => Path.Combine(ProjectPaths.projectDir, "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version => "1.0";
        public static string identifier => "com.example.swing";
        public static string productName => "Swing";
        public static void OpenURL(string url) => Debug.Log("[OpenURL] " + url);
        public static void Quit() => Debug.Log("[Quit]");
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
        public static string deviceName => "<unknown>";
        public static string operatingSystem => "Android OS 10 / API-29";
        public static int systemMemorySize => 4096;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420f;
        public static Rect safeArea => new Rect(0, 0, width, height);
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
        static void Set(string key, object value) { lock (_lock) { Values[key] = value; Write(); } }
        static void Write() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));

        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) { lock (_lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (_lock) { if (Values.Remove(key)) Write(); } }
        public static void DeleteAll() { lock (_lock) { Values.Clear(); Write(); } }
        public static void Save() { lock (_lock) Write(); }
    }

    public static class Debug
    {
        static readonly object _lock = new object();
        static void Write(string line) { lock (_lock) Console.Out.WriteLine(line); }
        static string Str(object m) => m?.ToString() ?? "Null";

        public static void Log(object message) => Write(Str(message));
        public static void Log(object message, Object context) => Write(Str(message));
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogWarning(object message) => Write("[Warning] " + Str(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write("[Error] " + Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception)
        {
            var at = exception.StackTrace?.Split('\n')[0].Trim();
            Write("[Exception] " + exception.GetType().FullName + ": " + exception.Message + (string.IsNullOrEmpty(at) ? "" : " " + at));
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class JsonUtility
    {
        // Public and [SerializeField] fields only, like Unity's serializer.
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, _settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, _settings);
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, _settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
    }
}
