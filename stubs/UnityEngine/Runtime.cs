// Stand-in for Unity's runtime services: Debug, Time, Application, PlayerPrefs (kept in a file),
// JsonUtility (over Newtonsoft.Json), Resources (read from src/Resources beside the build),
// LayerMask (named layers), Input, Screen and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where the log goes; the player prints it to standard output.</summary>
        public static Action<string> logger = Console.WriteLine;
        public static void Log(object message) => logger(message?.ToString() ?? "Null");
        public static void LogError(object message) => logger("Error: " + message);
        public static void LogException(Exception e) => logger("Exception: " + e);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float time => Engine.time;
    }

    public static class Application
    {
        public static event Action quitting;
        public static bool hasQuit { get; internal set; }
        public static void Quit()
        {
            if (hasQuit) return;
            hasQuit = true;
            quitting?.Invoke();
            Engine.quit?.Invoke();
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>The file the values are kept in: $PLAYERPREFS, else PlayerPrefs.json in the working folder.</summary>
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.json";
        static JObject values;
        static string loadedFrom;

        static JObject Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
                }
                return values;
            }
        }
        /// <summary>
        /// Unlike Unity, which writes on PlayerPrefs.Save or on quit, every set is written to the
        /// file at once.
        /// </summary>
        static void Set(string key, JToken v) { Values[key] = v; File.WriteAllText(FilePath, values.ToString()); }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue((double)value));
        public static void SetString(string key, string value) => Set(key, new JValue(value));
        public static int GetInt(string key, int defaultValue = 0) =>
            Values[key]?.Type == JTokenType.Integer ? (int)Values[key] : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values[key]?.Type == JTokenType.Float || Values[key]?.Type == JTokenType.Integer ? (float)Values[key] : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values[key]?.Type == JTokenType.String ? (string)Values[key] : defaultValue;
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft rules apply, not those of Unity's JsonUtility, so public properties are
        /// written too and private [SerializeField] fields are not.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
            {
                IgnoreSerializableAttribute = true,
            },
        };
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            return JsonConvert.DeserializeObject(json, type, settings);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object { }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out Object o)) return o;
            string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            o = file == null ? null : FromFile(file, type);
            loaded[(path, type)] = o;
            return o;
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string dir = Path.Combine(Engine.ResourcesPath, folder);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(Path.Combine(folder, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/')))
                .Where(o => o != null).ToArray();
        }

        static Object FromFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file);
            if (ext == ".json")
            {
                if (!type.IsAssignableFrom(typeof(GameObject))) return null;
                bool was = Engine.buildingAsset;
                Engine.buildingAsset = true;
                try { return View.Build(JObject.Parse(File.ReadAllText(file)), null); }
                finally { Engine.buildingAsset = was; }
            }
            if (ext == ".txt")
                return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset { name = name, text = File.ReadAllText(file) } : null;
            foreach (Type t in new[] { typeof(Sprite), typeof(AudioClip), typeof(Material) })
                if (type.IsAssignableFrom(t) && type != typeof(Object)) return (Object)Activator.CreateInstance(t).With(name);
            return null;
        }
        static Object With(this object o, string name) { ((Object)o).name = name; return (Object)o; }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// Unlike Unity, which returns -1 for an unknown name, this stub adds the name as a new
        /// layer.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, LeftControl, Mouse0, Mouse1,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        /// <summary>Host side: a key goes down (and is held) or up; the edge lasts one frame.</summary>
        public static void Press(KeyCode k) { held.Add(k); down.Add(k); }
        public static void Release(KeyCode k) { held.Remove(k); up.Add(k); }
        public static void EndFrame() { down.Clear(); up.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, while Unity reports the actual screen.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
}
