using UnityEngine;

/// <summary>
/// Builds the radar ring's mesh: a full ring in the XY plane from innerRadius to innerRadius +
/// width, in segments steps. It is built in Start and again whenever innerRadius changes.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class BuildCircleMesh : MonoBehaviour
{
    public float innerRadius = 1f;
    public float width = 0.1f;
    public int segments = 64;

    float builtRadius;

    void Start()
    {
        Build();
    }

    void Update()
    {
        if (innerRadius != builtRadius)
            Build();
    }

    void Build()
    {
        builtRadius = innerRadius;
        float outerRadius = innerRadius + width;
        Vector3[] vertices = new Vector3[(segments + 1) * 2];
        Vector2[] uvs = new Vector2[vertices.Length];
        int[] triangles = new int[segments * 6];

        // The last inner/outer pair repeats the first at 360 degrees so the uv runs 0 to 1.
        for (int i = 0; i <= segments; i++)
        {
            float t = (float)i / segments;
            float angle = t * 2f * Mathf.PI;
            Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
            vertices[2 * i] = direction * innerRadius;
            vertices[2 * i + 1] = direction * outerRadius;
            uvs[2 * i] = new Vector2(t, 0f);
            uvs[2 * i + 1] = new Vector2(t, 1f);
        }

        for (int i = 0; i < segments; i++)
        {
            triangles[6 * i] = 2 * i;
            triangles[6 * i + 1] = 2 * i + 3;
            triangles[6 * i + 2] = 2 * i + 1;
            triangles[6 * i + 3] = 2 * i;
            triangles[6 * i + 4] = 2 * i + 2;
            triangles[6 * i + 5] = 2 * i + 3;
        }

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
    }
}
