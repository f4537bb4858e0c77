/*
 * Reshapes a phone-part mesh on every refresh, starting from a backed-up copy of its original
 * vertices so that changes never build up. Refresh scales each vertex by width and height and
 * rounds the screen corners around an inset rectangle. It then clamps the vertex into the border,
 * offsets it vertically, bends its depth near the edges along circular profiles and can bulge the
 * sides outward. Init must run first to capture the mesh arrays and bounds. SwapMesh replaces the
 * mesh and refreshes, and the border and offset setters feed CorrectFrontRoundness before
 * refreshing.
 */
using System;
using RoundCorners;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class PhoneDeformer : MonoBehaviour
{
    public float yOffset;
    public bool isScreen;
    public bool isSide;
    public bool doSizeDeform;
    /// <summary>
    /// Static, so every deformer shares it; GetBounds only ever raises it, so it holds the largest
    /// depth of any mesh initialised so far.
    /// </summary>
    public static float maxZ = 0.1f;

    [Range(0.02f, 0.16f)]
    public float frontThickness = 0.1f;

    [FormerlySerializedAs("horizontalFaceSlider")]
    public float minSideWidth = 0.02f;
    [Range(0f, 0.5f)]
    public float xBorder = 0.1f;
    [Range(0f, 0.5f)]
    public float yBorder = 0.1f;
    [Range(0f, 1f)]
    public float sideRoundness = 0.2f;
    public float realSideRoundness;
    
    public float frontRoundness = 0.2f;

    [Header("horizontal")]
    [Range(0f, 1f)]
    public float horizontalRoundnessFace = 0.1f;
    [Range(0f, 1f)]
    public float horizontalRoundnessBack = 0.1f;
    [Range(0.1f, 1f)]
    public float radHorizontalFace;
    [Range(0.1f, 1f)]
    public float radHorizontalBack = 1;
    

    [Header("vertical")]
    [Range(0f, 1f)]
    public float verticalRoundnessFace = 0.01f;
    [Range(0.1f, 1f)]
    public float radVerticalFace = 1;
    [Range(0f, 1f)]
    public float verticalRoundnessBack = 0.01f;
    [Range(0.1f, 1f)]
    public float radVerticalBack = 1;

    [Range(0.7f, 2f)]
    public float width = 1;
    [Range(0.7f, 1.5f)]
    public float height = 1;


    private Mesh _mesh;
    private Vector3[] _vertices;
    private Vector3[] _normals;
    private Vector3[] _bkVertices;
    private Vector3[] _bkNormals;

    /// <summary>
    /// Largest original half-extents in x and y, filled by GetBounds; Refresh multiplies them by
    /// width and height to get the current edges.
    /// </summary>
    public float oMaxX;
    public float oMaxY;
    private float _maxX;
    private float _maxY;

    private bool _init;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        // Guard so that Awake and SwapMesh can both call Init; the backup arrays must keep the
        // untouched original data.
        if (_init) return;
        _init = true;
        // Reading MeshFilter.mesh gives this object its own mesh instance, so writing vertices
        // does not change the shared asset. Each vertices or normals read returns a fresh array,
        // so the working and backup copies are independent.
        _mesh = GetComponent<MeshFilter>().mesh;
        _vertices = _mesh.vertices;
        _bkVertices = _mesh.vertices;
        _bkNormals = _mesh.normals;
        _normals = _mesh.normals;
        GetBounds();
    }

    void OnEnable()
    {
        Refresh();
    }

    private void Start()
    {
        Refresh();
    }

    public void CorrectFrontRoundness(float value)
    {
        // Distance from the inset corner point to the screen corner, with the vertical border
        // reduced by the screen offset. Example: xBorder 0.1, yBorder 0.1 and yOffset 0 give dist
        // 0.141; a requested value of 0.2 leaves 0.059, while 0.1 gives 0.
        float dist = Mathf.Sqrt(xBorder * xBorder +
            (yBorder - Mathf.Abs(yOffset)) *
            (yBorder - Mathf.Abs(yOffset)));
        if (dist >= value)
        {
            frontRoundness = 0;
        }
        else
        {
            frontRoundness = value - dist;
        }
    }

    void GetBounds()
    {
        // Bounds start from the serialized oMaxX and oMaxY and the static maxZ, and only grow; the
        // negative sides are treated as mirrors of these values.
        for (var i = 0; i < _vertices.Length; i++)
        {
            if (_vertices[i].x > oMaxX) oMaxX = _vertices[i].x;
            if (_vertices[i].y > oMaxY) oMaxY = _vertices[i].y;
            if (_vertices[i].z > maxZ) maxZ = _vertices[i].z;
        }
    }

    bool IsCharHoleVertex(Vector3 vertex)
    {
        // True only on side meshes, for vertices within 0.14 of the x centre and within 0.3 of the
        // scaled bottom edge; Refresh keeps their x and z unscaled.
        return isSide && Abs(vertex.x) < 0.14f && Math.Abs(vertex.y - -oMaxY * height) < 0.3f;
    }

    public void SetScreenXRatio(float value)
    {
        xBorder = value;
        CorrectFrontRoundness(PhoneParamController.singleton.front.frontRoundness);
        OnValidate();
    }

    public void SetScreenYRatio(float value)
    {
        yBorder = value;
        CorrectFrontRoundness(PhoneParamController.singleton.front.frontRoundness);
        OnValidate();
    }

    public void SetYOffset(float ratio)
    {
        // Maps a ratio from -1..1 to ±85% of yBorder, so yBorder must be set first. Example:
        // yBorder 0.1 and ratio 0.5 give Lerp(-0.085, 0.085, 0.75) = 0.0425.
        yOffset = Mathf.Lerp(-yBorder * .85f, yBorder * .85f, (ratio + 1) / 2);
    }

    public void SwapMesh(Mesh newMesh)
    {
        if (!_init) Init();
        // The old mesh instance is destroyed and replaced by a copy of newMesh, so the asset
        // passed in is never edited.
        Destroy(_mesh);
        _mesh = GetComponent<MeshFilter>().mesh = Instantiate(newMesh);
        _vertices = _mesh.vertices;
        _bkVertices = _mesh.vertices;
        _bkNormals = _mesh.normals;
        _normals = _mesh.normals;
        Refresh();
    }

    public void Refresh()
    {
        if (_vertices == null || _mesh == null) return;

        _maxX = oMaxX * width;
        _maxY = oMaxY * height;

        for (var i = 0; i < _vertices.Length; i++)
        {
            bool isCharHoleVertex = IsCharHoleVertex(_vertices[i]);
            // Always starts from the backup so that repeated refreshes do not compound.
            Vector3 vertex = new Vector3(_bkVertices[i].x * (isCharHoleVertex ? 1 : width), _bkVertices[i].y * height, _bkVertices[i].z);
            // Direction code 110 clamps x and y only. If the vertex lies farther than
            // frontRoundness from that clamped point, it is pulled onto a circle of that radius
            // around the point, which rounds the corner.
            var inner = GetDirInner(vertex, frontRoundness, 110);
            if ((vertex - inner).magnitude > frontRoundness)
            {
                _normals[i] = (vertex - inner).normalized;
                _vertices[i] = inner + _normals[i] * frontRoundness;
            }
            else
            {
                _normals[i] = _bkNormals[i];
                _vertices[i] = vertex;
            }

            int xSig = _vertices[i].x > 0 ? 1 : -1;
            int ySig = _vertices[i].y > 0 ? 1 : -1;
            // Vertices beyond the border-inset rectangle collapse onto its edge.
            if (Abs(_vertices[i].x) > _maxX - xBorder)
            {
                _vertices[i].x = (_maxX - xBorder) * xSig;
            }

            if (Abs(_vertices[i].y) > _maxY - yBorder)
            {
                _vertices[i].y = (_maxY - yBorder) * ySig;
            }

            float z = _vertices[i].z;

            // sig points toward the centre in depth: back vertices (z > 0) move down and face
            // vertices move up. Negative z picks the face parameters.
            int sig = z > 0 ? -1 : 1;
            // radius roundness
            float rHor = z < 0 ? horizontalRoundnessFace : horizontalRoundnessBack;
            float r = z < 0 ? verticalRoundnessFace : verticalRoundnessBack;
            float radVer = z < 0 ? radVerticalFace : radVerticalBack;
            float radHor = z < 0 ? radHorizontalFace : radHorizontalBack;

            float sideWidth = z < 0 ? 2 * maxZ - frontThickness + minSideWidth : frontThickness;

            _vertices[i].y += yOffset;
            float kVer = 0;
            float kHor = 0;
            bool isVerDeformed = false;
            bool isHorDeformed = false;
            // kVer is the distance from the nearer top or bottom edge, used only when it is within
            // r.
            if (_vertices[i].y < -_maxY + r)
            {
                kVer = _vertices[i].y + _maxY;
                isVerDeformed = true;
            }
            else if (_vertices[i].y > _maxY - r)
            {
                kVer = _maxY - _vertices[i].y;
                isVerDeformed = true;
            }

            if (isVerDeformed)
            {
                // GetPointOnCircle returns r at the edge and 0 at distance r, so edge vertices are
                // pushed inward by up to r*radVer.
                z += GetPointOnCircle(r, kVer) * sig * radVer;
                
            }

            if (_vertices[i].x < -_maxX + rHor)
            {
                kHor = _vertices[i].x + _maxX;
                isHorDeformed = true;
            }
            else if (_vertices[i].x > _maxX - rHor)
            {
                kHor = _maxX - _vertices[i].x;
                isHorDeformed = true;
            }

            // The side bulge changes x and y in place; depth is still held in the local z.
            if (doSizeDeform)
            {
                _vertices[i] = DoSideDeform(_vertices[i], i);
            }

            if (isHorDeformed)
            {
                z += GetPointOnCircle(rHor, kHor) * sig * radHor;
                float maxR = Mathf.Max(rHor, r);
                // Keeps the combined vertical and horizontal shift within the larger radius of the
                // vertex's depth.
                z = Mathf.Clamp(z, _vertices[i].z - maxR, _vertices[i].z + maxR);
            }
                
            
            if (z * sig > maxZ - sideWidth)
            {
                z = (maxZ - sideWidth) * sig;
            }

            _vertices[i].z = z;

            // Checked both before scaling and after offsetting, so a vertex that ends up in the
            // charging hole area keeps its original x and z.
            if (isCharHoleVertex || IsCharHoleVertex(_vertices[i]))
            {
                _vertices[i].x = _bkVertices[i].x;
                _vertices[i].z = _bkVertices[i].z;
            }
        }


        _mesh.vertices = _vertices;
        _mesh.RecalculateNormals();
    }

    private void OnValidate()
    {
        Refresh();
    }

    private Vector3 DoSideDeform(Vector3 vertex, int index)
    {
        // k is the depth distance from the outer face, and roundX = sqrt(k(2maxZ - k)) is 0 at
        // ±maxZ and maxZ at z = 0. Example: maxZ 0.1, z 0 and sideRoundness 0.2 move x and y
        // outward by 0.02.
        float k = maxZ - Abs(vertex.z);
        float xSig = vertex.x < 0 ? -1 : 1;
        float ySig = vertex.y < 0 ? -1 : 1;
        float roundX = Mathf.Sqrt(k * (2 * maxZ - k));
        realSideRoundness = roundX * sideRoundness;
        vertex.x += roundX * xSig * sideRoundness;
        vertex.y += roundX * ySig * sideRoundness;
        return vertex;
    }

    private bool IsEdge(int index)
    {
        return Abs(_bkVertices[index].z) >= maxZ;
    }

    private float Abs(float x)
    {
        return Mathf.Abs(x);
    }

    private float GetPointOnCircle(float radius, float k)
    {
        // Gap between a circle of this radius and its bounding line at distance k in from the
        // edge. Example: radius 0.1 and k 0.05 give 0.1 - sqrt(0.0075) ≈ 0.013.
        return radius - Mathf.Sqrt(k * (2 * radius - k));
    }

    Vector3 GetDirInner(Vector3 original, float roundness, int dir)
    {
        float x = original.x;
        float y = original.y;
        float z = original.z;
        Vector3 inner = new Vector3(x, y, z);
        // The digits of dir choose the axes: hundreds for x, tens for y, units for z.
        if ((dir / 100) > 0)
        {
            if (x < -_maxX + xBorder + roundness)
            {
                inner.x = -_maxX + xBorder + roundness;
            }
            else if (x > _maxX - xBorder - roundness)
            {
                inner.x = _maxX - xBorder - roundness;
            }
        }

        if ((dir / 10 % 10) > 0)
        {
            if (y < -_maxY + yBorder + roundness)
            {
                inner.y = -_maxY + yBorder + roundness;
            }
            else if (y > _maxY - yBorder - roundness)
            {
                inner.y = _maxY - yBorder - roundness;
            }
        }

        if ((dir % 10) > 0)
        {
            if (z < -maxZ + roundness)
            {
                inner.z = -maxZ + roundness;
            }
            else if (z > maxZ - roundness)
            {
                inner.z = maxZ - roundness;
            }
        }

        return inner;
    }
}
