// Stand-in for Unity's UnityEngine.Transform: parent/children with sibling order, local position/
// rotation/scale composed through the parents into world values.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition = Vector3.zero;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        internal Transform() { }

        public bool hasChanged { get; set; } = true;

        // RectTransform derives its local position from its anchors.
        internal virtual Vector3 LocalPos
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        // ---- hierarchy ----
        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == (object)_parent) return;
            if (p != null && (p == (object)this || p.IsChildOf(this)))
            {
                Debug.LogError($"Cannot make '{name}' a child of its own descendant '{p.name}'.");
                return;
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            var oldRoot = root.gameObject;
            _parent?._children.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
            else
            {
                // Becoming a root: keep the scene (or prefab) it was in.
                var go = gameObject;
                go._isPrefab = oldRoot._isPrefab;
                go._dontDestroyOnLoad = oldRoot._dontDestroyOnLoad;
                go._scene = oldRoot._scene;
            }
            if (worldPositionStays)
            {
                rotation = wr;
                var ps = p != null ? p.lossyScale : Vector3.one;
                _localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                position = wp;
            }
            hasChanged = true;
            EngineLoop.Reconcile(gameObject, true);
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform root
        {
            get
            {
                var t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
                throw new UnityException("Transform child out of bounds");
            return _children[index];
        }

        public Transform Find(string n)
        {
            if (n == null) return null;
            var cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                cur = part == ".." ? cur._parent : cur._children.FirstOrDefault(c => c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t._parent)
                if (t == (object)p) return true;
            return false;
        }

        public int GetSiblingIndex()
        {
            if (_parent != null) return _parent._children.IndexOf(this);
            return EngineLoop.SceneObjects().Where(g => g._transform._parent == null && g.scene == gameObject.scene)
                .Select(g => g._transform).ToList().IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Root objects stay where they are in this stub, whatever the index. Unity's
            // SetSiblingIndex also reorders root objects within their scene.
            if (_parent == null) return;
            var list = _parent._children;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // Enumerates a snapshot, so children may be reparented or destroyed while iterating.
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        // ---- local values ----
        public Vector3 localPosition
        {
            get => LocalPos;
            set { LocalPos = value; hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set { _localRotation = value; hasChanged = true; }
        }

        public Vector3 localScale
        {
            get => _localScale;
            set { _localScale = value; hasChanged = true; }
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        // ---- world values ----
        public Vector3 position
        {
            get => _parent != null ? _parent.TransformPoint(LocalPos) : LocalPos;
            set => localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => _parent != null ? _parent.rotation * _localRotation : _localRotation;
            set => localRotation = _parent != null ? Quaternion.Inverse(_parent.rotation) * value : value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// This multiplies the local scales axis by axis and ignores rotation. Unity derives
        /// lossyScale from the world matrix, so the two can differ under a rotated parent with
        /// non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => _parent != null ? Vector3.Scale(_parent.lossyScale, _localScale) : _localScale;

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        // ---- space conversions ----
        public Vector3 TransformPoint(Vector3 p)
        {
            var v = LocalPos + _localRotation * Vector3.Scale(_localScale, p);
            return _parent != null ? _parent.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = _parent != null ? _parent.InverseTransformPoint(p) : p;
            v = Quaternion.Inverse(_localRotation) * (v - LocalPos);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = _localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        // Swaps a plain Transform for a RectTransform (AddComponent<RectTransform>), keeping place and children.
        internal static RectTransform ReplaceWithRect(Transform old)
        {
            var go = old._gameObject;
            var rt = (RectTransform)EngineLoop.Construct(go, typeof(RectTransform));
            rt._seq = old._seq;
            rt._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            rt._children = old._children;
            foreach (var c in rt._children) c._parent = rt;
            old._children = new List<Transform>();
            rt._localRotation = old._localRotation;
            rt._localScale = old._localScale;
            go._components[go._components.IndexOf(old)] = rt;
            go._transform = rt;
            rt.LocalPos = old._localPosition;
            old._destroyed = true;
            return rt;
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
