// Stand-in for UnityEngine.Debug, LogType and StackTraceUtility: logging to the console, with the
// log passed on to Application's log callbacks.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here. Unity gives true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static bool developerConsoleVisible { get; set; }

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context is ignored. Unity uses it only to link the entry to that object in the
        /// Editor console, so the logged text is the same.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            string condition = exception.GetType().Name + ": " + exception.Message;
            Output(LogType.Exception, condition, StackTraceUtility.ExtractStringFromException(exception));
        }

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }

        /// <summary>
        /// These draw nothing. Unity draws the lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(LogType type, object message)
        {
            Output(type, message == null ? "Null" : message.ToString(), StackTraceUtility.ExtractStackTrace());
        }

        static void Output(LogType type, string condition, string stackTrace)
        {
            string line = type == LogType.Log ? condition : type + ": " + condition;
            if (type == LogType.Exception) line += Environment.NewLine + stackTrace;
            Console.WriteLine(line);
            Application.CallLogCallbacks(condition, stackTrace, type);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();

        public static string ExtractStringFromException(object exception)
        {
            if (!(exception is Exception e)) return "";
            return e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace;
        }
    }
}
