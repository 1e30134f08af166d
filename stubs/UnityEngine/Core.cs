// Stand-in for the Unity engine's core services: Time, Debug, PlayerPrefs (kept in a file), Application,
// Cursor, Screen, QualitySettings, Resources, Gizmos, yield instructions, AsyncOperation and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        internal static void Reset() { time = deltaTime = unscaledTime = 0; timeScale = 1; frameCount = 0; }
        internal static void BeginFrame(float seconds)
        {
            frameCount++;
            unscaledTime += seconds;
            // deltaTime here is the full frame length times timeScale, with no cap. Unity limits
            // it by Time.maximumDeltaTime, a third of a second by default.
            deltaTime = seconds * timeScale; time += deltaTime;
        }
    }

    public static class Debug
    {
        static void Write(string kind, object m)
        {
            // Messages only go into Host.Log as the kind followed by the text. Nothing is printed
            // to a console or log file as Unity does.
            Host.Log.Add(kind + m);
        }
        public static void Log(object m) => Write("", m);
        public static void LogWarning(object m) => Write("Warning: ", m);
        public static void LogError(object m) => Write("Error: ", m);
        public static void LogException(Exception e) { Host.Fail(e); Write("Exception: ", e); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float duration = 0) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        internal static string path = DefaultPath;
        /// <summary>
        /// Prefs live in a tab-separated text file under the temp folder. Unity instead uses each
        /// platform's own store, such as the registry on Windows.
        /// </summary>
        static string DefaultPath => Path.Combine(Path.GetTempPath(), "unity-standin-playerprefs.txt");

        internal static void Reset(string file)
        {
            path = file ?? DefaultPath;
            values = file == null ? new Dictionary<string, object>() : null;
        }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                        values[key] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }
        public static void SetInt(string key, int v) => Values[key] = v;
        public static void SetFloat(string key, float v) => Values[key] = v;
        public static void SetString(string key, string v) => Values[key] = v;
        public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : def;
        public static float GetFloat(string key, float def = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : def;
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var v) && v is string s ? s : def;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllLines(path, Values.Select(kv =>
            (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
            Uri.EscapeDataString(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        /// <summary>Stand-in: the addresses opened, in order.</summary>
        public static List<string> OpenedURLs { get; } = new List<string>();
        /// <summary>Stand-in: set once Quit was called.</summary>
        public static bool HasQuit { get; internal set; }
        public static void OpenURL(string url) => OpenedURLs.Add(url);
        /// <summary>
        /// Quit here saves PlayerPrefs and sets HasQuit, and the process keeps running, unlike a
        /// Unity player, which closes.
        /// </summary>
        public static void Quit() { PlayerPrefs.Save(); HasQuit = true; }
        internal static void Reset() { targetFrameRate = -1; HasQuit = false; OpenedURLs.Clear(); }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }

    public sealed class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        internal static Texture2D texture;
        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) => texture = tex;
        internal static void Reset() { lockState = CursorLockMode.None; visible = true; }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        static Screen() => Host.onReset += () => { currentResolution = new Resolution { width = 1920, height = 1080 }; fullScreen = true; fullScreenMode = default; };
        /// <summary>
        /// The list holds two fixed resolutions unless a caller sets it. Unity lists the
        /// resolutions the monitor supports.
        /// </summary>
        static Resolution[] all = { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
        public static Resolution[] resolutions { get => all.ToArray(); set => all = value; }
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080 };
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; }
        /// <summary>
        /// The new size applies at once here, whereas Unity applies a resolution change when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { currentResolution = new Resolution { width = w, height = h }; fullScreen = full; }
        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            currentResolution = new Resolution { width = w, height = h };
            fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed;
        }
    }

    public static class QualitySettings
    {
        static QualitySettings() => Host.onReset += () => { vSyncCount = 1; qualityLevel = 0; };
        public static int vSyncCount { get; set; } = 1;
        public static int qualityLevel { get; private set; }
        public static void SetQualityLevel(int level) => qualityLevel = level;
    }

    public static class Resources
    {
        /// <summary>
        /// Returns an operation that is already done and unloads nothing.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 c, float r) { }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish() { isDone = true; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class NonReorderable : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class GradientUsageAttribute : Attribute { public GradientUsageAttribute(bool hdr) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
}
