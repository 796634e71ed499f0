// Stand-in for UnityEngine.Application: a player on an Android phone with Wi-Fi, playing. Level loads
// go through SceneManager; persistentDataPath comes from UNITY_PERSISTENT_DATA_PATH when it is set.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string productName => "Game";
        public static NetworkReachability internetReachability { get; private set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Host side (not Unity API): the device's network, as the host or a test sets it; what waits
        /// for the network (s_WhenOnline) runs once it is back.</summary>
        public static void SetInternetReachability(NetworkReachability reachability)
        {
            internetReachability = reachability;
            if (reachability == NetworkReachability.NotReachable) return;
            var waiting = s_WhenOnline;
            s_WhenOnline = null;
            waiting?.Invoke();
        }

        internal static Action s_WhenOnline;

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") is string p && p != ""
                ? p
                : Path.Combine(Path.GetTempPath(), "unity-persistent-data", productName);

        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;

        /// <summary>There is no build list of scenes here, so a build index loads the scene named by that number.</summary>
        public static void LoadLevel(int index) => SceneManager.LoadScene(index.ToString());

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        /// <summary>Saves PlayerPrefs; the stand-in does not stop the game.</summary>
        public static void Quit() => PlayerPrefs.Save();

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }
}
