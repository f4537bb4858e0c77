// Stand-in for Unity's coroutine types (YieldInstruction, Coroutine, WaitForSeconds, WaitUntil...,
// AsyncOperation) and the scheduler that resumes coroutines and Invoke calls from the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal CoroutineRunner.Wait _wait;
        internal int _resumeFrame;
        internal double _until;
        internal object _waitOn;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>Base of the yieldable conditions: the coroutine waits while keepWaiting is true
    /// (checked once per frame, and at once when yielded).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    /// <summary>A background operation (scene load, resource load...). Stand-ins complete it with
    /// Complete(); a coroutine yielding it resumes once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> _completed;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Raised when the operation completes; a handler added afterwards is called at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else _completed += value; }
            remove { _completed -= value; }
        }

        /// <summary>
        /// Complete does not read allowSceneActivation: once called it sets progress to 1 and
        /// isDone. Unity instead holds a scene load at progress 0.9 with isDone false while
        /// allowSceneActivation is false.
        /// </summary>
        internal void Complete()
        {
            if (isDone) return;
            progress = 1f;
            isDone = true;
            var c = _completed;
            _completed = null;
            c?.Invoke(this);
        }
    }

    internal static class CoroutineRunner
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Coroutine, Async }

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double time;
            public float rate;
            public bool cancelled;
        }

        static readonly List<Coroutine> s_running = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        internal static void Clear()
        {
            foreach (var c in s_running) { c._done = true; c._stack.Clear(); }
            s_running.Clear();
            s_invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { _owner = owner, _root = routine, _methodName = methodName };
            c._stack.Push(routine);
            s_running.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine c)
        {
            while (!c._done)
            {
                if (!c._owner)
                {
                    Finish(c);
                    return;
                }
                var top = c._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    Finish(c);
                    return;
                }
                if (c._done) return;
                if (!moved)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case IEnumerator nested:
                        c._stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (other._done) continue;
                        c._wait = Wait.Coroutine;
                        c._waitOn = other;
                        return;
                    case AsyncOperation op:
                        c._wait = Wait.Async;
                        c._waitOn = op;
                        c._resumeFrame = Time.frameCount + 1;
                        return;
                    case WaitForSeconds w:
                        c._wait = Wait.Seconds;
                        c._until = Time.s_time + w._seconds;
                        c._resumeFrame = Time.frameCount + 1;
                        return;
                    case WaitForEndOfFrame _:
                        c._wait = Wait.EndOfFrame;
                        c._resumeFrame = EngineLoop.inFrame && EngineLoop.phase < EngineLoop.Phase.EndOfFrame
                            ? Time.frameCount : Time.frameCount + 1;
                        return;
                    case WaitForFixedUpdate _:
                        c._wait = Wait.Fixed;
                        c._resumeFrame = EngineLoop.fixedStepCount + 1;
                        return;
                    default:
                        c._wait = Wait.Frame;
                        c._resumeFrame = Time.frameCount + 1;
                        return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            if (c._done) return;
            c._done = true;
            c._stack.Clear();
            ResumeWaiters(c);
        }

        // A coroutine waiting for c continues at once, as in Unity.
        static void ResumeWaiters(Coroutine c)
        {
            foreach (var w in s_running.ToArray())
                if (!w._done && w._wait == Wait.Coroutine && w._waitOn == c)
                {
                    w._waitOn = null;
                    Step(w);
                }
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            // All of them stop first, so that none resumes another one that is being stopped.
            var stopped = new List<Coroutine>();
            foreach (var c in s_running)
                if (!c._done && c._owner == (object)owner && match(c))
                {
                    c._done = true;
                    c._stack.Clear();
                    stopped.Add(c);
                }
            foreach (var c in stopped) ResumeWaiters(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_running)
                if (!c._done && c._owner == (object)owner)
                {
                    Stop(owner, x => true);
                    return;
                }
        }

        /// <summary>Resumes the coroutines whose wait of this kind is over.</summary>
        internal static void Resume(Wait phase)
        {
            int frame = Time.frameCount;
            foreach (var c in s_running.ToArray())
            {
                if (c._done) continue;
                bool ready;
                switch (c._wait)
                {
                    case Wait.Frame:
                        ready = phase == Wait.Frame && frame >= c._resumeFrame;
                        break;
                    case Wait.Seconds:
                        ready = phase == Wait.Frame && frame >= c._resumeFrame && Time.s_time >= c._until - 1e-6;
                        break;
                    case Wait.Coroutine:
                        ready = phase == Wait.Frame && (c._waitOn == null || ((Coroutine)c._waitOn)._done);
                        break;
                    case Wait.Async:
                        ready = phase == Wait.Frame && frame >= c._resumeFrame && ((AsyncOperation)c._waitOn).isDone;
                        break;
                    case Wait.EndOfFrame:
                        ready = phase == Wait.EndOfFrame && frame >= c._resumeFrame;
                        break;
                    case Wait.Fixed:
                        ready = phase == Wait.Fixed && EngineLoop.fixedStepCount >= c._resumeFrame;
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (ready) Step(c);
            }
            s_running.RemoveAll(c => c._done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, MethodInfo m, float delay, float rate)
        {
            s_invokes.Add(new InvokeEntry
            {
                owner = owner, name = name, method = m, time = Time.s_time + Math.Max(0f, delay), rate = rate
            });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (var e in s_invokes)
                if (e.owner == (object)owner && (name == null || e.name == name)) e.cancelled = true;
            s_invokes.RemoveAll(e => e.cancelled);
        }

        internal static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (!e.owner) { e.cancelled = true; continue; }
                if (Time.s_time < e.time - 1e-6) continue;
                if (e.rate > 0f) e.time += e.rate;
                else e.cancelled = true;
                EngineLoop.Call(e.owner, e.method);
            }
            s_invokes.RemoveAll(e => e.cancelled);
        }
    }
}
