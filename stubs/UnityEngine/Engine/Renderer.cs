// Stand-in for Unity's renderers: Renderer (materials with Unity's instance-on-read rule, property blocks,
// bounds), MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer and TrailRenderer. Nothing is drawn.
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

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public uint renderingLayerMask { get; set; } = 1;
        public int lightmapIndex { get; set; } = -1;
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
        public bool isPartOfStaticBatch => false;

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
        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(_materials); }
        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }
        public void SetSharedMaterials(List<Material> m) => sharedMaterials = m.ToArray();
        public void SetMaterials(List<Material> m) => materials = m.ToArray();

        /// <summary>Renderer-wide block (materialIndex -1) or per material; stored as a copy, as Unity does.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) => SetPropertyBlock(properties, -1);
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            if (properties == null) { _blocks.Remove(materialIndex); return; }
            if (!_blocks.TryGetValue(materialIndex, out var bag)) _blocks[materialIndex] = bag = new PropertyBag();
            bag.CopyFrom(properties.props);
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest) => GetPropertyBlock(dest, -1);
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex)
        {
            if (_blocks.TryGetValue(materialIndex, out var bag)) dest.props.CopyFrom(bag);
            else dest.Clear();
        }
        public bool HasPropertyBlock() => _blocks.Count > 0;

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
            set { }
        }
        public Bounds localBounds { get => LocalBounds; set { } }
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
    }

    public class MeshRenderer : Renderer
    {
        public MeshRenderer() { GiveDefaultMaterial(); }
        public Mesh additionalVertexStreams { get; set; }
        internal override Bounds LocalBounds
        {
            get
            {
                var f = gameObject != null ? GetComponent<MeshFilter>() : null;
                return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : base.LocalBounds;
            }
        }
    }

    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

    public class SkinnedMeshRenderer : Renderer
    {
        public SkinnedMeshRenderer() { GiveDefaultMaterial(); }
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }
        private readonly Dictionary<int, float> _weights = new Dictionary<int, float>();
        public float GetBlendShapeWeight(int index) => _weights.TryGetValue(index, out var w) ? w : 0f;
        public void SetBlendShapeWeight(int index, float value) => _weights[index] = value;
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh != null) mesh.CopyFrom(sharedMesh);
        }
        internal override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer() { GiveDefaultMaterial(); }
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteMaskInteraction maskInteraction { get; set; }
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

    public enum LineAlignment { View = 0, TransformZ = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2] { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public LineRenderer() { GiveDefaultMaterial(); }

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get => startWidth; set { float r = startWidth != 0f ? endWidth / startWidth : 1f; startWidth = value; endWidth = value * r; } }
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve(new Keyframe(0f, 1f));
        public Gradient colorGradient { get; set; } = new Gradient();
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public LineAlignment alignment { get; set; }
        public LineTextureMode textureMode { get; set; }

        public int positionCount
        {
            get => _positions.Length;
            set
            {
                var n = new Vector3[Math.Max(0, value)];
                Array.Copy(_positions, n, Math.Min(n.Length, _positions.Length));
                _positions = n;
            }
        }
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
        /// <summary>Sets the first positions.Length points (positionCount is not changed, as in Unity).</summary>
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, n);
            return n;
        }
        internal override Bounds LocalBounds
        {
            get
            {
                if (_positions.Length == 0) return base.LocalBounds;
                var b = new Bounds(_positions[0], Vector3.zero);
                foreach (var p in _positions) b.Encapsulate(p);
                return b;
            }
        }
        public override Bounds bounds
        {
            get => useWorldSpace ? LocalBounds : base.bounds;
            set { }
        }
    }

    public class TrailRenderer : Renderer
    {
        public TrailRenderer() { GiveDefaultMaterial(); }
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool emitting { get; set; } = true;
        public float minVertexDistance { get; set; } = 0.1f;
        public bool autodestruct { get; set; }
        public int positionCount => 0;
        public void Clear() { }
    }
}
