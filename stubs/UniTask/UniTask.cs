// Stand-in for the UniTask package (namespace Cysharp.Threading.Tasks): UniTask / UniTask<T> as awaitable
// async return types with Forget, and UniTask.Delay on the frame loop's virtual time. Waits are ticked from
// UnityHost.onUpdate and continuations run there (or inline), so game code stays on the one frame-loop thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Unity's UniTaskStatus also has a Canceled member, but this stub does not, so a task ended by
    /// an OperationCanceledException counts as Faulted here.
    /// </summary>
    public enum UniTaskStatus { Pending, Succeeded, Faulted }

    /// <summary>The completion source behind a pending UniTask.</summary>
    public class UniTaskPromise<T>
    {
        private Action _continuations;
        private ExceptionDispatchInfo _error;
        private T _result;

        public UniTaskStatus Status { get; private set; }
        public bool IsCompleted => Status != UniTaskStatus.Pending;
        internal bool errorObserved;

        public void SetResult(T result)
        {
            if (IsCompleted) return;
            _result = result;
            Status = UniTaskStatus.Succeeded;
            RunContinuations();
        }

        public void SetException(Exception e)
        {
            if (IsCompleted) return;
            _error = ExceptionDispatchInfo.Capture(e);
            Status = UniTaskStatus.Faulted;
            RunContinuations();
        }

        public T GetResult()
        {
            errorObserved = true;
            if (!IsCompleted) throw new InvalidOperationException("UniTask is not completed yet.");
            _error?.Throw();
            return _result;
        }

        internal Exception Error => _error?.SourceException;

        public void OnCompleted(Action continuation)
        {
            if (IsCompleted) UniTaskLoop.Run(continuation);
            else _continuations += continuation;
        }

        private void RunContinuations()
        {
            var c = _continuations;
            _continuations = null;
            if (c != null) UniTaskLoop.Run(c);
        }
    }

    /// <summary>The frame-loop side: timed waits and continuations posted from other threads.</summary>
    public static class UniTaskLoop
    {
        private static readonly List<Func<bool>> _waits = new List<Func<bool>>();
        private static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
        private static int _loopThread = -1;
        private static bool _hooked;

        internal static void Hook()
        {
            if (_hooked) return;
            _hooked = true;
            _loopThread = Thread.CurrentThread.ManagedThreadId;
            UnityHost.onUpdate += Tick;
            UnityHost.onReset += () =>
            {
                _waits.Clear();
                while (_posted.TryDequeue(out _)) { }
            };
        }

        /// <summary>Runs the continuation now when on the frame-loop thread, else on the next frame.</summary>
        internal static void Run(Action continuation)
        {
            Hook();
            if (Thread.CurrentThread.ManagedThreadId == _loopThread) continuation();
            else _posted.Enqueue(continuation);
        }

        /// <summary>Adds a check run once per frame (from the next frame on) until it returns true.</summary>
        internal static void AddWait(Func<bool> doneCheck)
        {
            Hook();
            _waits.Add(doneCheck);
        }

        private static void Tick()
        {
            _loopThread = Thread.CurrentThread.ManagedThreadId;
            while (_posted.TryDequeue(out var a)) a();
            if (_waits.Count == 0) return;
            var now = _waits.ToArray();
            _waits.Clear();
            var keep = new List<Func<bool>>();
            foreach (var w in now)
            {
                bool done;
                try { done = w(); }
                catch (Exception e) { Debug.LogException(e); done = true; }
                if (!done) keep.Add(w);
            }
            _waits.InsertRange(0, keep);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly UniTaskPromise<AsyncUnit> _promise;

        public UniTask(UniTaskPromise<AsyncUnit> promise) => _promise = promise;

        public static UniTask CompletedTask => default;

        public Awaiter GetAwaiter() => new Awaiter(_promise);

        /// <summary>Runs without being awaited; an exception it ends with is logged.</summary>
        public void Forget()
        {
            var p = _promise;
            if (p == null) return;
            p.OnCompleted(() =>
            {
                // Every fault is logged here, an OperationCanceledException included, whereas
                // UniTask by default drops unobserved cancellations instead of reporting them.
                if (p.Status == UniTaskStatus.Faulted && !p.errorObserved) Debug.LogException(p.Error);
            });
        }

        /// <summary>Completes once that much game time (scaled, or unscaled when ignoreTimeScale) has passed.</summary>
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false)
            => Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale);

        /// <summary>
        /// A negative span is accepted here and completes on the next frame's tick, whereas
        /// UniTask.Delay throws ArgumentOutOfRangeException for it.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false)
        {
            var promise = new UniTaskPromise<AsyncUnit>();
            double left = delayTimeSpan.TotalSeconds;
            UniTaskLoop.AddWait(() =>
            {
                left -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                if (left > 1e-6) return false;
                promise.SetResult(default);
                return true;
            });
            return new UniTask(promise);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTaskPromise<AsyncUnit> _promise;
            public Awaiter(UniTaskPromise<AsyncUnit> promise) => _promise = promise;
            public bool IsCompleted => _promise == null || _promise.IsCompleted;
            public void GetResult() => _promise?.GetResult();
            public void OnCompleted(Action continuation) => _promise.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => _promise.OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly UniTaskPromise<T> _promise;
        private readonly T _result;

        public UniTask(T result) { _result = result; _promise = null; }
        public UniTask(UniTaskPromise<T> promise) { _promise = promise; _result = default; }

        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTask<T> _task;
            public Awaiter(UniTask<T> task) => _task = task;
            public bool IsCompleted => _task._promise == null || _task._promise.IsCompleted;
            public T GetResult() => _task._promise == null ? _task._result : _task._promise.GetResult();
            public void OnCompleted(Action continuation) => _task._promise.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => _task._promise.OnCompleted(continuation);
        }
    }

    public readonly struct AsyncUnit { }
}
