// Stand-in for the Unity engine (UnityEngine): Debug, whose logs are printed to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");

        public static void Log(object message) => Write(message);
        public static void Log(object message, Object context) => Write(message);
        /// <summary>
        /// Warnings and errors print like Log, with no mark, and context is ignored, unlike Unity.
        /// </summary>
        public static void LogWarning(object message) => Write(message);
        public static void LogWarning(object message, Object context) => Write(message);
        public static void LogError(object message) => Write(message);
        public static void LogError(object message, Object context) => Write(message);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
    }
}
