// Stand-in for the Unity engine's runtime services: Time, Screen, Input and touches, Application,
// Debug, PlayerPrefs (a file in the storage folder), Resources (assets the host registers),
// LayerMask, QualitySettings, JsonUtility (public fields only, handed on to Newtonsoft.Json),
// WWW (local files) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { LeftAlt = 308 }

    public static class Input
    {
        internal static List<Touch> touches = new List<Touch>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseDown;
        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only the left button (0) can read as pressed in this stub, while Unity also reports
        /// buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
        Portuguese = 28, Russian = 30, Spanish = 34, Swedish = 35, Unknown = 42
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        /// <summary>
        /// This is fixed at false here, whereas Unity returns true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static string persistentDataPath { get; internal set; } = Path.GetTempPath();
        public static string dataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Debug
    {
        public static TextWriter output = Console.Error;
        public static bool isDebugBuild { get; internal set; }
        public static void Log(object message) => output.WriteLine(message);
        public static void LogError(object message) => output.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>Reads the device's stored preferences; the host calls it when the device is set.</summary>
        internal static void Load()
        {
            values = File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                    .ToDictionary(p => p.Key, p => p.Value is long l ? (int)l : p.Value)
                : new Dictionary<string, object>();
        }

        static void Save() => File.WriteAllText(file, JsonConvert.SerializeObject(values));

        static void Set(string key, object value)
        {
            values[key] = value;
            // Every change is written to the file at once in this stub, while Unity keeps changes
            // in memory until PlayerPrefs.Save or a normal quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (!Engine.assets.TryGetValue(path, out Object asset)) return null;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            return asset as T;
        }

        /// <summary>
        /// This always gives null here, while Unity returns the named built-in asset.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path) => null;
    }

    public struct LayerMask
    {
        internal static string[] names = new string[32];
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
                => type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsNotSerialized)
                    .Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                JsonObjectContract contract = base.CreateObjectContract(type);
                if (type.GetConstructor(Type.EmptyTypes) == null) contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                return contract;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public class WWW : IDisposable
    {
        /// <summary>
        /// Only a local file path is read here, and nothing is fetched over the network as it is in
        /// Unity. If no such file exists, bytes stays null. isDone is always true, so no call ever
        /// has to wait.
        /// </summary>
        public WWW(string url)
        {
            if (File.Exists(url)) bytes = File.ReadAllBytes(url);
        }

        public bool isDone => true;
        public byte[] bytes { get; }
        public void Dispose() { }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        public void AddField(string fieldName, string value) => fields[fieldName] = value;
        public void AddField(string fieldName, int i) => fields[fieldName] = i.ToString();
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => fields[fieldName] = contents;
    }
}
