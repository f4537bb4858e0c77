// Stand-in for Unity's UnityEngine.Shader, Material and MaterialPropertyBlock: named shaders and property bags
// (colors, floats, vectors, textures, keywords) kept in dictionaries keyed by Shader.PropertyToID.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly List<string> idNames = new List<string>();
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
        private static readonly HashSet<string> globalKeywords = new HashSet<string>();

        static Shader() { UnityHost.onReset += () => { globals.Clear(); globalKeywords.Clear(); }; }
        public Shader() { }
        private Shader(string name) { this.name = name; }

        /// <summary>The shader of that name (one instance per name).</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (shaders)
            {
                // Any non-empty name creates and caches a new shader, so this never returns null
                // for an unknown name, unlike Unity, where Find returns null when no shader of
                // that name exists.
                if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader(name);
                return s;
            }
        }

        /// <summary>A stable id per property name: the same name always gives the same int during a run.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = idNames.Count + 1;
                    ids[name] = id;
                    idNames.Add(name);
                }
                return id;
            }
        }
    }

    /// <summary>A bag of shader property values keyed by property id.</summary>
    [Serializable]
    internal class PropertyBag
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        internal void Set(int id, object v) => values[id] = v;
        internal T Get<T>(int id, T fallback) => values.TryGetValue(id, out var v) && v is T t ? t : fallback;
        internal void CopyFrom(PropertyBag other)
        {
            values.Clear();
            foreach (var kv in other.values) values[kv.Key] = kv.Value;
        }
    }

    public class Material : Object
    {
        internal readonly PropertyBag props = new PropertyBag();
        private readonly List<string> keywords = new List<string>();
        private Shader _shader;
        private int _renderQueue = -1;


        public Material(Shader shader) { _shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            _shader = source._shader;
            _renderQueue = source._renderQueue;
            props.CopyFrom(source.props);
            keywords.AddRange(source.keywords);
            enableInstancing = source.enableInstancing;
            globalIlluminationFlags = source.globalIlluminationFlags;
        }
        public bool enableInstancing { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;
        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
        public void SetColor(int id, Color value) => props.Set(id, value);
        public Color GetColor(int id) => props.Get(id, default(Color));
        public float GetFloat(int id) => props.values.TryGetValue(id, out var v) ? v is float f ? f : v is int i ? i : 0f : 0f;
        public Vector4 GetVector(int id) => props.values.TryGetValue(id, out var v) ? v is Vector4 x ? x : v is Color c ? (Vector4)c : default : default;
        public Texture GetTexture(int id) => props.Get<Texture>(id, null);
    }

    [Flags]
    public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyBag props = new PropertyBag();
        public void Clear() => props.values.Clear();
        public void SetColor(int id, Color value) => props.Set(id, value);
        public Color GetColor(int id) => props.Get(id, default(Color));
        public void SetFloat(int id, float value) => props.Set(id, value);
        public float GetFloat(int id) => props.Get(id, 0f);
        public void SetVector(int id, Vector4 value) => props.Set(id, value);
        public Vector4 GetVector(int id) => props.Get(id, default(Vector4));
        public void SetTexture(int id, Texture value) => props.Set(id, value);
        public Texture GetTexture(string name) => props.Get<Texture>(Shader.PropertyToID(name), null);
        public Texture GetTexture(int id) => props.Get<Texture>(id, null);
    }
}
