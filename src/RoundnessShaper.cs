using UnityEngine;

/// <summary>
/// Shapes a 3d model's vertices to make it look like a rounded cube instead
/// Made for default unity cube model and cubes with unchanged vertice count but not pure cubes
/// </summary>
public class RoundnessShaper : MonoBehaviour
{
    public int dir = 110;
    [Range(0, 1)]
    public float smoothness;

    [Range(0, 1)]
    public float frontRoundness = 0.2f;

    public float sideRoundness;

    public float height;
    public float width;

    public bool downOnly;

    public Mesh originalMesh;
    private Mesh mesh;
    private Vector3[] vertices;
    private Vector3[] normals;
    private Vector3[] bkVertices;
    private Vector3[] bkNormals;

    private float maxX = 0;
    private float maxY = 0;
    private float maxZ = 0;
    private MeshFilter meshFilter;
    private float oMaxX;
    private float oMaxY;
    private float oMaxZ;

    private void Awake()
    {
    }

    void Start()
    {
        Generate();
    }

    public void Generate()
    {
        meshFilter = gameObject.GetComponent<MeshFilter>();
        Mesh instantiatedMesh = Instantiate(originalMesh);
        mesh = meshFilter.mesh = instantiatedMesh;
        vertices = mesh.vertices;
        bkVertices = mesh.vertices;
        bkNormals = mesh.normals;
        normals = mesh.normals;
        GetBounds();
        OnValidate();
    }

    public void Refresh()
    {
        OnValidate();
    }

    public void Reset()
    {
        gameObject.GetComponent<MeshFilter>().mesh = originalMesh;
        mesh = null; // the shared original is shown, never bent; Generate bends a new copy
    }

    void GetBounds()
    {
        for (int i = 0; i < vertices.Length; i++)
        {
            if (Mathf.Abs(vertices[i].x) > oMaxX)
            {
                oMaxX = Mathf.Abs(vertices[i].x);
            }

            if (Mathf.Abs(vertices[i].y) > oMaxY)
            {
                oMaxY = Mathf.Abs(vertices[i].y);
            }

            if (Mathf.Abs(vertices[i].z) > oMaxZ)
            {
                oMaxZ = Mathf.Abs(vertices[i].z);
            }
        }
    }

    //I was hitting a few bad references so this does a lot of null checking
    //Typically you shouldnt have to use this much error catching
    void OnValidate()
    {
        if (vertices == null || mesh == null)
        {
            return;
        }

        if (sideRoundness < 0)
        {
            sideRoundness = 0;
        }

        for (int i = 0; i < vertices.Length; i++)
        {
            maxX = oMaxX * width;
            maxY = oMaxY * height;
            maxZ = oMaxZ;

            vertices[i].x = bkVertices[i].x * width;
            vertices[i].y = bkVertices[i].y * height;
            vertices[i].z = bkVertices[i].z;

            if (sideRoundness > 0)
            {
                vertices[i] = DoSideDeform(vertices[i], i);
            }

            float size = Mathf.Min(width, height);

            Vector3 v = GetDirInner(vertices[i], frontRoundness * size, dir);

            if ((vertices[i] - v).magnitude > frontRoundness * size)
            {
                normals[i] = (vertices[i] - v).normalized;

                vertices[i] = v + normals[i] * (frontRoundness * size);
            }

            if (smoothness > 0)
            {
                vertices[i] = DoSmooth(vertices[i], i);
            }
        }

        mesh.vertices = vertices;
        mesh.RecalculateNormals();
    }

    // Default:
    // |-----------|
    // |\         /|
    // | \_______/ |  
    // |_|_.-^-._|_|
    // | /       \ |
    // |/_________\|
    // |\         /|
    // | \_______/ |  
    // |_|___|___|_|
    // | /       \ |
    // |/_________\|
    Vector3 DoSmooth(Vector3 vertex, int i)
    {
        //genius, dont change it
        //I recommend 0.75 for making a subdivided cube into a sphere

        float a = maxZ - Mathf.Abs(vertex.z);
        float b = Mathf.Sqrt((a * ((2 * maxZ) - a)));
        float xSign = vertex.x < 0 ? -1 : 1;
        float ySign = vertex.y < 0 ? -1 : 1;
        vertex.x += b * xSign * smoothness * 0.025f;
        vertex.y += b * ySign * smoothness * 0.025f;
        return vertex;
    }

    Vector3 DoSideDeform(Vector3 vertex, int index)
    {
        if (vertex.z == 0)
        {
            return vertex;
        }

        float a = maxY - Mathf.Abs(vertex.y);
        float b = Mathf.Sqrt((a * ((2 * maxY) - a)));
        float zSign = vertex.z / Mathf.Abs(vertex.z);
        vertex.z += b * zSign * sideRoundness;

        return vertex;
    }

    /// <summary>
    /// Gets the inner point a vertex is rounded around; dir digits enable x, y and z
    /// </summary>
    /// <param name="original">Original.</param>
    /// <param name="roundness">Roundness.</param>
    Vector3 GetDirInner(Vector3 original, float roundness, int dir)
    {
        float x = original.x;
        float y = original.y;
        float z = original.z;

        Vector3 normal = new Vector3(x, y, z);

        //right left
        if (dir / 100 > 0 && x < -maxX + roundness)
        {
            normal.x = -maxX + roundness;
        }
        else if (dir / 100 > 0 && x > maxX - roundness)
        {
            normal.x = maxX - roundness;
        }

        //top bottom
        if (dir / 10 % 10 > 0 && y < -maxY + roundness)
        {
            normal.y = -maxY + roundness;
        }
        else if (!downOnly && dir / 10 % 10 > 0 && y > maxY - roundness)
        {
            normal.y = maxY - roundness;
        }

        //front back
        if (dir % 10 > 0 && z < -maxZ + roundness)
        {
            normal.z = -maxZ + roundness;
        }
        else if (dir % 10 > 0 && z > maxZ - roundness)
        {
            normal.z = maxZ - roundness;
        }

        return normal;
    }
}
