// Stand-in for Unity's UnityEngine.GameObject: a named node of the scene hierarchy holding a Transform
// and components; activity changes run the lifecycle through EngineLoop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform _transform;
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isPrefab;            // meaningful on a root: the hierarchy is a prefab, outside any scene
        internal bool _dontDestroyOnLoad;   // meaningful on a root
        internal Scene _scene;
        internal bool _live;                // last applied "active in a scene" state (coroutines stop when it drops)
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _isPrefab = UnityHost.prefabMode;
            _scene = SceneManager.s_activeScene;
            bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            _transform = (Transform)EngineLoop.Construct(this, rect ? typeof(RectTransform) : typeof(Transform));
            _components.Add(_transform);
            EngineLoop.Register(this);
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;
        public bool isStatic { get; set; }
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeInHierarchy
        {
            get
            {
                // Only the activeSelf flags up the parent chain count here, so an object in a
                // prefab hierarchy can read as active. In Unity, the objects of a prefab asset are
                // never active in the hierarchy.
                for (var t = _transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return true;
            }
        }

        public string tag
        {
            get => _tag;
            // Any string is accepted here, and null or empty becomes "Untagged". Unity throws for
            // a tag that is not defined in the Tag Manager, and CompareTag here just compares
            // strings.
            set => _tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => _tag == tag;

        public Scene scene
        {
            get
            {
                var root = _transform.root.gameObject;
                if (root._isPrefab) return default;
                return root._dontDestroyOnLoad ? SceneManager.s_dontDestroyScene : root._scene;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            if (!_destroyed) EngineLoop.Reconcile(this, true);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        static bool Deliver(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (var mb in go._components.OfType<MonoBehaviour>().ToList())
            {
                if (mb._destroyed) continue;
                var m = MonoBehaviour.FindMethod(mb.GetType(), methodName, 1) is MethodInfo m1 && value != null
                    ? m1 : MonoBehaviour.FindMethod(mb.GetType(), methodName, 0) ?? MonoBehaviour.FindMethod(mb.GetType(), methodName, 1);
                if (m == null) continue;
                any = true;
                EngineLoop.Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return any;
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError($"AddComponent: '{componentType}' is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (typeof(RectTransform).IsAssignableFrom(componentType) && !(_transform is RectTransform))
                    _transform = Transform.ReplaceWithRect(_transform);
                return _transform;
            }
            if (componentType.GetCustomAttribute<DisallowMultipleComponent>(true) != null)
            {
                var existing = GetComponent(componentType);
                if (existing != null) return existing;
            }
            foreach (var req in componentType.GetCustomAttributes<RequireComponent>(true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);

            var c = (Component)EngineLoop.Construct(this, componentType);
            _components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
                if (!c._destroyed && c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) => FindComponent(type);

        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        // Depth-first, this object first; inactive objects are skipped unless includeInactive.
        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            var stack = new Stack<Transform>();
            stack.Push(_transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t._destroyed) continue;
                yield return t._gameObject;
                for (int i = t._children.Count - 1; i >= 0; i--)
                {
                    var ch = t._children[i];
                    if (includeInactive || ch._gameObject._activeSelf) stack.Push(ch);
                }
            }
        }

        internal IEnumerable<GameObject> Ancestry(bool includeInactive)
        {
            for (var t = _transform; t != null; t = t._parent)
                if (includeInactive || t._gameObject.activeInHierarchy) yield return t._gameObject;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Subtree(includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Subtree(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            foreach (var go in Ancestry(includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestry(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
    }
}
