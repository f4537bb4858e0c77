// Stand-in for Unity's Object.Instantiate copy: copies a GameObject hierarchy (or a single asset
// object) the way Unity copies serialized data.
//
// Which fields are copied:
//  - game types: public fields and [SerializeField] ones (not static, readonly, const or [NonSerialized]);
//  - stand-in types (this assembly): every instance field except [NonSerialized] ones, so a stand-in
//    marks runtime-only state [NonSerialized];
//  - delegates are never copied; a field whose value cannot be copied (a plain class that is not
//    [Serializable], an interface...) keeps what the new object's constructor put there.
// How values are copied: Object references into the copied hierarchy point at the copies, other Object
// references (assets, prefabs, managers) are kept; arrays, List<> and Dictionary<,> are rebuilt and
// [Serializable] classes/structs copied deeply (depth limit 10, as Unity's serializer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly s_stubs = typeof(Object).Assembly;
        static readonly object Skip = new object();

        static readonly HashSet<Type> s_coreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject),
            typeof(Transform), typeof(RectTransform), typeof(GameObject),
        };

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            EngineLoop.BeginClone();
            try
            {
                copy = CopyTree(srcGo, null, map, true);
                foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(pair.Key, pair.Value, map, 0);

                var st = srcGo._transform;
                var ct = copy._transform;
                if (parent != null) ct.SetParent(parent, false);
                if (pos.HasValue)
                {
                    ct.rotation = rot ?? Quaternion.identity;
                    ct.position = pos.Value;
                }
                else if (parent == null || worldSpace)
                {
                    ct.rotation = st.rotation;
                    ct.position = st.position;
                }
            }
            finally
            {
                if (copy != null) EngineLoop.EndClone(copy);
                else EngineLoop.EndClone(null);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, GameObject parentCopy, Dictionary<Object, Object> map, bool isRoot)
        {
            var st = src._transform;
            var go = st is RectTransform
                ? new GameObject(isRoot ? src.name + "(Clone)" : src.name, typeof(RectTransform))
                : new GameObject(isRoot ? src.name + "(Clone)" : src.name);
            go._activeSelf = src._activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            var ct = go._transform;
            map[st] = ct;
            ct._localRotation = st._localRotation;
            ct._localScale = st._localScale;
            if (parentCopy != null)
            {
                ct._parent = parentCopy._transform;
                parentCopy._transform._children.Add(ct);
            }
            if (st is RectTransform srt) ((RectTransform)ct).CopyRectFrom(srt);
            ct._localPosition = st._localPosition;

            foreach (var c in src._components.ToArray())
            {
                if (c is Transform || c._destroyed) continue;
                var cc = EngineLoop.Construct(go, c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                go._components.Add(cc);
                map[c] = cc;
                EngineLoop.ComponentAdded(cc);
            }
            foreach (var child in st._children.ToArray())
                if (!child._destroyed) CopyTree(child._gameObject, go, map, false);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            var type = original.GetType();
            var copy = (Object)Create(type);
            CopyFields(original, copy, null, 0);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so) ScriptableObject.RunCreated(so);
            return copy;
        }

        static object Create(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        static readonly Dictionary<Type, bool> s_plain = new Dictionary<Type, bool>();

        // A primitive, enum, or struct made only of such: copying the value copies everything.
        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            if (s_plain.TryGetValue(t, out var plain)) return plain;
            s_plain[t] = true; // guards recursion
            plain = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!IsPlain(f.FieldType)) { plain = false; break; }
            return s_plain[t] = plain;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType) && !s_coreTypes.Contains(t); t = t.BaseType)
            {
                bool stub = t.Assembly == s_stubs;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsCopiedField(f, stub)) continue;
                    var v = CopyValue(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static bool IsCopiedField(FieldInfo f, bool stub)
        {
            if (f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (stub) return true;
            if (f.IsInitOnly) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(SerializeReference), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (value is Delegate) return Skip;
            if (depth > 10) return Skip;

            if (t.IsArray)
            {
                var arr = (Array)value;
                // Unity does not serialize multidimensional arrays, so in Unity such a field keeps
                // the clone's own initial value; this stub instead returns Array.Clone, a shallow
                // copy, of any array whose rank is not 1.
                if (arr.Rank != 1 || IsPlain(t.GetElementType())) return arr.Clone();
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    var v = CopyValue(arr.GetValue(i), map, depth + 1);
                    copy.SetValue(v == Skip ? arr.GetValue(i) : v, i);
                }
                return copy;
            }
            if (t.IsGenericType)
            {
                var def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    var src = (IList)value;
                    var copy = (IList)Activator.CreateInstance(t, src.Count);
                    foreach (var item in src)
                    {
                        var v = CopyValue(item, map, depth + 1);
                        copy.Add(v == Skip ? item : v);
                    }
                    return copy;
                }
                // Unity's serializer does not serialize Dictionary fields, so in Unity the clone
                // keeps what its constructor or field initializer set; this stub instead rebuilds
                // the dictionary, passing each key and value through CopyValue.
                if (def == typeof(Dictionary<,>))
                {
                    var src = (IDictionary)value;
                    var copy = (IDictionary)Activator.CreateInstance(t);
                    foreach (DictionaryEntry e in src)
                    {
                        var k = CopyValue(e.Key, map, depth + 1);
                        var v = CopyValue(e.Value, map, depth + 1);
                        copy[k == Skip ? e.Key : k] = v == Skip ? e.Value : v;
                    }
                    return copy;
                }
            }
            bool system = t.Namespace != null && t.Namespace.StartsWith("System");
            if (t.IsValueType)
            {
                // Unity's serializer handles neither DateTime nor other System structs, nor
                // decimal (returned as it stands above), and copies only custom structs marked
                // [Serializable]; this stub copies all of them, including a game struct without
                // [Serializable].
                if (system || IsPlain(t)) return value; // plain data (Vector3, Color, DateTime...)
                var copy = Create(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            if (system || !t.IsSerializable) return Skip;
            var obj = Create(t);
            CopyFields(value, obj, map, depth + 1);
            return obj;
        }
    }
}
