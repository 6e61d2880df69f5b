// Stand-in for UnityEngine.Debug (Unity engine logging): prints to the console; warnings and errors are
// marked; logged exceptions are also kept in Engine.Exceptions.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + Text(message)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Console.WriteLine("[error] " + Text(message)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception);
            Console.WriteLine("[exception] " + exception);
        }

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
