// Stand-in for Unity's Debug: log lines go to Engine.Trace (console and TraceLog).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.Trace("log: " + Str(message));
        /// <summary>
        /// The context object is dropped here, while Unity uses it to link the entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Engine.Trace("warning: " + Str(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Engine.Trace("error: " + Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Engine.Trace("exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        static string Str(object m) => m == null ? "Null" : m.ToString();
    }
}
