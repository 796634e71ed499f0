// Stand-in for UnityEngine.Debug: every log line goes to the console (warnings and errors prefixed) and is
// raised as Application.logMessageReceived; the drawing helpers draw nothing.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// This stub fixes it to true, while in Unity it is true only in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);

        public static void LogException(Exception exception, Object context)
        {
            Console.Out.WriteLine("Exception: " + exception);
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(type == LogType.Error ? "Error: " + text : type == LogType.Warning ? "Warning: " + text : text);
            Application.RaiseLog(text, type == LogType.Error ? Environment.StackTrace : "", type);
        }
    }
}
