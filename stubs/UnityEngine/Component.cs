// Stand-in for Unity's UnityEngine.Component and Behaviour: a part attached to one GameObject,
// with the GameObject's lookups forwarded, and (Behaviour) the enabled switch driving OnEnable/OnDisable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        // Creation order of components; ties [DefaultExecutionOrder] in the player loop.
        internal long _seq;
        // [DefaultExecutionOrder] of the type (lower runs first).
        internal int _order;

        public Component() { _gameObject = EngineLoop.s_constructing; }

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;

        public override string name
        {
            get => _gameObject != null ? _gameObject.name : base.name;
            set { if (_gameObject != null) _gameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => _gameObject.GetComponentsInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => _gameObject.SendMessage(methodName, value, options);
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    /// <summary>A component that can be switched on and off. Behaviours (MonoBehaviours and the stand-ins'
    /// own Behaviours) receive the lifecycle messages (Awake, OnEnable, Start, Update...) found by name.</summary>
    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool _awoken;       // Awake was called
        internal bool _enabledCalled; // OnEnable was called and OnDisable not since
        internal bool _started;      // Start was called (or is due: it is called once)
        internal EngineLoop.TypeInfo _info;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_gameObject != null && !_destroyed) EngineLoop.Reconcile(_gameObject, false);
            }
        }

        /// <summary>True from OnEnable to OnDisable: enabled on an object active in a scene.</summary>
        public bool isActiveAndEnabled => _enabledCalled && !_destroyed;
    }
}
