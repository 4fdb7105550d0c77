// Stand-in for the Unity engine (UnityEngine.Application, RuntimePlatform, SystemLanguage, Screen,
// SleepTimeout, QualitySettings, Handheld, FullScreenMovieControlMode): the player's settings and
// paths, taken from the host's settings and this machine.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityStandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return Host.AssetsPath + "/StreamingAssets"; } }
        public static string dataPath { get { return Host.AssetsPath; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        // The language of the user's culture, by its English name; Chinese by script or region.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.Name.StartsWith("zh-"))
                    return c.Name.StartsWith("zh-Hant") || c.Name == "zh-TW" || c.Name == "zh-HK" || c.Name == "zh-MO"
                        ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                SystemLanguage language;
                return Enum.TryParse((c.IsNeutralCulture ? c : c.Parent).EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
        public static void Quit() { Host.QuitRequested = true; }
        public static string loadedLevelName { get { return Host.SceneName; } }
        // The scene is replaced at the end of the frame, as in Unity.
        public static void LoadLevel(string name) { Host.nextScene = name; }
    }

    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;

        // Nothing is drawn, so no quality level applies.
        public static void SetQualityLevel(int index) { }
    }

    public enum FullScreenMovieControlMode
    {
        Full,
        Minimal,
        CancelOnInput,
        Hidden
    }

    public static class Handheld
    {
        // There is no movie player: the movie counts as played at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return true; }
    }
}
