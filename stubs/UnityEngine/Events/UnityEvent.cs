// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent and its generic forms): runtime listeners
// added from code, invoked in the order added. Persistent (editor-wired) calls are not modelled: the host
// calls those methods directly.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Holds the listeners; not serialized, so a copied object starts without runtime listeners (as in Unity).</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _calls;

        private List<Delegate> Calls => _calls ??= new List<Delegate>();

        protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }

        protected void RemoveCall(Delegate call)
        {
            // Removes every registration of that target+method, as Unity does.
            if (call != null) Calls.RemoveAll(d => d.Equals(call));
        }

        public void RemoveAllListeners() => _calls?.Clear();

        /// <summary>Snapshot so listeners may add/remove listeners while the event runs.</summary>
        protected Delegate[] Snapshot() => _calls == null || _calls.Count == 0 ? Array.Empty<Delegate>() : _calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
