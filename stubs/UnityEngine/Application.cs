// Stand-in for the Unity engine (UnityEngine.dll): Application, RuntimePlatform, Screen and SleepTimeout. Not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        internal static string persistentPath;

        // The host sets it (tests: a fresh temporary folder); otherwise a folder under the system temp folder.
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");
                    Directory.CreateDirectory(persistentPath);
                }
                return persistentPath;
            }
        }

        // The folder that holds Resources/ (scripts build dataPath + "/Resources/...").
        public static string dataPath
        {
            get { return string.IsNullOrEmpty(Engine.ResourcesPath) ? "" : Path.GetDirectoryName(Path.GetFullPath(Engine.ResourcesPath).TrimEnd('/', '\\')); }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;

        // No browser here: the request is logged.
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        internal static void Reset() { persistentPath = null; targetFrameRate = -1; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void Set(int w, int h) { width = w; height = h; }
        internal static void Reset() { Set(1920, 1080); sleepTimeout = SleepTimeout.SystemSetting; }
    }
}
