// Stand-in for Unity's Time, Input, Screen, Application, SystemInfo, Debug and GUILayout, with their enums.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_fixedTime, s_realtime;
        internal static float s_deltaTime, s_unscaledDeltaTime, s_fixedDeltaTime = 0.02f, s_timeScale = 1f;

        internal static void ResetState()
        {
            s_time = s_fixedTime = s_realtime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            s_timeScale = 1f;
        }

        internal static void Advance(float realSeconds)
        {
            s_unscaledDeltaTime = realSeconds;
            s_realtime += realSeconds;
            s_deltaTime = realSeconds * s_timeScale;
            s_time += s_deltaTime;
        }

        /// <summary>Scaled seconds of this frame (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime => Engine.InFixedStep ? s_fixedDeltaTime : s_deltaTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        /// <summary>Scaled seconds since the start (the fixed step's time inside FixedUpdate).</summary>
        public static float time => (float)(Engine.InFixedStep ? s_fixedTime : s_time);
        public static float fixedDeltaTime => s_fixedDeltaTime;
        /// <summary>Real (unscaled) seconds since the start, as the host's frames count them.</summary>
        public static float realtimeSinceStartup => (float)s_realtime;
        public static float timeScale { get => s_timeScale; set => s_timeScale = value < 0f ? 0f : value; }
    }

    public enum KeyCode { Escape = 27, R = 114, S = 115, T = 116 }

    public struct Touch
    {
        public Vector2 position { get; }
    }

    public static class Input
    {
        internal static Vector3 s_mousePosition;
        internal static bool s_requested, s_held, s_down, s_up;

        internal static void ResetState()
        {
            s_mousePosition = Vector3.zero;
            s_requested = s_held = s_down = s_up = false;
        }

        internal static void NextFrame()
        {
            s_down = s_requested && !s_held;
            s_up = !s_requested && s_held;
            s_held = s_requested;
        }

        public static Vector3 mousePosition => s_mousePosition;
        /// <summary>Only the left button (0) is ever down: the host and tests set no other.</summary>
        public static bool GetMouseButton(int button) => button == 0 && s_held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        /// <summary>
        /// Always false in this stub for every key, unlike Unity, which reports the frame a key was
        /// pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
        /// <summary>
        /// Always 0 here for any name, unlike Unity, which throws an ArgumentException for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, Landscape = 3 }

    public static class Screen
    {
        internal static int s_width = 1280, s_height = 720;

        internal static void ResetState()
        {
            s_width = 1280;
            s_height = 720;
            sleepTimeout = SleepTimeout.SystemSetting;
        }

        public static int width => s_width;
        public static int height => s_height;
        public static Resolution currentResolution => new Resolution { width = s_width, height = s_height };
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// Only the size is stored and fullscreen is ignored, while Unity also switches the
        /// fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_width = width;
            s_height = height;
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, WebGLPlayer = 17 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English, French, German, Indonesian, Japanese, Korean, Spanish, Thai, ChineseSimplified, ChineseTraditional }

    public static class Application
    {
        internal static NetworkReachability s_reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        static string s_persistentDataPath;

        internal static void ResetState(string persistentDataPath)
        {
            s_reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            s_persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(Application.persistentDataPath);
        }

        /// <summary>The folder Engine.Reset was given, else a folder under the user's home.</summary>
        public static string persistentDataPath => s_persistentDataPath ??= DefaultDataPath();

        static string DefaultDataPath()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "persistent");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Fixed values in this stub: always an Android player, never the editor, and English as
        /// the system language, whatever machine runs it.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static NetworkReachability internetReachability => s_reachability;
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        /// <summary>Recorded in Engine.openedURLs.</summary>
        public static void OpenURL(string url) => Engine.openedURLs.Add(url);
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static int systemMemorySize => 4096;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class GUILayout
    {
        /// <summary>
        /// An empty body here; in Unity it adds that many pixels of space to the current layout
        /// group.
        /// </summary>
        public static void Space(float pixels) { }
    }
}
