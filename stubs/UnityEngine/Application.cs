// Stand-in for Unity's UnityEngine.Application: folders from the host's settings, OpenURL and Quit
// recorded for the host to read, fixed player facts (not the editor, Windows player).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Hindi = 42, Unknown = 43,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>The URLs OpenURL was given, in order, and the last one (for the host to read).</summary>
        public static readonly List<string> openedURLs = new List<string>();
        public static string lastOpenedURL;

        /// <summary>Set by Quit(); the host ends its loop when it sees it.</summary>
        public static bool quitRequested { get; private set; }

        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        static string s_persistent;

        /// <summary>env UNITY_PERSISTENT_DATA_PATH, else ./userdata under the current directory; created on first use.
        /// Reread after UnityHost.Reset().</summary>
        public static string persistentDataPath
        {
            // Unity derives this folder from the platform and the company and product names, not
            // from an environment variable or the working directory.
            get
            {
                if (s_persistent != null) return s_persistent;
                var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                var path = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "userdata") : env);
                Directory.CreateDirectory(path);
                return s_persistent = path.Replace('\\', '/');
            }
        }

        public static bool isEditor => false;
        public static bool isFocused { get; internal set; } = true;
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; internal set; } = "1.0.0";
        public static SystemLanguage systemLanguage => UnityHost.systemLanguage;

        /// <summary>
        /// This stub only records the URL, while Unity hands it to the system's default handler,
        /// such as a browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            lastOpenedURL = url;
        }

        public static void Quit() => Quit(0);

        /// <summary>
        /// exitCode is ignored here, while Unity's player passes it on as the process exit code.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (quitRequested) return;
            if (wantsToQuit != null)
                foreach (Func<bool> f in wantsToQuit.GetInvocationList())
                    if (!f()) return;
            quitRequested = true;
            EngineLoop.CallApplicationQuit();
            quitting?.Invoke();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        internal static void ResetAll()
        {
            s_persistent = null;
            openedURLs.Clear();
            lastOpenedURL = null;
            quitRequested = false;
            isFocused = true;
            targetFrameRate = -1;
            quitting = null;
            wantsToQuit = null;
            focusChanged = null;
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
        }
    }
}
