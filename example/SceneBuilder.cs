// The generic part of building a scene by code, as the Unity editor's scene file would hold it.
//
// API (static class Example.SceneBuilder; `using static Example.SceneBuilder;` reads well):
//   Action Scene(Action body)     the builder to register (UnityHost.RegisterScene(i, Scene(body))): runs body
//                                 (explicit objects and wiring), then Fill() over everything body created.
//                                 Lifecycle (Awake/OnEnable) runs only after it returns.
//   T Add<T>(string name = null, Transform parent = null, bool active = true)   new object carrying T (+JSON)
//   GameObject Obj(string name, Transform parent, params Type[] components)     new object with components (+JSON)
//   T Add<T>(GameObject go) / Component Add(GameObject go, Type t)              AddComponent + its JSON
//   T[] Many<T>(Transform parent, int n, params Type[] extra)   n children ("T0".."Tn-1") carrying T and extra
//   T Prefab<T>(string name = null, params Type[] extra) / GameObject Prefab(string name, params Type[] comps)
//                                 a prefab root outside the scene (no lifecycle, Find* can't see it), filled too
//   Set(object target, string field, object value)   set a field by name (private [SerializeField] too)
//   T Asset<T>() / object Asset(Type)                the one shared ScriptableObject of that type, from JSON
//   Object Placeholder(Type t)                       a blank asset (Sprite, Texture2D, Material, AudioClip...; a Mesh
//                                                     is a small subdivided box, a blank body)
//   HashSet<string> emptyFields                      "Type.field" references Unity leaves empty (the auto-fill skips them)
//   HashSet<string> prefabFields                     "Type.field" entries that are prefabs besides the
//                                                     default rule (field name contains "prefab")
//   void Fill()                                       fill what was created since the current Scene began
//   bool verbose                                      tell (stderr) what the auto-fill created for managers
//
// Editor values: every component and ScriptableObject made here first gets Assets/Data/<TypeName>.json
// (JsonUtility.FromJsonOverwrite; Add* apply it at once, so code set after it wins). In that JSON a field
// holding an array/List of Object references may be given as a number N: N elements, each filled by the
// rules below (e.g. "mapIcons": 3 gives three placeholder sprites; "allFurniturePrefabs": 2 two prefabs).
// A JSON object given for a field holding one Object reference holds the editor values of the object it
// refers to, applied once the field is filled ("widthSlider": {"slider": {"m_MinValue": 0.7}}).
//
// Auto-fill (Unity's serialization defaults, then references), for game-assembly components and
// ScriptableObjects, on every serialized field (public or [SerializeField]) that is still empty:
//   string -> "", array -> empty, List<> -> new, [Serializable] class -> new (filled in turn);
//   Object reference (field, or null element of an array/List):
//     prefab field  -> a prefab carrying the field's type (GameObject field: an empty prefab);
//     ScriptableObject -> Asset(type); Sprite/Texture/Material/Mesh/AudioClip/TextAsset -> Placeholder;
//     GameObject field named like a component type the scene holds once (companyInfoUI -> CompanyInfoUI)
//                   -> that component's object;
//     game type (or Camera) the scene holds once -> that one (Camera: the MainCamera-tagged one);
//     SingletonBehaviour type the scene lacks -> a new root object carrying it (one for the scene);
//     else -> a new child of the owner carrying the type (GameObject -> child object, Transform -> child's
//             transform, abstract TMP_Text -> TextMeshProUGUI, ...), filled recursively up to depth 4.
//   Stand-in components (Button, Image, TMP...) are not filled: they initialise their own fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static class SceneBuilder
    {
        public static readonly HashSet<string> prefabFields = new HashSet<string>();
        public static readonly HashSet<string> emptyFields = new HashSet<string>();
        public static bool verbose = Environment.GetEnvironmentVariable("EXAMPLE_VERBOSE") == "1";
        const int MaxDepth = 4;
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly GameAsm = typeof(SingletonBehaviour<>).Assembly;
        static readonly Dictionary<Type, object> s_assets = new Dictionary<Type, object>();
        static readonly Dictionary<Type, string> s_json = new Dictionary<Type, string>();
        static readonly HashSet<object> s_jsonDone = new HashSet<object>(ReferenceEqualityComparer.Instance);
        static HashSet<GameObject> s_before = new HashSet<GameObject>();
        static List<Component> s_sceneComps = new List<Component>();
        static readonly Dictionary<Type, Type> s_concrete = new Dictionary<Type, Type>
        {
            [typeof(TMPro.TMP_Text)] = typeof(TMPro.TextMeshProUGUI),
            [typeof(UnityEngine.UI.Graphic)] = typeof(UnityEngine.UI.Image),
            [typeof(UnityEngine.UI.MaskableGraphic)] = typeof(UnityEngine.UI.Image),
            [typeof(Renderer)] = typeof(MeshRenderer),
            [typeof(Collider)] = typeof(BoxCollider),
        };

        static SceneBuilder() => UnityHost.onReset += () => { s_assets.Clear(); s_jsonDone.Clear(); s_json.Clear(); };

        // ---------------- explicit building ----------------
        public static Action Scene(Action body) => () =>
        {
            s_before = new HashSet<GameObject>(AllObjects());
            body();
            Fill();
        };

        public static GameObject Obj(string name, Transform parent, params Type[] components)
        {
            // Under a canvas, or carrying a *UI component, an object is a UI element with a RectTransform.
            var ui = parent is RectTransform || components.Any(t => t.Name.EndsWith("UI"));
            var go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            if (parent) go.transform.SetParent(parent, false);
            foreach (var t in components) Add(go, t);
            return go;
        }

        public static T Add<T>(string name = null, Transform parent = null, bool active = true) where T : Component
        {
            var go = Obj(name ?? typeof(T).Name, parent, typeof(T));
            if (!active) go.SetActive(false);
            return go.GetComponent<T>();
        }

        public static T Add<T>(GameObject go) where T : Component => (T)Add(go, typeof(T));

        public static Component Add(GameObject go, Type t)
        {
            var c = go.GetComponent(t) is Component have && have.GetType() == t && !(have is Transform) ? have : go.AddComponent(t);
            ApplyJson(c);
            return c;
        }

        public static T[] Many<T>(Transform parent, int n, params Type[] extra) where T : Component =>
            Enumerable.Range(0, n).Select(i => Obj(typeof(T).Name + i, parent, new[] { typeof(T) }.Concat(extra).ToArray()).GetComponent<T>()).ToArray();

        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = UnityHost.CreatePrefab(name);
            foreach (var t in components) Add(go, t);
            return go;
        }

        public static T Prefab<T>(string name = null, params Type[] extra) where T : Component =>
            Prefab(name ?? typeof(T).Name, new[] { typeof(T) }.Concat(extra).ToArray()).GetComponent<T>();

        public static void Set(object target, string field, object value)
        {
            var f = FindField(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
            f.SetValue(target, value);
        }

        public static T Asset<T>() where T : ScriptableObject => (T)Asset(typeof(T));

        public static object Asset(Type t)
        {
            if (s_assets.TryGetValue(t, out var a) && a is Object o && o) return a;
            var so = UnityHost.CreateAsset(t, Json(t));
            so.name = t.Name;
            s_assets[t] = so;
            s_jsonDone.Add(so);
            SizeArrays(so, Json(t));
            FillFields(so, null, 0);
            return so;
        }

        public static Object Placeholder(Type t)
        {
            Object o;
            if (t == typeof(Sprite)) o = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            else if (typeof(Texture).IsAssignableFrom(t) && t.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(4, 4);
            else if (t == typeof(Material)) o = new Material((Shader)null);
            else if (t == typeof(TextAsset)) o = new TextAsset("");
            else if (t == typeof(Mesh)) o = Box();
            else if (!t.IsAbstract && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
                o = (Object)Activator.CreateInstance(t, true);
            else return null;
            o.name = "placeholder";
            return o;
        }

        // ---------------- auto-fill ----------------
        static IEnumerable<GameObject> AllObjects() => Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g);

        public static void Fill()
        {
            var created = AllObjects().Where(g => !s_before.Contains(g)).ToList();
            s_sceneComps = AllObjects().Where(g => !UnityHost.IsPrefab(g)).SelectMany(g => g.GetComponents<Component>()).ToList();
            foreach (var go in created)
                foreach (var c in go.GetComponents<Component>())
                {
                    ApplyJson(c);
                    if (c.GetType().Assembly == GameAsm) { FillFields(c, c.gameObject, 0); ApplyRefs(c, Json(c.GetType())); }
                }
            s_before = new HashSet<GameObject>(AllObjects());
        }

        static FieldInfo FindField(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
                if (t.GetField(name, Inst) is FieldInfo f) return f;
            return null;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t.Assembly == GameAsm; t = t.BaseType)
                foreach (var f in t.GetFields(Inst))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static Type ListElem(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool IsPlainClass(Type t) => t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
            && !t.IsArray && !t.IsGenericTypeDefinition
            && ((t.Assembly == GameAsm && t.IsDefined(typeof(SerializableAttribute))) || t.Assembly == typeof(Object).Assembly);

        /// <summary>Like Unity's serializer: the parameterless constructor when there is one, else an uninitialised object.</summary>
        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static void FillFields(object obj, GameObject owner, int depth)
        {
            foreach (var f in SerializedFields(obj.GetType()))
            {
                var ft = f.FieldType;
                var v = f.GetValue(obj);
                if (emptyFields.Contains(f.DeclaringType.Name + "." + f.Name)) continue;
                bool prefab = prefabFields.Contains(f.DeclaringType.Name + "." + f.Name) || f.Name.Contains("prefab", StringComparison.OrdinalIgnoreCase);
                if (ft == typeof(string)) { if (v == null) f.SetValue(obj, ""); }
                else if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (!(v is Object o && o)) f.SetValue(obj, Make(ft, f.Name, owner, depth, prefab));
                    else if (o is ScriptableObject && !s_jsonDone.Contains(o)) { s_jsonDone.Add(o); FillFields(o, null, depth + 1); }
                }
                else if ((ft.IsArray && ft.GetArrayRank() == 1) || ListElem(ft) != null)
                {
                    var et = ft.IsArray ? ft.GetElementType() : ListElem(ft);
                    if (v == null) f.SetValue(obj, v = ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
                    var list = (IList)v;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (typeof(Object).IsAssignableFrom(et))
                        { if (!(list[i] is Object e && e)) list[i] = Make(et, f.Name + i, owner, depth, prefab); }
                        else if (et == typeof(string)) list[i] ??= "";
                        else if (IsPlainClass(et) && depth < MaxDepth) FillFields(list[i] ??= New(et), owner, depth + 1);
                    }
                }
                else if (IsPlainClass(ft) && depth < MaxDepth)
                {
                    if (v == null) f.SetValue(obj, v = New(ft));
                    if (ft.Assembly == GameAsm) FillFields(v, owner, depth + 1);
                }
            }
        }

        static Type Concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            if (s_concrete.TryGetValue(t, out var c)) return c;
            return t.Assembly.GetTypes().Where(x => !x.IsAbstract && t.IsAssignableFrom(x)).OrderBy(x => x.Name).FirstOrDefault();
        }

        static bool IsSingleton(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(SingletonBehaviour<>)) return true;
            return false;
        }

        static Object Make(Type t, string name, GameObject owner, int depth, bool prefab)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return t.IsAbstract ? null : (Object)Asset(t);
            if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) return Placeholder(t);
            var ct = t == typeof(GameObject) ? null : Concrete(t == typeof(Transform) || t == typeof(RectTransform) ? typeof(Transform) : t);
            if (t != typeof(GameObject) && ct == null) return null;
            if (prefab)
            {
                var p = UnityHost.CreatePrefab(name);
                if (ct == null) return p;
                var pc = Add(p, ct);
                FillComponent(pc, depth + 1);
                return pc;
            }
            if (t == typeof(GameObject))
            {
                var named = s_sceneComps.Where(c => c && string.Equals(c.GetType().Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
                if (named.Count == 1) return named[0].gameObject;
            }
            else if (t.Assembly == GameAsm || t == typeof(Camera))
            {
                var have = s_sceneComps.Where(c => c && t.IsInstanceOfType(c)).ToList();
                if (have.Count > 1 && t == typeof(Camera)) have = have.Where(c => c.CompareTag("MainCamera")).ToList();
                if (have.Count == 1 || (have.Count > 1 && IsSingleton(t))) return have[0];
                if (IsSingleton(t))
                {
                    if (verbose) Console.Error.WriteLine($"[scene] auto-created manager {t.Name} (for {owner?.name}.{name})");
                    var m = Obj(t.Name, null, t).GetComponent(t);
                    s_sceneComps.Add(m);
                    FillComponent(m, depth + 1);
                    return m;
                }
            }
            if (owner == null || depth >= MaxDepth) return null;
            var child = Obj(name, owner.transform, ct == null ? Type.EmptyTypes : new[] { t == typeof(RectTransform) ? t : ct });
            if (ct == null) return child;
            if (ct == typeof(Transform)) return child.transform;
            var comp = child.GetComponent(ct);
            FillComponent(comp, depth + 1);
            return comp;
        }

        static void FillComponent(Component c, int depth)
        {
            if (c.GetType().Assembly == GameAsm) FillFields(c, c.gameObject, depth);
        }

        static string Json(Type t)
        {
            if (s_json.TryGetValue(t, out var s)) return s;
            var path = Path.Combine(UnityHost.assetsPath, "Data", t.Name + ".json");
            return s_json[t] = File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>Applies Assets/Data/&lt;Type&gt;.json once per object, then sizes Object arrays given as numbers.</summary>
        static void ApplyJson(object target)
        {
            if (!s_jsonDone.Add(target)) return;
            var json = Json(target.GetType());
            if (json == null) return;
            JsonUtility.FromJsonOverwrite(json, target);
            SizeArrays(target, json);
        }

        /// <summary>The editor values a JSON object gives for an Object-reference field go to the object it holds, in turn.</summary>
        static void ApplyRefs(object target, string json)
        {
            if (json == null) return;
            foreach (var p in JObject.Parse(json).Properties().Where(p => p.Value.Type == JTokenType.Object))
                if (FindField(target.GetType(), p.Name)?.GetValue(target) is Object o && o)
                {
                    JsonUtility.FromJsonOverwrite(p.Value.ToString(), o);
                    ApplyRefs(o, p.Value.ToString());
                }
        }

        /// <summary>A blank body mesh: a box 1 × 2 × 0.2, each face split into 4 × 4 squares (outward normals).</summary>
        static Mesh Box()
        {
            const int n = 4;
            var size = new Vector3(1f, 2f, 0.2f);
            var verts = new List<Vector3>();
            var tris = new List<int>();
            for (int axis = 0; axis < 3; axis++)
                for (int sign = -1; sign <= 1; sign += 2)
                {
                    int u = (axis + 1) % 3, v = (axis + 2) % 3, start = verts.Count;
                    for (int i = 0; i <= n; i++)
                        for (int j = 0; j <= n; j++)
                        {
                            var p = Vector3.zero;
                            (p[axis], p[u], p[v]) = (sign * size[axis] / 2, (i / (float)n - 0.5f) * size[u], (j / (float)n - 0.5f) * size[v]);
                            verts.Add(p);
                        }
                    for (int i = 0; i < n; i++)
                        for (int j = 0; j < n; j++)
                        {
                            int a = start + i * (n + 1) + j, b = a + n + 1;
                            tris.AddRange(sign > 0 ? new[] { a, b, a + 1, a + 1, b, b + 1 } : new[] { a, a + 1, b, a + 1, b + 1, b });
                        }
                }
            var mesh = new Mesh { vertices = verts.ToArray(), triangles = tris.ToArray() };
            mesh.RecalculateNormals();
            return mesh;
        }

        static void SizeArrays(object target, string json)
        {
            if (json == null) return;
            foreach (var p in JObject.Parse(json).Properties().Where(p => p.Value.Type == JTokenType.Integer))
            {
                var f = FindField(target.GetType(), p.Name);
                var et = f == null ? null : f.FieldType.IsArray ? f.FieldType.GetElementType() : ListElem(f.FieldType);
                if (et == null || !typeof(Object).IsAssignableFrom(et)) continue;
                int n = (int)p.Value;
                IList list = f.FieldType.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(f.FieldType);
                if (!f.FieldType.IsArray) for (int i = 0; i < n; i++) list.Add(null);
                f.SetValue(target, list);
            }
        }
    }
}
