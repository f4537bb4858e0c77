// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by code the host registers
// (UnityHost.RegisterScene). Loading destroys the current scene's objects (not DontDestroyOnLoad ones,
// nor prefabs), runs the builder, then Awake/OnEnable of what it built, then sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal int m_BuildIndex;
        internal string m_Name;

        internal Scene(int handle, int buildIndex, string name)
        {
            m_Handle = handle;
            m_BuildIndex = buildIndex;
            m_Name = name;
        }
        public int buildIndex => m_BuildIndex;

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public override string ToString() => m_Name;
    }

    public static class SceneManager
    {
        sealed class Registration
        {
            public string name;
            public Action build;
        }

        sealed class PendingAsync
        {
            public AsyncOperation op;
            public int buildIndex;
            public LoadSceneMode mode;
            public int requestFrame;
        }

        static readonly SortedDictionary<int, Registration> s_builders = new SortedDictionary<int, Registration>();
        static readonly List<PendingAsync> s_async = new List<PendingAsync>();
        static readonly List<Scene> s_loaded = new List<Scene>();
        static int s_nextHandle = 1;
        static (int index, LoadSceneMode mode)? s_pendingLoad;

        internal static Scene s_activeScene = new Scene(-1, -1, "Untitled");
        internal static readonly Scene s_dontDestroyScene = new Scene(-2, -1, "DontDestroyOnLoad");

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static void Register(int buildIndex, string name, Action build)
        {
            s_builders[buildIndex] = new Registration { name = name ?? $"Scene{buildIndex}", build = build };
        }

        internal static void ResetAll()
        {
            s_async.Clear();
            s_loaded.Clear();
            s_pendingLoad = null;
            s_pendingOp = null;
            s_loading = 0;
            s_activeScene = new Scene(-1, -1, "Untitled");
        }

        /// <summary>Removes the events' handlers (UnityHost.Reset).</summary>
        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        public static Scene GetActiveScene() => s_activeScene;

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        /// <summary>During a frame the load happens at the end of the frame; outside one, at once.</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!s_builders.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded: no builder is registered (UnityHost.RegisterScene).");
                return;
            }
            // A load asked for while another one runs (e.g. from an Awake) follows it.
            if (EngineLoop.inFrame || s_loading > 0) s_pendingLoad = (sceneBuildIndex, mode);
            else LoadNow(sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        /// <summary>The load happens at the end of the next frame once allowSceneActivation is true
        /// (progress stays at 0.9 while it is false); then the operation completes.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!s_builders.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded: no builder is registered (UnityHost.RegisterScene).");
                return null;
            }
            var op = new AsyncOperation();
            s_async.Add(new PendingAsync { op = op, buildIndex = sceneBuildIndex, mode = mode, requestFrame = Time.frameCount });
            return op;
        }

        // Called at the end of each frame.
        internal static void ProcessAsync()
        {
            foreach (var p in s_async.ToList())
            {
                if (p.requestFrame >= Time.frameCount) continue;
                // Progress goes straight to 0.9 on the first frame after the request, with no
                // values in between, while Unity raises it step by step as the scene loads.
                p.op.progress = 0.9f;
                if (!p.op.allowSceneActivation || s_pendingLoad != null) continue;
                s_async.Remove(p);
                // The first one ready is loaded after this frame's destroys, like LoadScene.
                s_pendingLoad = (p.buildIndex, p.mode);
                s_pendingOp = p.op;
                break;
            }
        }

        static AsyncOperation s_pendingOp;

        internal static void ProcessPendingLoad()
        {
            if (s_pendingLoad == null) return;
            var (index, mode) = s_pendingLoad.Value;
            var op = s_pendingOp;
            s_pendingLoad = null;
            s_pendingOp = null;
            LoadNow(index, mode);
            op?.Complete();
        }

        static int s_loading;

        internal static void LoadNow(int buildIndex, LoadSceneMode mode)
        {
            s_loading++;
            try { Load(buildIndex, mode); }
            finally { s_loading--; }
            if (s_loading == 0 && !EngineLoop.inFrame) ProcessPendingLoad();
        }

        static void Load(int buildIndex, LoadSceneMode mode)
        {
            RuntimeInit.Run(false);
            var reg = s_builders[buildIndex];
            if (mode == LoadSceneMode.Single)
            {
                EngineLoop.DestroySceneObjects();
                foreach (var s in s_loaded.ToList()) sceneUnloaded?.Invoke(s);
                s_loaded.Clear();
            }
            var scene = new Scene(s_nextHandle++, buildIndex, reg.name);
            s_loaded.Add(scene);
            var previous = s_activeScene;
            if (mode == LoadSceneMode.Single)
            {
                s_activeScene = scene;
                Time.s_levelLoadTime = Time.s_time;
            }
            UnityHost.Build(() =>
            {
                var keep = s_activeScene;
                s_activeScene = scene; // objects the builder creates belong to the new scene
                try { reg.build?.Invoke(); }
                finally { if (mode == LoadSceneMode.Additive) s_activeScene = keep; }
            });
            if (mode == LoadSceneMode.Single && previous != scene) activeSceneChanged?.Invoke(previous, scene);
            var handlers = sceneLoaded;
            if (handlers != null)
                foreach (UnityAction<Scene, LoadSceneMode> h in handlers.GetInvocationList())
                {
                    try { h(scene, mode); }
                    catch (Exception e) { EngineLoop.Report(e); }
                }
            RuntimeInit.Run(true);
        }
    }
}
