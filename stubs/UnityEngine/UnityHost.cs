// Stand-in host API: what the Unity player does for the scripts (not a Unity type). The host
// (example program, tests) registers scene builders, runs frames and feeds input through this class.
//
// Builder contract (RegisterScene / Build):
//  - A scene builder is an Action that creates the scene's GameObjects and components with plain code
//    (new GameObject, AddComponent, SetParent, field assignments, Instantiate of prefabs...).
//  - While a builder runs, no lifecycle message is sent: Awake/OnEnable of everything it created (and of
//    any other activity change it made) run after it returns, ordered by [DefaultExecutionOrder] and then
//    by creation order. So the builder may wire fields freely before any Awake sees them.
//  - Objects built belong to the scene being loaded; its Start runs before its first Update on the next
//    frame. SceneManager.sceneLoaded is raised after the Awake/OnEnable pass.
//  - UnityHost.Build(action) gives the same "activate together at the end" behaviour for any code
//    (tests building a hierarchy outside a scene load); Build calls nest.
//
// Prefabs: CreatePrefab(name) returns a root GameObject held outside any scene: no lifecycle runs on it
// or on anything under it, Find*/FindObjectsByType do not see it, scene loads keep it, Instantiate copies
// it into the scene. Build its content either by parenting new objects under it before adding components,
// or by creating objects while prefabMode is true (each new root is then a prefab).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// <summary>Raised once per frame after Update calls, coroutines and Invoke, before LateUpdate.</summary>
        public static event Action onUpdate;

        /// <summary>Raised by Reset(); stand-ins clear their static state here.</summary>
        public static event Action onReset;

        /// <summary>Game seconds (unscaled) one Frame() advances: 0.02, i.e. one FixedUpdate per frame at timeScale 1.</summary>
        public const float frameDeltaTime = 0.02f;

        /// <summary>When true, an exception thrown by game code in a lifecycle call, coroutine or Invoke is
        /// rethrown to the host after being logged (Unity only logs it and goes on, which is the default).</summary>
        public static bool rethrowExceptions { get; set; }

        /// <summary>While true, each new GameObject is created as a prefab (outside any scene, see above).</summary>
        public static bool prefabMode { get; set; }

        public static void RegisterScene(int buildIndex, string name, Action build) => SceneManager.Register(buildIndex, name, build);

        /// <summary>Loads a scene now (SceneManager.LoadScene; deferred to the end of the frame inside one).</summary>
        public static void LoadScene(int buildIndex) => SceneManager.LoadScene(buildIndex);

        /// <summary>Runs build with lifecycle messages held back; Awake/OnEnable of what it created run after it.</summary>
        public static void Build(Action build)
        {
            EngineLoop.BeginBuild();
            try { build?.Invoke(); }
            finally { EngineLoop.EndBuild(); }
        }

        /// <summary>A new prefab root (optionally with components): outside any scene, no lifecycle.</summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            bool was = prefabMode;
            prefabMode = true;
            try { return new GameObject(name, components); }
            finally { prefabMode = was; }
        }

        public static bool IsPrefab(GameObject go) => go != null && go._transform.root._gameObject._isPrefab;

        /// <summary>Creates a ScriptableObject whose fields are first filled from JSON (JsonUtility rules),
        /// then Awake/OnEnable run, as when Unity loads an asset.</summary>
        public static ScriptableObject CreateAsset(Type type, string json)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            if (!string.IsNullOrEmpty(json)) JsonUtility.FromJsonOverwrite(json, so);
            ScriptableObject.RunCreated(so);
            return so;
        }

        /// <summary>One frame: deltaTime = 0.02 * timeScale.</summary>
        public static void Frame() => EngineLoop.Frame(frameDeltaTime);

        /// <summary>Runs frames for that much unscaled game time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameDeltaTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until condition holds (checked before each frame) or maxSeconds pass; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Round(maxSeconds / frameDeltaTime);
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        // ---- input ----
        /// <summary>Key down (and held) during the next frame, released (GetKeyUp) the frame after.</summary>
        public static void PressKey(KeyCode key) => Input.QueueTap(key);

        /// <summary>Key down from the next frame on, until ReleaseKey.</summary>
        public static void HoldKey(KeyCode key) => Input.QueueHold(key);

        public static void ReleaseKey(KeyCode key) => Input.QueueRelease(key);

        /// <summary>Mouse button (0 left, 1 right, 2 middle) down next frame, up the frame after.</summary>
        public static void PressMouse(int button) => Input.QueueTap(KeyCode.Mouse0 + button);

        /// <summary>Scroll wheel notches for the next frame (positive = up).</summary>
        public static void Scroll(float notches) => Input.QueueScroll(notches);

        public static Vector3 mousePosition
        {
            get => Input.s_mousePosition;
            set => Input.s_mousePosition = value;
        }

        /// <summary>The language Application.systemLanguage reports.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        // ---- folders ----
        /// <summary>The project's Assets folder: env UNITY_ASSETS_PATH, else the first folder named "Assets"
        /// walking up from the current directory, then from the program's folder.</summary>
        public static string assetsPath
        {
            get
            {
                if (s_assetsPath != null) return s_assetsPath;
                var env = Environment.GetEnvironmentVariable("UNITY_ASSETS_PATH");
                if (!string.IsNullOrEmpty(env)) return s_assetsPath = Path.GetFullPath(env);
                return s_assetsPath = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory)
                    ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
            }
        }

        static string s_assetsPath;

        static string FindUp(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                var candidate = Path.Combine(d.FullName, "Assets");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        internal static void RaiseUpdate()
        {
            var handlers = onUpdate;
            if (handlers == null) return;
            foreach (Action h in handlers.GetInvocationList())
            {
                try { h(); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }

        /// <summary>Back to a fresh player: destroys every object (DontDestroyOnLoad ones and prefabs too),
        /// resets Time, Input, Screen/Application state, the current scene (builders stay registered),
        /// the PlayerPrefs cache and Resources cache, rereads the folder settings, re-arms
        /// [RuntimeInitializeOnLoadMethod], then raises onReset.</summary>
        public static void Reset()
        {
            EngineLoop.ResetAll();
            SceneManager.ResetAll();
            SceneManager.ClearEvents();
            Time.ResetAll();
            Input.ResetAll();
            prefabMode = false;
            s_assetsPath = null;
            Application.ResetAll();
            Screen.ResetAll();
            PlayerPrefs.ResetCache();
            Resources.ResetCache();
            RuntimeInit.Rearm();
            onReset?.Invoke();
        }
    }
}
