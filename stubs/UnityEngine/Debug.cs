// Stand-in for Unity's UnityEngine.Debug: log lines go to the console (Log to stdout, warnings and
// errors to stderr) and to the Debug.onLog event; drawing calls do nothing.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Raised for every message (type, text).</summary>
        public static event Action<LogType, string> onLog;

        /// <summary>Whether messages are also written to the console.</summary>
        public static bool echoToConsole = true;

        static void Write(LogType type, object message, Object context = null)
        {
            string text = message is null ? "Null" : message.ToString();
            if (echoToConsole)
            {
                if (type == LogType.Log) Console.Out.WriteLine(text);
                else Console.Error.WriteLine($"{type}: {text}");
            }
            onLog?.Invoke(type, text);
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        /// <summary>Pauses the editor in Unity; nothing to pause here.</summary>
        public static void Break() { }
    }
}
