// Stand-in for the UniTask package (namespace Cysharp.Threading.Tasks): the async method builders that let
// `async UniTask` / `async UniTask<T>` methods run; the method runs synchronously until its first pending
// await and resumes when that await completes (on the frame loop).
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    internal sealed class StateMachineBox<TStateMachine> where TStateMachine : IAsyncStateMachine
    {
        public TStateMachine stateMachine;
        public readonly Action moveNext;
        // Resumes on the frame-loop thread even when the awaited thing completed elsewhere (a System Task).
        public StateMachineBox() => moveNext = () => UniTaskLoop.Run(() => stateMachine.MoveNext());
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private UniTaskPromise<AsyncUnit> _promise;
        private object _box;
        private bool _syncDone;

        public static AsyncUniTaskMethodBuilder Create() => default;

        public UniTask Task
        {
            get
            {
                if (_promise == null && _syncDone) return UniTask.CompletedTask;
                _promise ??= new UniTaskPromise<AsyncUnit>();
                return new UniTask(_promise);
            }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult()
        {
            if (_promise == null) _syncDone = true;
            else _promise.SetResult(default);
        }

        /// <summary>
        /// An OperationCanceledException also lands here and faults the task, whereas UniTask's own
        /// builder leaves such a task Canceled.
        /// </summary>
        public void SetException(Exception exception)
        {
            _promise ??= new UniTaskPromise<AsyncUnit>();
            _promise.SetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(GetMoveNext(ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(GetMoveNext(ref stateMachine));

        private Action GetMoveNext<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            _promise ??= new UniTaskPromise<AsyncUnit>();
            if (_box is StateMachineBox<TStateMachine> existing) return existing.moveNext;
            var box = new StateMachineBox<TStateMachine>();
            _box = box;                      // set before copying so the boxed copy knows its box too
            box.stateMachine = stateMachine;
            return box.moveNext;
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private UniTaskPromise<T> _promise;
        private object _box;
        private bool _syncDone;
        private T _result;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;

        public UniTask<T> Task
        {
            get
            {
                if (_promise == null && _syncDone) return new UniTask<T>(_result);
                _promise ??= new UniTaskPromise<T>();
                return new UniTask<T>(_promise);
            }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult(T result)
        {
            if (_promise == null) { _syncDone = true; _result = result; }
            else _promise.SetResult(result);
        }

        public void SetException(Exception exception)
        {
            _promise ??= new UniTaskPromise<T>();
            _promise.SetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(GetMoveNext(ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(GetMoveNext(ref stateMachine));

        private Action GetMoveNext<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            _promise ??= new UniTaskPromise<T>();
            if (_box is StateMachineBox<TStateMachine> existing) return existing.moveNext;
            var box = new StateMachineBox<TStateMachine>();
            _box = box;
            box.stateMachine = stateMachine;
            return box.moveNext;
        }
    }
}
