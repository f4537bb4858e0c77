// Stand-in for Unity's Addressables package (UnityEngine.AddressableAssets, and the handle types of
// UnityEngine.ResourceManagement.AsyncOperations): InstantiateAsync completes at once; an
// unknown address gives a failed handle.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        static Addressables()
        {
            UnityHost.onReset += () => _prefabs.Clear();
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key)
        {
            var op = new AsyncOperationHandle<GameObject>.Operation();
            if (key != null && _prefabs.TryGetValue(key.ToString(), out var prefab) && prefab)
            {
                op.result = Object.Instantiate(prefab);
                op.status = AsyncOperationStatus.Succeeded;
            }
            else
            {
                op.status = AsyncOperationStatus.Failed;
            }
            return new AsyncOperationHandle<GameObject>(op);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct AsyncOperationHandle<TObject>
    {
        internal sealed class Operation
        {
            public TObject result;
            public AsyncOperationStatus status;
        }

        private readonly Operation _op;

        internal AsyncOperationHandle(Operation op) => _op = op;

        /// <summary>
        /// A handle with no operation gives default and None here, whereas Addressables throws when
        /// an invalid handle is used.
        /// </summary>
        public TObject Result => _op != null ? _op.result : default;
        public AsyncOperationStatus Status => _op?.status ?? AsyncOperationStatus.None;
        public bool IsDone => _op != null && _op.status != AsyncOperationStatus.None;

        /// <summary>The operation is already done here, so a handler added runs at once.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { if (value != null && IsDone) value(this); }
            remove { }
        }
    }
}
