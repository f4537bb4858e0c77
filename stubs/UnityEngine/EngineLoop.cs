// Stand-in for Unity's player loop: keeps the scene objects, applies activity changes (Awake/OnEnable/
// OnDisable), runs a frame (Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate), and destroys.
// Lifecycle messages are found by name on Behaviours (the most derived declaration, any visibility).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        internal enum Phase { Idle, Start, FixedUpdate, Update, Coroutines, LateUpdate, EndOfFrame, Cleanup }

        internal sealed class TypeInfo
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
            public int order;
        }

        internal static bool inFrame;
        internal static Phase phase;
        internal static int fixedStepCount;
        internal static GameObject s_constructing;

        static long s_seq;
        static double s_fixedAccumulator;
        static int s_buildDepth, s_cloneDepth;
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Behaviour> s_behaviours = new List<Behaviour>(); // sorted by (order, seq)
        static Behaviour[] s_behaviourSnapshot;
        static readonly List<Behaviour> s_pendingStart = new List<Behaviour>();
        static readonly List<(Object obj, double time)> s_destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<Type, TypeInfo> s_types = new Dictionary<Type, TypeInfo>();

        // ---- types and calls ----
        static readonly Type[] s_coreTypes =
            { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(ScriptableObject) };

        internal static TypeInfo Info(Type type)
        {
            if (s_types.TryGetValue(type, out var info)) return info;
            info = new TypeInfo
            {
                Awake = Lookup(type, "Awake"), OnEnable = Lookup(type, "OnEnable"), Start = Lookup(type, "Start"),
                Update = Lookup(type, "Update"), FixedUpdate = Lookup(type, "FixedUpdate"), LateUpdate = Lookup(type, "LateUpdate"),
                OnDisable = Lookup(type, "OnDisable"), OnDestroy = Lookup(type, "OnDestroy"),
                OnApplicationQuit = Lookup(type, "OnApplicationQuit"),
                order = type.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0,
            };
            s_types[type] = info;
            return info;
        }

        static MethodInfo Lookup(Type type, string name)
        {
            for (var t = type; t != null && Array.IndexOf(s_coreTypes, t) < 0; t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (m != null && !m.IsGenericMethodDefinition && !m.IsAbstract) return m;
            }
            return null;
        }

        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        /// <summary>Logs an exception thrown by game code, as Unity does, and goes on
        /// (or rethrows when UnityHost.rethrowExceptions is set).</summary>
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Debug.LogException(e);
            if (UnityHost.rethrowExceptions && !s_resetting) ExceptionDispatchInfo.Capture(e).Throw();
        }

        // ---- objects ----
        internal static Component Construct(GameObject go, Type t)
        {
            var prev = s_constructing;
            s_constructing = go;
            try
            {
                var c = (Component)Activator.CreateInstance(t, true);
                c._gameObject = go;
                c._seq = ++s_seq;
                c._order = Info(t).order;
                if (c is Behaviour b) b._info = Info(t);
                return c;
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                s_constructing = prev;
            }
        }

        internal static void Register(GameObject go) => s_objects.Add(go);

        /// <summary>Live scene objects in creation order (not prefabs, not destroyed).</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < s_objects.Count; i++)
            {
                var go = s_objects[i];
                if (!go._destroyed && !go._transform.root._gameObject._isPrefab) yield return go;
            }
        }

        internal static IEnumerable<GameObject> AllObjects() => s_objects.Where(g => !g._destroyed);

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b)
            {
                int i = s_behaviours.Count;
                while (i > 0 && s_behaviours[i - 1]._order > b._order) i--;
                s_behaviours.Insert(i, b);
                s_behaviourSnapshot = null;
            }
            Reconcile(c._gameObject, false);
        }

        static bool IsLive(GameObject go) =>
            !go._destroyed && go.activeInHierarchy && !go._transform.root._gameObject._isPrefab;

        // ---- activity ----
        internal static void BeginBuild() => s_buildDepth++;

        internal static void EndBuild()
        {
            if (s_buildDepth == 0) return;
            if (--s_buildDepth > 0) return;
            Apply(s_objects.Where(g => !g._destroyed).ToList());
        }

        internal static void BeginClone() => s_cloneDepth++;

        internal static void EndClone(GameObject root)
        {
            s_cloneDepth--;
            Reconcile(root, true);
        }

        /// <summary>Brings the lifecycle state of go (and its subtree) in line with its activity.</summary>
        internal static void Reconcile(GameObject go, bool recursive)
        {
            if (go == null || go._destroyed || s_buildDepth > 0 || s_cloneDepth > 0) return;
            Apply(recursive ? go.Subtree(true).ToList() : new List<GameObject> { go });
        }

        static void Apply(List<GameObject> gos)
        {
            foreach (var go in gos)
            {
                if (go._destroyed) continue;
                bool live = IsLive(go);
                if (!live)
                {
                    bool was = go._live;
                    go._live = false;
                    foreach (var c in go._components.ToArray())
                    {
                        if (was && c is Behaviour b && b._enabledCalled) Disable(b);
                        if (c is MonoBehaviour mb) CoroutineRunner.StopAll(mb);
                    }
                }
                else if (live)
                {
                    foreach (var c in go._components.ToArray())
                        if (c is Behaviour b && b._enabledCalled && !b.enabled) Disable(b);
                }
            }

            var todo = new List<Behaviour>();
            foreach (var go in gos)
            {
                if (!IsLive(go)) continue;
                go._live = true;
                foreach (var c in go._components)
                    if (c is Behaviour b && !b._destroyed && (!b._awoken || (b.enabled && !b._enabledCalled)))
                        todo.Add(b);
            }
            if (todo.Count == 0) return;
            todo.Sort(CompareOrder);
            foreach (var b in todo)
            {
                var go = b._gameObject;
                if (b._destroyed || !IsLive(go)) continue;
                if (!b._awoken)
                {
                    b._awoken = true;
                    Call(b, b._info.Awake);
                }
                if (b._destroyed || !IsLive(go) || !b.enabled || b._enabledCalled) continue;
                b._enabledCalled = true;
                if (!b._started) s_pendingStart.Add(b);
                Call(b, b._info.OnEnable);
            }
        }

        static void Disable(Behaviour b)
        {
            b._enabledCalled = false;
            Call(b, b._info.OnDisable);
        }

        static int CompareOrder(Component a, Component b) =>
            a._order != b._order ? a._order.CompareTo(b._order) : a._seq.CompareTo(b._seq);

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj._destroyQueued && delay <= 0f) return;
            if (delay <= 0f) obj._destroyQueued = true;
            s_destroyQueue.Add((obj, Time.s_time + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    var info = Info(so.GetType());
                    Call(so, info.OnDisable);
                    Call(so, info.OnDestroy);
                    so._destroyed = true;
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var gos = go.Subtree(true).ToList();
            foreach (var g in gos)
                foreach (var c in g._components.ToArray())
                    if (c is Behaviour b && !b._destroyed && b._enabledCalled) Disable(b);
            foreach (var g in gos)
            {
                g._live = false;
                foreach (var c in g._components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        CoroutineRunner.StopAll(mb);
                        CoroutineRunner.CancelInvoke(mb, null);
                    }
            }
            foreach (var g in gos)
                foreach (var c in g._components.ToArray())
                    if (c is Behaviour b && !b._destroyed && b._awoken)
                    {
                        b._awoken = false;
                        Call(b, b._info.OnDestroy);
                    }
            // Children added by OnDestroy handlers go with their parent.
            foreach (var g in go.Subtree(true).ToList())
            {
                g._destroyed = true;
                foreach (var c in g._components) c._destroyed = true;
            }
            go._transform._parent?._children.Remove(go._transform);
            s_behaviourSnapshot = null;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b._enabledCalled) Disable(b);
                if (c is MonoBehaviour mb)
                {
                    CoroutineRunner.StopAll(mb);
                    CoroutineRunner.CancelInvoke(mb, null);
                }
                if (b._awoken && !b._destroyed)
                {
                    b._awoken = false;
                    Call(b, b._info.OnDestroy);
                }
            }
            c._destroyed = true;
            c._gameObject?._components.Remove(c);
            s_behaviourSnapshot = null;
        }

        static void ProcessDestroyQueue()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_destroyQueue.Where(e => e.time <= Time.s_time + 1e-6).ToList();
                if (due.Count == 0) return;
                s_destroyQueue.RemoveAll(e => e.time <= Time.s_time + 1e-6);
                foreach (var (obj, _) in due) DestroyNow(obj);
            }
        }

        /// <summary>Destroys every scene object except DontDestroyOnLoad ones (and prefabs).</summary>
        internal static void DestroySceneObjects()
        {
            foreach (var go in s_objects.ToList())
            {
                if (go._destroyed || go._transform._parent != null) continue;
                if (go._isPrefab || go._dontDestroyOnLoad) continue;
                DestroyNow(go);
            }
            Compact();
        }

        static void Compact()
        {
            s_objects.RemoveAll(g => g._destroyed);
            s_behaviours.RemoveAll(b => b._destroyed);
            s_pendingStart.RemoveAll(b => b._destroyed);
            s_behaviourSnapshot = null;
        }

        // ---- frame ----
        static void RunStarts()
        {
            for (int guard = 0; guard < 100 && s_pendingStart.Count > 0; guard++)
            {
                var list = s_pendingStart.ToList();
                s_pendingStart.Clear();
                list.Sort(CompareOrder);
                foreach (var b in list)
                {
                    if (b._destroyed || b._started || !b._enabledCalled) continue;
                    b._started = true;
                    var m = b._info.Start;
                    if (m == null) continue;
                    var r = Call(b, m);
                    if (r is IEnumerator routine && b is MonoBehaviour mb) CoroutineRunner.Start(mb, routine, "Start");
                }
            }
        }

        static Behaviour[] Snapshot() => s_behaviourSnapshot ??= s_behaviours.ToArray();

        static void RunMessage(Func<TypeInfo, MethodInfo> pick)
        {
            foreach (var b in Snapshot())
            {
                if (b._destroyed || !b._enabledCalled || !b._started) continue;
                var m = pick(b._info);
                if (m != null) Call(b, m);
            }
        }

        internal static void Frame(float frameSeconds)
        {
            if (inFrame) throw new InvalidOperationException("UnityHost.Frame cannot run inside a frame.");
            RuntimeInit.Run(false);
            RuntimeInit.Run(true);
            inFrame = true;
            try
            {
                Time.s_frameCount++;
                Time.s_unscaledDeltaTime = frameSeconds;
                Time.s_unscaledTime += frameSeconds;
                Time.s_deltaTime = frameSeconds * Time.timeScale;
                Time.s_time += Time.s_deltaTime;
                Input.BeginFrame();

                phase = Phase.Start;
                RunStarts();

                phase = Phase.FixedUpdate;
                s_fixedAccumulator += Time.s_deltaTime;
                float fdt = Time.fixedDeltaTime;
                // Unlike Unity, the fixed steps in one frame are not capped by
                // Time.maximumDeltaTime, so a long frameSeconds runs every step it has
                // accumulated.
                while (s_fixedAccumulator >= fdt - 1e-7)
                {
                    s_fixedAccumulator -= fdt;
                    Time.s_fixedTime += fdt;
                    Time.s_fixedUnscaledTime = Time.s_unscaledTime;
                    fixedStepCount++;
                    Time.s_inFixedStep = true;
                    try
                    {
                        RunMessage(i => i.FixedUpdate);
                        Physics.StepTriggers();
                        CoroutineRunner.Resume(CoroutineRunner.Wait.Fixed);
                    }
                    finally
                    {
                        Time.s_inFixedStep = false;
                    }
                }

                phase = Phase.Start;
                RunStarts();

                phase = Phase.Update;
                RunMessage(i => i.Update);

                phase = Phase.Coroutines;
                CoroutineRunner.Resume(CoroutineRunner.Wait.Frame);
                CoroutineRunner.RunInvokes();
                UnityHost.RaiseUpdate();

                phase = Phase.LateUpdate;
                RunMessage(i => i.LateUpdate);

                phase = Phase.EndOfFrame;
                CoroutineRunner.Resume(CoroutineRunner.Wait.EndOfFrame);

                phase = Phase.Cleanup;
                SceneManager.ProcessAsync();
                ProcessDestroyQueue();
                Compact();
                SceneManager.ProcessPendingLoad();
            }
            finally
            {
                inFrame = false;
                phase = Phase.Idle;
                Input.EndFrame();
            }
        }

        internal static void CallApplicationQuit()
        {
            foreach (var b in Snapshot())
                if (!b._destroyed && b._awoken && b._info.OnApplicationQuit != null) Call(b, b._info.OnApplicationQuit);
        }

        /// <summary>Destroys everything (prefabs and DontDestroyOnLoad objects too) and clears the loop.</summary>
        static bool s_resetting;

        internal static void ResetAll()
        {
            s_resetting = true;
            try { DestroyAll(); }
            finally { s_resetting = false; }
        }

        static void DestroyAll()
        {
            s_buildDepth = 0;
            s_cloneDepth = 0;
            s_destroyQueue.Clear();
            foreach (var go in s_objects.ToList())
                if (!go._destroyed && go._transform._parent == null) DestroyNow(go);
            foreach (var go in s_objects.ToList())
                if (!go._destroyed) DestroyNow(go);
            s_objects.Clear();
            s_behaviours.Clear();
            s_pendingStart.Clear();
            s_behaviourSnapshot = null;
            CoroutineRunner.Clear();
            s_fixedAccumulator = 0;
            fixedStepCount = 0;
            inFrame = false;
            phase = Phase.Idle;
        }
    }

    /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods once per player start
    /// (UnityHost.Reset starts over): the "before scene load" kinds before the first scene loads,
    /// AfterSceneLoad after it (or both at the first frame when no scene is loaded).</summary>
    internal static class RuntimeInit
    {
        static bool s_beforeDone, s_afterDone;

        internal static void Rearm() { s_beforeDone = s_afterDone = false; }

        internal static void Run(bool after)
        {
            if (after ? s_afterDone : s_beforeDone) return;
            if (after) s_afterDone = true; else s_beforeDone = true;
            var methods = Find()
                .Where(x => (x.type == RuntimeInitializeLoadType.AfterSceneLoad) == after)
                .OrderBy(x => Rank(x.type)).ToList();
            foreach (var (m, _) in methods) EngineLoop.Call(null, m);
        }

        static int Rank(RuntimeInitializeLoadType t) => t switch
        {
            RuntimeInitializeLoadType.SubsystemRegistration => 0,
            RuntimeInitializeLoadType.AfterAssembliesLoaded => 1,
            RuntimeInitializeLoadType.BeforeSplashScreen => 2,
            RuntimeInitializeLoadType.BeforeSceneLoad => 3,
            _ => 4,
        };

        static IEnumerable<(MethodInfo m, RuntimeInitializeLoadType type)> Find()
        {
            var stubs = typeof(Object).Assembly;
            var stubsName = stubs.GetName().Name;
            TryLoad("Assembly-CSharp");
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
                foreach (var r in entry.GetReferencedAssemblies()) TryLoad(r.Name);
            var result = new List<(MethodInfo, RuntimeInitializeLoadType)>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                if (!s_perAssembly.TryGetValue(asm, out var found))
                    s_perAssembly[asm] = found = asm == stubs || asm.GetReferencedAssemblies().Any(n => n.Name == stubsName)
                        ? Scan(asm) : new List<(MethodInfo, RuntimeInitializeLoadType)>();
                result.AddRange(found);
            }
            return result;
        }

        static readonly Dictionary<Assembly, List<(MethodInfo, RuntimeInitializeLoadType)>> s_perAssembly =
            new Dictionary<Assembly, List<(MethodInfo, RuntimeInitializeLoadType)>>();

        static List<(MethodInfo, RuntimeInitializeLoadType)> Scan(Assembly asm)
        {
            var result = new List<(MethodInfo, RuntimeInitializeLoadType)>();
            Type[] types;
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var t in types)
            foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                if (a != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) result.Add((m, a.loadType));
            }
            return result;
        }

        static void TryLoad(string name)
        {
            if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == name)) return;
            try { Assembly.Load(name); } catch { }
        }
    }
}
