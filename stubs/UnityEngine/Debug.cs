// Stand-in for Unity's Debug: the log calls print to the console (errors and warnings to standard error).
using System;

namespace UnityEngine
{
    public static class Debug
    {

        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void Break() => LogWarning("Debug.Break");
    }
}
