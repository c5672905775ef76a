// Stand-in for the Unity engine's runtime services: Time, Input, Application, PlayerPrefs,
// Screen, Debug, Random and Profiler. Paths, keys and screen values are set by the host.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// Keeps Unity's runtime services in process memory. Time changes only when the player loop
    /// calls Advance, which scales the step by timeScale and counts the frame. Input's key-down set
    /// lasts until the loop clears it at the end of the frame. Debug writes Log messages to
    /// standard output and every other type, prefixed with the type, to standard error, then raises
    /// logMessageReceived; nothing is written while the logger is disabled.
    /// </summary>
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        None,
        P,
        LeftControl,
        LeftAlt,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        /// <summary>Stand-in only: the host presses or releases a key.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_Held.Add(key)) s_Down.Add(key);
            if (!pressed) s_Held.Remove(key);
        }
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        internal static void EndFrame() { s_Down.Clear(); }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        LinuxEditor,
    }

    public static class Application
    {
        public delegate void LowMemoryCallback();
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event Action quitting;
        public static event LowMemoryCallback lowMemory;
        /// <summary>Every message that Debug writes.</summary>
        public static event LogCallback logMessageReceived;

        public static string dataPath { get; set; } = System.IO.Path.Combine(Environment.CurrentDirectory, "Assets");
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "persistent");
        public static string streamingAssetsPath { get; set; } = System.IO.Path.Combine(Environment.CurrentDirectory, "Assets", "StreamingAssets");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always true in this stub, unlike Unity, where it is false in the Editor outside Play
        /// mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        internal static void RaiseQuitting() { quitting?.Invoke(); }
        /// <summary>Stand-in only: the host reports that the system is low on memory.</summary>
        public static void RaiseLowMemory() { lowMemory?.Invoke(); }
        internal static void Log(string message, string stack, LogType type) { logMessageReceived?.Invoke(message, stack, type); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and are lost when the process ends, unlike Unity,
        /// which stores PlayerPrefs so they persist between runs.
        /// </summary>
        static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) { return s_Ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { s_Ints[key] = value; }
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Rect safeArea { get; set; } = new Rect(0, 0, 1920, 1080);
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public class Debug
    {
        static readonly Logger s_Logger = new Logger();
        public static ILogger unityLogger { get { return s_Logger; } }

        static void Write(LogType type, object message)
        {
            if (!s_Logger.logEnabled) return;
            string text = message == null ? "Null" : message.ToString();
            var writer = type == LogType.Log ? Console.Out : Console.Error;
            writer.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            Application.Log(text, string.Empty, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which clears the development console.
        /// </summary>
        public static void ClearDeveloperConsole() { }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random(0);
        /// <summary>Seeds the engine's random generator.</summary>
        public static void InitState(int seed) { s_Random = new System.Random(seed); }
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>Stand-in: samples are counted by depth only; there is no profiler to show them.</summary>
    public static class Profiler
    {
        public static int depth { get; private set; }
        public static void BeginSample(string name) { depth++; }
        public static void EndSample() { if (depth > 0) depth--; }
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All)] public class PreserveAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement { internal static class SceneManagementNamespace { } }
namespace UnityEngine.Rendering { internal static class RenderingNamespace { } }
