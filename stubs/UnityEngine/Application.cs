// Stand-in for UnityEngine.Application and its enums (RuntimePlatform,
// NetworkReachability, ThreadPriority): paths under EngineLoop.DataFolder, the platform chosen by
// the UNITY_PLATFORM environment variable, log callbacks, and Quit as a flag the host reads.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_LogCallback;
        static LogCallback s_LogCallbackThreaded;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }
        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LogCallbackThreaded = handler; }

        internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
        {
            s_LogCallback?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
            s_LogCallbackThreaded?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        public static string dataPath => Path.Combine(EngineLoop.DataFolder, "Data");
        // The engine makes sure the writable folders exist.
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(EngineLoop.DataFolder, "Persistent")).FullName;
        public static string streamingAssetsPath => Path.Combine(EngineLoop.DataFolder, "Data", "StreamingAssets");
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(EngineLoop.DataFolder, "Cache")).FullName;

        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform p;
                string env = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                // When UNITY_PLATFORM is unset, empty, or not a RuntimePlatform name or number,
                // the stub reports Android. Unity instead reports the platform it is really
                // running on.
                return !string.IsNullOrEmpty(env) && Enum.TryParse(env, out p) ? p : RuntimePlatform.Android;
            }
        }

        /// <summary>
        /// These are fixed here. In Unity, isEditor is true inside the editor and isPlaying is
        /// false in edit mode.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

        // The package name the build was made with, from the UNITY_BUNDLE_IDENTIFIER environment variable.
        public static string bundleIdentifier => Environment.GetEnvironmentVariable("UNITY_BUNDLE_IDENTIFIER") ?? "";

        // The loopback network is there; nothing here tells whether the internet is.
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;

        public static void Quit() { EngineLoop.quitRequested = true; }

        /// <summary>
        /// This only writes the URL to the log. Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }
}
