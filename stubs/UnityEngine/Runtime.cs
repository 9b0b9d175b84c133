// Stand-in for the Unity engine (UnityEngine): Time, Input + KeyCode, Screen, Application, Debug, PlayerPrefs
// (saved to one file), ScriptableObject and the script attributes. Values the player would supply are set through Host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float dt, fixedAcc;
        internal static bool inFixed;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        internal static void Begin(float d)
        {
            unscaledDeltaTime = d; dt = d * timeScale;
            time += dt; unscaledTime += d; frameCount++; fixedAcc += dt;
        }
        internal static bool FixedStep()
        {
            if (fixedAcc < fixedDeltaTime - 1e-6f) return false;
            fixedAcc -= fixedDeltaTime; fixedTime += fixedDeltaTime; inFixed = true;
            return true;
        }
        internal static void Clear()
        {
            dt = fixedAcc = 0; unscaledDeltaTime = time = unscaledTime = fixedTime = 0;
            timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; inFixed = false;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        internal static Vector3 accel;
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        /// <summary>
        /// GetKey reads the same set as GetKeyDown, so it is true only on a key's first frame,
        /// while in Unity GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static Vector3 acceleration => accel;
        /// <summary>
        /// Keys that were down last frame count as released this frame, and keys queued in next
        /// become down, so every press lasts one frame; Unity reports a release on the frame the
        /// player lets go.
        /// </summary>
        internal static void Frame() { up = down; down = next; next = new HashSet<KeyCode>(); }
        internal static void Clear() { down.Clear(); up.Clear(); next.Clear(); accel = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size stays 1920x1080 unless the host sets it, where Unity reports the real window or
        /// screen size.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        public static string dataPath { get; internal set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string identifier { get; internal set; } = "com.example.game";
        /// <summary>
        /// The language stays English unless the host sets it, where Unity reports the device's
        /// language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        // A folder that exists, as Unity's always does; Host.Reset moves it into the build output, away from the player's.
        internal static string persistentFolder;
        public static string persistentDataPath => Directory.CreateDirectory(persistentFolder ?? Path.Combine(Path.GetTempPath(), "unity-persistent", identifier)).FullName;
        public static bool isPlaying => true;
        /// <summary>
        /// OpenURL and Quit only log a line, where Unity opens the URL in a browser and Quit closes
        /// the player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() => Debug.Log("Application.Quit");

        // No renderer: the screenshot is a blank (black) PNG of the screen's size.
        public static void CaptureScreenshot(string filename)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            int w = Screen.width, h = Screen.height;
            var raw = new byte[(w * 3 + 1) * h];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BE(w).Concat(BE(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            File.WriteAllBytes(path, png.ToArray());
        }
        static byte[] BE(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        static void Chunk(Stream s, string type, byte[] data)
        {
            var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (var b in td)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BE(data.Length)); s.Write(td); s.Write(BE((int)~crc));
        }
    }

    public static class Debug
    {
        static void Write(string line) { Console.WriteLine(line); Host.Logs.Add(line); }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Write("Exception: " + e);
        public static void LogException(Exception e, Object context) => LogException(e);
    }

    // Save writes every value to PlayerPrefs.json under Application.persistentDataPath; a new run reads it back on first use.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> loaded;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> data => loaded ??= Load();
        static Dictionary<string, object> Load()
        {
            var d = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var p in System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
                {
                    var v = p.Value.Substring(1);
                    d[p.Key] = p.Value[0] == 'i' ? int.Parse(v, CultureInfo.InvariantCulture) : p.Value[0] == 'f' ? float.Parse(v, CultureInfo.InvariantCulture) : v;
                }
            return d;
        }
        static T Get<T>(string key, T def) => data.TryGetValue(key, out var v) && v is T t ? t : def;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => data[key] = value;
        public static void SetFloat(string key, float value) => data[key] = value;
        public static void SetString(string key, string value) => data[key] = value;
        public static bool HasKey(string key) => data.ContainsKey(key);
        public static void DeleteKey(string key) => data.Remove(key);
        public static void DeleteAll() => loaded = new Dictionary<string, object>();
        /// <summary>
        /// Only Save writes the file, so values set without it are lost when the run ends, whereas
        /// Unity also writes preferences when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(data.ToDictionary(p => p.Key, p => p.Value switch
        {
            int i => "i" + i.ToString(CultureInfo.InvariantCulture),
            float f => "f" + f.ToString(CultureInfo.InvariantCulture),
            _ => "s" + p.Value
        })));
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(x => (x.Name == className || x.FullName == className) && typeof(ScriptableObject).IsAssignableFrom(x));
            if (t == null) { Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name."); return null; }
            return CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Host.Call(o, "Awake");
            Host.Call(o, "OnEnable");
            return o;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t0) { m_Type0 = t0; }
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
        public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
    }
}
