// Stand-in for Unity's Application: a desktop player (not the editor), paths, reachability, OpenURL.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static string s_persistentDataPath;
        public static readonly List<string> OpenedUrls = new List<string>();

        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static NetworkReachability internetReachability { get; private set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity's fixed per-product folder, each process gets its own temp folder,
                // so a later run does not see earlier saves.
                if (s_persistentDataPath == null)
                    s_persistentDataPath = Path.Combine(Path.GetTempPath(), "game-" + Environment.ProcessId);
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
        }
        public static string loadedLevelName => SceneManager.GetActiveScene().name;

        public static void SetInternetReachability(NetworkReachability value) => internetReachability = value;

        public static void OpenURL(string url)
        {
            // Unlike Unity, no browser opens; the URL is only recorded and traced.
            OpenedUrls.Add(url);
            Engine.Trace("url: " + url);
        }


        internal static void Clear(string persistentDataPath)
        {
            s_persistentDataPath = persistentDataPath;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
            OpenedUrls.Clear();
        }
    }
}
