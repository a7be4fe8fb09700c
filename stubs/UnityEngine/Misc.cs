// Stand-in for the Unity engine's API: Debug, Application, PlayerPrefs, Screen, QualitySettings, SplashScreen and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Log and LogWarning write to standard output and LogError to standard error, with the
        /// level as a text prefix, where Unity sends entries to its console and log file.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>The folder named by env var GARVAREN_DATA (read at each access), else UserData next to the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GARVAREN_DATA");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "UserData") : dir;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>Sets Host.QuitRequested; the host program ends its loop.</summary>
        public static void Quit() { Host.QuitRequested = true; }
    }

    /// <summary>
    /// Kept in persistentDataPath/PlayerPrefs.txt, written on every change: one entry a line, "s" or "i", tab, key, tab, value
    /// (backslash, tab and newline escaped as \\ \t \n).
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static Dictionary<string, char> kinds;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Reset() { loadedFrom = null; }

        public static bool HasKey(string key) { Load(); return values.ContainsKey(key); }

        /// <summary>"" when the key is missing or holds an int.</summary>
        public static string GetString(string key)
        {
            Load();
            string v;
            return values.TryGetValue(key, out v) && kinds[key] == 's' ? v : "";
        }

        public static void SetString(string key, string value) { Set(key, 's', value); }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }

        private static void Set(string key, char kind, string value)
        {
            Load();
            values[key] = value;
            kinds[key] = kind;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> e in values)
                sb.Append(kinds[e.Key]).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(e.Value)).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString());
        }

        private static void Load()
        {
            string path = FilePath;
            if (loadedFrom == path) return;
            loadedFrom = path;
            values = new Dictionary<string, string>();
            kinds = new Dictionary<string, char>();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                if (f.Length != 3 || f[0].Length != 1) continue;
                string key = Unescape(f[1]);
                kinds[key] = f[0][0];
                values[key] = Unescape(f[2]);
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
            }
            return sb.ToString();
        }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    /// <summary>A display offering a fixed list of modes; settings are kept, nothing is shown.</summary>
    public static class Screen
    {
        private static readonly Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 },
        };

        public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
        public static Resolution currentResolution { get; private set; }
        public static FullScreenMode fullScreenMode { get; set; }

        internal static void Reset()
        {
            currentResolution = modes[2];
            fullScreenMode = FullScreenMode.FullScreenWindow;
            QualitySettings.vSyncCount = 1;
        }
        public static bool fullScreen { get { return fullScreenMode != FullScreenMode.Windowed; } }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreenMode = fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name and order are dropped, while Unity's attribute keeps them to place the
        /// component in the editor's Add Component menu.
        /// </summary>
        public AddComponentMenu(string menuName) { }
        public AddComponentMenu(string menuName, int order) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    /// <summary>Instantiate copies private fields marked with it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is discarded, unlike Unity, whose HeaderAttribute keeps it in a header
        /// field for the inspector to draw.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>The stand-in shows no splash screen.</summary>
    public static class SplashScreen
    {
        public static bool isFinished { get { return true; } }
    }
}
