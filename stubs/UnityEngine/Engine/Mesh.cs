// Stand-in for Unity's UnityEngine.Mesh and MeshFilter: a mesh holds its vertex data (copied in and out like
// Unity's array properties); RecalculateBounds/Normals compute real results from the data. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector4[] _tangents = new Vector4[0];
        private Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0], _uv3 = new Vector2[0], _uv4 = new Vector2[0];
        private Color[] _colors = new Color[0];
        private int[][] _subMeshes = { new int[0] };
        private Bounds _bounds;

        public Mesh() { }

        public Rendering.IndexFormat indexFormat { get; set; }
        public bool isReadable => true;
        public int vertexCount => _vertices.Length;
        public int subMeshCount
        {
            get => _subMeshes.Length;
            set
            {
                var n = new int[Math.Max(0, value)][];
                for (int i = 0; i < n.Length; i++) n[i] = i < _subMeshes.Length ? _subMeshes[i] : new int[0];
                _subMeshes = n;
            }
        }
        public Bounds bounds { get => _bounds; set => _bounds = value; }

        private static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        public Vector3[] vertices { get => Copy(_vertices); set => _vertices = Copy(value); }
        public Vector3[] normals { get => Copy(_normals); set => _normals = Copy(value); }
        public Vector4[] tangents { get => Copy(_tangents); set => _tangents = Copy(value); }
        public Vector2[] uv { get => Copy(_uv); set => _uv = Copy(value); }
        public Vector2[] uv2 { get => Copy(_uv2); set => _uv2 = Copy(value); }
        public Vector2[] uv3 { get => Copy(_uv3); set => _uv3 = Copy(value); }
        public Vector2[] uv4 { get => Copy(_uv4); set => _uv4 = Copy(value); }
        public Color[] colors { get => Copy(_colors); set => _colors = Copy(value); }
        public Color32[] colors32
        {
            get => _colors.Select(c => (Color32)c).ToArray();
            set => _colors = value == null ? new Color[0] : value.Select(c => (Color)c).ToArray();
        }
        /// <summary>All sub-meshes' triangle indices, one after the other. Setting makes it one sub-mesh.</summary>
        public int[] triangles
        {
            get => _subMeshes.SelectMany(s => s).ToArray();
            set { _subMeshes = new[] { Copy(value) }; RecalculateBounds(); }
        }

        public void Clear() => Clear(true);
        public void Clear(bool keepVertexLayout)
        {
            _vertices = new Vector3[0]; _normals = new Vector3[0]; _tangents = new Vector4[0];
            _uv = new Vector2[0]; _uv2 = new Vector2[0]; _uv3 = new Vector2[0]; _uv4 = new Vector2[0];
            _colors = new Color[0]; _subMeshes = new[] { new int[0] }; _bounds = default;
        }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }

        public void SetVertices(List<Vector3> inVertices) => _vertices = inVertices.ToArray();
        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;
        public void GetVertices(List<Vector3> list) { list.Clear(); list.AddRange(_vertices); }
        public void SetNormals(List<Vector3> inNormals) => _normals = inNormals.ToArray();
        public void SetNormals(Vector3[] inNormals) => normals = inNormals;
        public void GetNormals(List<Vector3> list) { list.Clear(); list.AddRange(_normals); }
        public void SetTangents(List<Vector4> inTangents) => _tangents = inTangents.ToArray();
        public void SetTangents(Vector4[] inTangents) => tangents = inTangents;
        public void SetColors(List<Color> inColors) => _colors = inColors.ToArray();
        public void SetColors(Color[] inColors) => colors = inColors;
        public void SetColors(List<Color32> inColors) => colors32 = inColors.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) => SetUVs(channel, uvs.ToArray());
        public void SetUVs(int channel, Vector2[] uvs)
        {
            switch (channel)
            {
                case 0: uv = uvs; break;
                case 1: uv2 = uvs; break;
                case 2: uv3 = uvs; break;
                case 3: uv4 = uvs; break;
            }
        }
        public void GetUVs(int channel, List<Vector2> uvs)
        {
            uvs.Clear();
            uvs.AddRange(channel == 0 ? _uv : channel == 1 ? _uv2 : channel == 2 ? _uv3 : channel == 3 ? _uv4 : new Vector2[0]);
        }
        public void SetTriangles(int[] tris, int submesh) => SetTriangles(tris, submesh, true);
        public void SetTriangles(int[] tris, int submesh, bool calculateBounds)
        {
            if (submesh >= _subMeshes.Length) subMeshCount = submesh + 1;
            _subMeshes[submesh] = Copy(tris);
            if (calculateBounds) RecalculateBounds();
        }
        public void SetTriangles(List<int> tris, int submesh) => SetTriangles(tris.ToArray(), submesh, true);
        public void SetTriangles(List<int> tris, int submesh, bool calculateBounds) => SetTriangles(tris.ToArray(), submesh, calculateBounds);
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => SetTriangles(indices, submesh, true);
        public int[] GetTriangles(int submesh) => Copy(_subMeshes[submesh]);
        public int[] GetIndices(int submesh) => Copy(_subMeshes[submesh]);
        public void GetTriangles(List<int> list, int submesh) { list.Clear(); list.AddRange(_subMeshes[submesh]); }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { _bounds = default; return; }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (var v in _vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            _bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>Area-weighted face normals summed per vertex, then normalized.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            foreach (var sub in _subMeshes)
            {
                for (int i = 0; i + 2 < sub.Length; i += 3)
                {
                    int a = sub[i], b = sub[i + 1], c = sub[i + 2];
                    if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                    Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                    n[a] += face; n[b] += face; n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _normals = n;
        }

        /// <summary>Tangents along the mesh's u direction (from uv), falling back to an axis perpendicular to the normal.</summary>
        public void RecalculateTangents()
        {
            int count = _vertices.Length;
            var tan = new Vector3[count];
            if (_uv.Length == count)
            {
                foreach (var sub in _subMeshes)
                {
                    for (int i = 0; i + 2 < sub.Length; i += 3)
                    {
                        int a = sub[i], b = sub[i + 1], c = sub[i + 2];
                        if (a >= count || b >= count || c >= count) continue;
                        Vector3 e1 = _vertices[b] - _vertices[a], e2 = _vertices[c] - _vertices[a];
                        Vector2 d1 = _uv[b] - _uv[a], d2 = _uv[c] - _uv[a];
                        float r = d1.x * d2.y - d2.x * d1.y;
                        if (Math.Abs(r) < 1e-12f) continue;
                        Vector3 t = (e1 * d2.y - e2 * d1.y) / r;
                        tan[a] += t; tan[b] += t; tan[c] += t;
                    }
                }
            }
            var result = new Vector4[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 nrm = i < _normals.Length ? _normals[i] : Vector3.up;
                Vector3 t = Vector3.ProjectOnPlane(tan[i], nrm);
                if (t.sqrMagnitude < 1e-12f) t = Vector3.ProjectOnPlane(Math.Abs(nrm.x) < 0.9f ? Vector3.right : Vector3.forward, nrm);
                t = t.normalized;
                result[i] = new Vector4(t.x, t.y, t.z, 1f);
            }
            _tangents = result;
        }

        /// <summary>Copies another mesh's data (used so Instantiate(mesh) can give an independent copy).</summary>
        internal void CopyFrom(Mesh m)
        {
            _vertices = Copy(m._vertices); _normals = Copy(m._normals); _tangents = Copy(m._tangents);
            _uv = Copy(m._uv); _uv2 = Copy(m._uv2); _uv3 = Copy(m._uv3); _uv4 = Copy(m._uv4);
            _colors = Copy(m._colors); _subMeshes = m._subMeshes.Select(Copy).ToArray(); _bounds = m._bounds;
            indexFormat = m.indexFormat;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;
        [NonSerialized] private bool _instanced;

        public Mesh sharedMesh { get => _mesh; set { _mesh = value; _instanced = false; } }

        /// <summary>Like Unity: the first read makes this filter its own copy of the shared mesh (a new mesh if none).</summary>
        public Mesh mesh
        {
            get
            {
                if (_mesh == null) { _mesh = new Mesh(); _instanced = true; }
                if (!_instanced)
                {
                    var copy = new Mesh { name = _mesh.name + " Instance" };
                    copy.CopyFrom(_mesh);
                    _mesh = copy;
                    _instanced = true;
                }
                return _mesh;
            }
            set { _mesh = value; _instanced = true; }
        }
    }
}
