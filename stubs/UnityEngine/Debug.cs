// Stand-in for UnityEngine.Debug (the Unity engine is not here): logs go to standard output.
using System;

namespace UnityEngine
{

    /// <summary>
    /// Each log call writes one flushed line with a kind prefix and ignores its context object,
    /// while the draw and Break calls do nothing.
    /// </summary>
    public static class Debug
    {

        static void Write(string kind, object message)
        {
            Console.Out.WriteLine(kind + (message is Object o && ReferenceEquals(o, null) ? "Null" : message?.ToString() ?? "Null"));
            Console.Out.Flush();
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
    }
}
