// Stand-in for Unity's UnityEngine.Mesh and MeshFilter: a mesh holds its vertex data (copied in and out like
// Unity's array properties); RecalculateNormals computes real results from the data. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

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
        public Bounds bounds { get => _bounds; set => _bounds = value; }

        private static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        public Vector3[] vertices { get => Copy(_vertices); set => _vertices = Copy(value); }
        public Vector3[] normals { get => Copy(_normals); set => _normals = Copy(value); }
        /// <summary>All sub-meshes' triangle indices, one after the other. Setting makes it one sub-mesh.</summary>
        public int[] triangles
        {
            get => _subMeshes.SelectMany(s => s).ToArray();
            set => _subMeshes = new[] { Copy(value) };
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
