// Stand-in for Unity's static engine services (Unity engine, not available here): Time, Debug, Application,
// PlayerPrefs, Screen, Cursor, QualitySettings, Resources, SceneManager, XRSettings and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Host.FrameTime; } }
        /// <summary>
        /// Both deltas return Host.FrameTime and the setter does nothing, unlike Unity, where
        /// fixedDeltaTime is a separate physics step that can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return Host.FrameTime; } set { } }
        public static float time { get { return (float)Host.time; } }
        public static int frameCount { get { return Host.frameCount; } }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            var line = kind + Convert.ToString(message, CultureInfo.InvariantCulture);
            Host.Log.Add(line);
            if (Host.Echo) Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    public static class Application
    {
        internal static string dataPathValue = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
        public static string dataPath { get { return dataPathValue; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Quit only sets Host.QuitRequested and logs, where Unity closes the player; Program's
        /// input loop checks that flag before it reads each line.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
        /// <summary>
        /// The URL is only recorded in Host.OpenedUrls and logged, where Unity hands it to the
        /// system browser.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url + " (no browser here)"); }
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(int index) { Host.RequestLoad(index); }
    }

    // Kept in a file under Application.dataPath, so a second start reads what the first saved.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Application.dataPath, "PlayerPrefs.txt"); } }

        internal static void Reload() { values = null; }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.dataPath);
            System.IO.File.WriteAllLines(File, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue; }
        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the player quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size starts at 1920 by 1080 and changes only through SetResolution or Load, unlike
        /// Unity, which reports the real window size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        // The chosen resolution lasts in the PlayerPrefs file, as the engine keeps its screen settings between starts.
        public static void SetResolution(int w, int h, bool full)
        {
            width = w; height = h; fullScreen = full;
            PlayerPrefs.SetInt("Screenmanager Resolution Width", w);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", h);
            PlayerPrefs.SetInt("Screenmanager Fullscreen mode", full ? 1 : 0);
        }
        internal static void Load()
        {
            width = PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920);
            height = PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080);
            fullScreen = PlayerPrefs.GetInt("Screenmanager Fullscreen mode", 1) == 1;
        }
        static Screen() { Host.ResetHooks += () => { width = 1920; height = 1080; fullScreen = true; }; }
    }

    public static class Cursor
    {
        static Cursor() { Host.ResetHooks += () => visible = true; }
        public static bool visible { get; set; } = true;
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public static class QualitySettings
    {
        static int level = 3;
        static QualitySettings() { Host.ResetHooks += () => { level = 3; shadows = ShadowQuality.All; antiAliasing = 2; vSyncCount = 1; pixelLightCount = 4; }; }
        public static int GetQualityLevel() { return level; }
        /// <summary>
        /// Only the index is stored, and shadows, antiAliasing and the other settings keep their
        /// values, unlike Unity, where a new level applies that level's settings.
        /// </summary>
        public static void SetQualityLevel(int index) { level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static int antiAliasing { get; set; } = 2;
        public static int vSyncCount { get; set; } = 1;
        public static int pixelLightCount { get; set; } = 4;
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.LoadResource(path); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = Host.LoadResource(path);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class MultilineAttribute : PropertyAttribute { public readonly int lines; public MultilineAttribute() { lines = 3; } public MultilineAttribute(int lines) { this.lines = lines; } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Host.RequestLoad(sceneName); }
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        static XRSettings() { Host.ResetHooks += () => enabled = false; }
        public static bool enabled { get; set; }
    }
}
