using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the mesh of one arc of a ring in the XY plane, from StartAngle to EndAngle in degrees
/// (counter-clockwise from +X), split into Quality segments. Radius is the inner edge and
/// Radius + CircleWidth the outer edge. With addCaps a square quad, CircleWidth long, closes each
/// end along the arc's tangent.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class PlanetOrbitDisplay : MonoBehaviour
{
    public int Quality;
    public float Radius;
    public float CircleWidth;
    public float StartAngle;
    public float EndAngle;
    public bool addCaps;

    public void ForceRefreshMesh()
    {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> triangles = new List<int>();
        float outerRadius = Radius + CircleWidth;

        // One inner and one outer vertex per step; vertex 2i is inner, 2i + 1 outer.
        for (int i = 0; i <= Quality; i++)
        {
            float t = (float)i / Quality;
            float angle = Mathf.Lerp(StartAngle, EndAngle, t) * Mathf.Deg2Rad;
            Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
            vertices.Add(direction * Radius);
            vertices.Add(direction * outerRadius);
            uvs.Add(new Vector2(t, 0f));
            uvs.Add(new Vector2(t, 1f));
        }

        for (int i = 0; i < Quality; i++)
            AddQuad(triangles, 2 * i, 2 * i + 1, 2 * i + 2, 2 * i + 3);

        if (addCaps)
        {
            int last = 2 * Quality;
            AddCap(vertices, uvs, triangles, 0, StartAngle, -1f);
            AddCap(vertices, uvs, triangles, last, EndAngle, 1f);
        }

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.triangles = triangles.ToArray();
    }

    /// <summary>
    /// Two clockwise triangles from an inner/outer pair (a, b) to the next pair (c, d).
    /// </summary>
    void AddQuad(List<int> triangles, int a, int b, int c, int d)
    {
        triangles.Add(a);
        triangles.Add(d);
        triangles.Add(b);
        triangles.Add(a);
        triangles.Add(c);
        triangles.Add(d);
    }

    /// <summary>
    /// Extends the end pair (first, first + 1) by CircleWidth along the tangent at angle, backwards
    /// (side -1) at the start and forwards (side 1) at the end.
    /// </summary>
    void AddCap(List<Vector3> vertices, List<Vector2> uvs, List<int> triangles, int first, float angle, float side)
    {
        float rad = angle * Mathf.Deg2Rad;
        Vector3 tangent = new Vector3(-Mathf.Sin(rad), Mathf.Cos(rad), 0f) * CircleWidth * side;
        int added = vertices.Count;
        vertices.Add(vertices[first] + tangent);
        vertices.Add(vertices[first + 1] + tangent);
        uvs.Add(new Vector2(side < 0 ? 0f : 1f, 0f));
        uvs.Add(new Vector2(side < 0 ? 0f : 1f, 1f));

        if (side < 0)
            AddQuad(triangles, added, added + 1, first, first + 1);
        else
            AddQuad(triangles, first, first + 1, added, added + 1);
    }
}
