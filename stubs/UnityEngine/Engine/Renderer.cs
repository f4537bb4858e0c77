// Stand-in for Unity's renderers: Renderer (materials with Unity's instance-on-read rule, property blocks,
// bounds), MeshRenderer, SkinnedMeshRenderer, SpriteRenderer and LineRenderer. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];
        [NonSerialized] private bool[] _instanced = new bool[0];
        private readonly Dictionary<int, PropertyBag> _blocks = new Dictionary<int, PropertyBag>();

        /// <summary>Renderers created as scene parts start with one default material, as editor-made ones do.</summary>
        protected void GiveDefaultMaterial()
        {
            _materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
            _instanced = new bool[1];
        }

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set
            {
                if (_materials.Length == 0) _materials = new Material[1];
                if (_instanced == null || _instanced.Length != _materials.Length) _instanced = new bool[_materials.Length];
                _materials[0] = value;
                _instanced[0] = false;
            }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])_materials.Clone();
            set
            {
                _materials = value == null ? new Material[0] : (Material[])value.Clone();
                _instanced = new bool[_materials.Length];
            }
        }

        private Material Instance(int i)
        {
            if (_instanced == null || _instanced.Length != _materials.Length) _instanced = new bool[_materials.Length];
            if (_materials[i] != null && !_instanced[i])
            {
                _materials[i] = new Material(_materials[i]) { name = _materials[i].name + " (Instance)" };
                _instanced[i] = true;
            }
            return _materials[i];
        }

        /// <summary>Like Unity: reading gives this renderer its own copy of the first shared material.</summary>
        public Material material
        {
            get => _materials.Length > 0 ? Instance(0) : null;
            set { sharedMaterial = value; if (_instanced.Length > 0) _instanced[0] = true; }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++) Instance(i);
                return (Material[])_materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < _instanced.Length; i++) _instanced[i] = true;
            }
        }

        /// <summary>Renderer-wide block (materialIndex -1) or per material; stored as a copy, as Unity does.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) => SetPropertyBlock(properties, -1);
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            if (properties == null) { _blocks.Remove(materialIndex); return; }
            if (!_blocks.TryGetValue(materialIndex, out var bag)) _blocks[materialIndex] = bag = new PropertyBag();
            bag.CopyFrom(properties.props);
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex)
        {
            if (_blocks.TryGetValue(materialIndex, out var bag)) dest.props.CopyFrom(bag);
            else dest.Clear();
        }

        /// <summary>World box: the mesh's (or local unit-less) box through the transform.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds;
                Transform t = transform;
                if (t == null) return lb;
                Vector3 c = lb.center, e = lb.extents;
                var b = new Bounds(t.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
            // Assigning bounds is ignored here and the box is always recomputed from the
            // transform, whereas in Unity setting Renderer.bounds overrides the computed bounds.
            set { }
        }
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
    }

    public class MeshRenderer : Renderer
    {
        public MeshRenderer() { GiveDefaultMaterial(); }
        internal override Bounds LocalBounds
        {
            get
            {
                var f = gameObject != null ? GetComponent<MeshFilter>() : null;
                return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : base.LocalBounds;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public SkinnedMeshRenderer() { GiveDefaultMaterial(); }
        public Mesh sharedMesh { get; set; }
        internal override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
    }

    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer() { GiveDefaultMaterial(); }
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        internal override Bounds LocalBounds
        {
            get
            {
                if (sprite == null) return base.LocalBounds;
                float ppu = sprite.pixelsPerUnit > 0f ? sprite.pixelsPerUnit : 100f;
                Vector2 s = sprite.rect.size / ppu;
                return new Bounds(new Vector3(s.x * 0.5f - sprite.pivot.x / ppu, s.y * 0.5f - sprite.pivot.y / ppu, 0f), new Vector3(s.x, s.y, 0f));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2] { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public LineRenderer() { GiveDefaultMaterial(); }

        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        /// <summary>Sets the first positions.Length points (positionCount is not changed, as in Unity).</summary>
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }
        internal override Bounds LocalBounds
        {
            get
            {
                // The box spans only the point positions with no line width added, whereas Unity's
                // line bounds also cover the width of the drawn line.
                if (_positions.Length == 0) return base.LocalBounds;
                var b = new Bounds(_positions[0], Vector3.zero);
                foreach (var p in _positions) b.Encapsulate(p);
                return b;
            }
        }
        public override Bounds bounds
        {
            get => useWorldSpace ? LocalBounds : base.bounds;
            // As in the base class, assigning bounds does nothing here, unlike Unity, where an
            // assigned value overrides the computed box.
            set { }
        }
    }
}
