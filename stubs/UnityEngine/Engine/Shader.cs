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

        public int renderQueue { get; set; } = 2000;
        public bool isSupported => true;

        /// <summary>The shader of that name (one instance per name).</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (shaders)
            {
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
        internal static string IDToName(int id) { lock (ids) return id >= 1 && id <= idNames.Count ? idNames[id - 1] : null; }

        public static void SetGlobalFloat(string name, float value) => globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int id, float value) => globals[id] = value;
        public static void SetGlobalColor(string name, Color value) => globals[PropertyToID(name)] = value;
        public static void SetGlobalColor(int id, Color value) => globals[id] = value;
        public static void SetGlobalVector(string name, Vector4 value) => globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(int id, Vector4 value) => globals[id] = value;
        public static void SetGlobalTexture(string name, Texture value) => globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(int id, Texture value) => globals[id] = value;
        public static float GetGlobalFloat(string name) => GetGlobalFloat(PropertyToID(name));
        public static float GetGlobalFloat(int id) => globals.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public static Color GetGlobalColor(int id) => globals.TryGetValue(id, out var v) && v is Color c ? c : default;
        public static Vector4 GetGlobalVector(int id) => globals.TryGetValue(id, out var v) && v is Vector4 c ? c : default;
        public static Texture GetGlobalTexture(int id) => globals.TryGetValue(id, out var v) ? v as Texture : null;
        public static void EnableKeyword(string keyword) => globalKeywords.Add(keyword);
        public static void DisableKeyword(string keyword) => globalKeywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => globalKeywords.Contains(keyword);
    }

    /// <summary>A bag of shader property values keyed by property id.</summary>
    [Serializable]
    internal class PropertyBag
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        internal void Set(int id, object v) => values[id] = v;
        internal T Get<T>(int id, T fallback) => values.TryGetValue(id, out var v) && v is T t ? t : fallback;
        internal bool Has(int id) => values.ContainsKey(id);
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

        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private static readonly int BaseColorId = Shader.PropertyToID("_BaseColor");
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");
        private static readonly int BaseMapId = Shader.PropertyToID("_BaseMap");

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

        public Shader shader { get => _shader; set => _shader = value; }
        public int renderQueue { get => _renderQueue >= 0 ? _renderQueue : (_shader != null ? _shader.renderQueue : 2000); set => _renderQueue = value; }
        public bool enableInstancing { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;
        public int passCount => 1;

        // color / mainTexture follow the URP names (_BaseColor/_BaseMap) when those are set, else the built-in ones.
        public Color color
        {
            get => props.Has(BaseColorId) ? props.Get(BaseColorId, Color.white) : props.Get(ColorId, Color.white);
            set { props.Set(ColorId, value); props.Set(BaseColorId, value); }
        }
        public Texture mainTexture
        {
            get => props.Has(BaseMapId) ? props.Get<Texture>(BaseMapId, null) : props.Get<Texture>(MainTexId, null);
            set { props.Set(MainTexId, value); props.Set(BaseMapId, value); }
        }
        public Vector2 mainTextureScale
        {
            get => GetTextureScale(MainTexId);
            set { SetTextureScale(MainTexId, value); SetTextureScale(BaseMapId, value); }
        }
        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset(MainTexId);
            set { SetTextureOffset(MainTexId, value); SetTextureOffset(BaseMapId, value); }
        }

        public string[] shaderKeywords
        {
            get => keywords.ToArray();
            set { keywords.Clear(); if (value != null) foreach (var k in value) EnableKeyword(k); }
        }
        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        public bool HasProperty(string name) => props.Has(Shader.PropertyToID(name));
        public bool HasProperty(int id) => props.Has(id);
        public bool HasColor(string name) => props.values.TryGetValue(Shader.PropertyToID(name), out var v) && v is Color;
        public bool HasFloat(string name) => props.values.TryGetValue(Shader.PropertyToID(name), out var v) && v is float;
        public bool HasTexture(string name) => props.values.TryGetValue(Shader.PropertyToID(name), out var v) && v is Texture;

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => props.Set(id, value);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => props.Get(id, default(Color));
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => props.Set(id, value);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => props.values.TryGetValue(id, out var v) ? v is float f ? f : v is int i ? i : 0f : 0f;
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int id, int value) => SetFloat(id, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int id) => (int)GetFloat(id);
        public void SetInteger(string name, int value) => SetFloat(name, value);
        public void SetInteger(int id, int value) => SetFloat(id, value);
        public int GetInteger(string name) => (int)GetFloat(name);
        public int GetInteger(int id) => (int)GetFloat(id);
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) => props.Set(id, value);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => props.values.TryGetValue(id, out var v) ? v is Vector4 x ? x : v is Color c ? (Vector4)c : default : default;
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => props.Set(id, value);
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => props.Get<Texture>(id, null);
        public void SetMatrix(string name, Matrix4x4 value) => props.Set(Shader.PropertyToID(name), value);
        public void SetMatrix(int id, Matrix4x4 value) => props.Set(id, value);
        public Matrix4x4 GetMatrix(string name) => props.Get(Shader.PropertyToID(name), Matrix4x4.identity);
        public void SetFloatArray(string name, float[] values) => props.Set(Shader.PropertyToID(name), values);
        public void SetColorArray(string name, Color[] values) => props.Set(Shader.PropertyToID(name), values);
        public void SetVectorArray(string name, Vector4[] values) => props.Set(Shader.PropertyToID(name), values);

        private int StId(int texId) => Shader.PropertyToID((Shader.IDToName(texId) ?? "_MainTex") + "_ST");
        public Vector2 GetTextureScale(string name) => GetTextureScale(Shader.PropertyToID(name));
        public Vector2 GetTextureScale(int id) { var st = props.Get(StId(id), new Vector4(1f, 1f, 0f, 0f)); return new Vector2(st.x, st.y); }
        public Vector2 GetTextureOffset(string name) => GetTextureOffset(Shader.PropertyToID(name));
        public Vector2 GetTextureOffset(int id) { var st = props.Get(StId(id), new Vector4(1f, 1f, 0f, 0f)); return new Vector2(st.z, st.w); }
        public void SetTextureScale(string name, Vector2 value) => SetTextureScale(Shader.PropertyToID(name), value);
        public void SetTextureScale(int id, Vector2 value) { var st = props.Get(StId(id), new Vector4(1f, 1f, 0f, 0f)); props.Set(StId(id), new Vector4(value.x, value.y, st.z, st.w)); }
        public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Shader.PropertyToID(name), value);
        public void SetTextureOffset(int id, Vector2 value) { var st = props.Get(StId(id), new Vector4(1f, 1f, 0f, 0f)); props.Set(StId(id), new Vector4(st.x, st.y, value.x, value.y)); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            props.CopyFrom(mat.props);
            keywords.Clear();
            keywords.AddRange(mat.keywords);
        }
        public void Lerp(Material start, Material end, float t)
        {
            foreach (var kv in start.props.values)
            {
                if (!end.props.values.TryGetValue(kv.Key, out var e)) continue;
                if (kv.Value is Color c0 && e is Color c1) props.Set(kv.Key, Color.Lerp(c0, c1, t));
                else if (kv.Value is float f0 && e is float f1) props.Set(kv.Key, Mathf.Lerp(f0, f1, t));
                else if (kv.Value is Vector4 v0 && e is Vector4 v1) props.Set(kv.Key, Vector4.Lerp(v0, v1, t));
            }
        }
    }

    [Flags]
    public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyBag props = new PropertyBag();

        public bool isEmpty => props.values.Count == 0;
        public void Clear() => props.values.Clear();
        public bool HasProperty(string name) => props.Has(Shader.PropertyToID(name));
        public bool HasProperty(int id) => props.Has(id);

        public void SetColor(string name, Color value) => props.Set(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => props.Set(id, value);
        public Color GetColor(string name) => props.Get(Shader.PropertyToID(name), default(Color));
        public Color GetColor(int id) => props.Get(id, default(Color));
        public void SetFloat(string name, float value) => props.Set(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => props.Set(id, value);
        public float GetFloat(string name) => props.Get(Shader.PropertyToID(name), 0f);
        public float GetFloat(int id) => props.Get(id, 0f);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int id, int value) => SetFloat(id, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int id) => (int)GetFloat(id);
        public void SetInteger(int id, int value) => SetFloat(id, value);
        public void SetVector(string name, Vector4 value) => props.Set(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) => props.Set(id, value);
        public Vector4 GetVector(string name) => props.Get(Shader.PropertyToID(name), default(Vector4));
        public Vector4 GetVector(int id) => props.Get(id, default(Vector4));
        public void SetTexture(string name, Texture value) => props.Set(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => props.Set(id, value);
        public Texture GetTexture(string name) => props.Get<Texture>(Shader.PropertyToID(name), null);
        public Texture GetTexture(int id) => props.Get<Texture>(id, null);
        public void SetMatrix(int id, Matrix4x4 value) => props.Set(id, value);
        public Matrix4x4 GetMatrix(int id) => props.Get(id, Matrix4x4.identity);
        public void SetFloatArray(int id, float[] values) => props.Set(id, values);
        public void SetVectorArray(int id, Vector4[] values) => props.Set(id, values);
    }
}
