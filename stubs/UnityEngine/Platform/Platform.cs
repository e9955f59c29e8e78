// Stand-in for Unity's platform parts (engine): the display, cursor, application, quality levels and
// Resources; they hold real state that the host prints.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum CursorLockMode { None, Locked, Confined }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    /// <summary>The display: the modes a plain monitor offers, starting in 1920x1080 exclusive fullscreen.</summary>
    public static class Screen
    {
        public static Resolution[] resolutions { get; } =
            new[] { (1280, 720), (1920, 1080), (2560, 1440) }
                .SelectMany(r => new[] { 60, 144 }.Select(hz => new Resolution { width = r.Item1, height = r.Item2, refreshRate = hz })).ToArray();
        public static Resolution currentResolution { get; private set; } = resolutions[2];
        public static FullScreenMode fullScreenMode { get; private set; } = FullScreenMode.ExclusiveFullScreen;
        public static bool fullScreen => fullScreenMode != FullScreenMode.Windowed;

        public static void SetResolution(int width, int height, FullScreenMode mode)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = currentResolution.refreshRate };
            fullScreenMode = mode;
        }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>Stand-in only: the URLs the game asked the system to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>The version of the running build (the host program's assembly version).</summary>
        public static string version =>
            Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0] ?? "";

        public static void OpenURL(string url) => OpenedUrls.Add(url);
    }

    public static class QualitySettings
    {
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int _level = 3;
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => _level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public static class Resources
    {
        static readonly List<(string path, Object asset)> Assets = new List<(string, Object)>();

        /// <summary>Stand-in only: the host registers the project's Resources assets under their paths.</summary>
        public static void Register(string path, Object asset) => Assets.Add((path, asset));

        public static T[] LoadAll<T>(string path) where T : Object =>
            string.IsNullOrEmpty(path) ? new T[0]
                : Assets.Where(a => a.path.StartsWith(path.TrimEnd('/') + "/")).Select(a => a.asset).OfType<T>().ToArray();
    }
}
