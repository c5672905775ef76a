// Small working replacement for the maker's logging library (LRLib), written from its callers:
// static log calls by level, with format forms, written through UnityEngine.Debug.
using System;

namespace LRLib
{
    public class LRDebugger
    {
        public delegate void OnDebugMessage(string message);

        /// <summary>Called with the message of a fatal error.</summary>
        public static OnDebugMessage onFatalDelegate;
        /// <summary>Called with the message of an assertion that failed.</summary>
        public static OnDebugMessage onAssertFailDelegate;

        protected LRDebugger() { }

        static string Format(string format, object[] args)
        {
            return string.Format(format, args);
        }

        public static void LogDebug(string message) { UnityEngine.Debug.Log("[Debug] " + message); }
        public static void LogDebugF(string format, params object[] args) { LogDebug(Format(format, args)); }
        public static void LogInfo(string message) { UnityEngine.Debug.Log(message); }
        public static void LogInfoF(string format, params object[] args) { LogInfo(Format(format, args)); }
        public static void LogWarning(string message) { UnityEngine.Debug.LogWarning(message); }
        public static void LogWarningF(string format, params object[] args) { LogWarning(Format(format, args)); }
        public static void LogError(string message) { UnityEngine.Debug.LogError(message); }
        public static void LogErrorF(string format, params object[] args) { LogError(Format(format, args)); }
        public static void LogException(Exception e) { UnityEngine.Debug.LogException(e); }

        public static void Assert(bool condition, string message)
        {
            if (condition) return;
            UnityEngine.Debug.LogError("Assert failed: " + message);
            onAssertFailDelegate?.Invoke(message);
        }
    }
}
