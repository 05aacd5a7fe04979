using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Merges the meshes of its children's MeshFilters into one mesh named ObjectName on this object,
/// drawn with the first child's material. The children are left as they are; callers destroy them.
/// </summary>
public class MeshCombine : MonoBehaviour
{
    public string ObjectName;

    public void Combine()
    {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> triangles = new List<int>();
        Material material = null;

        foreach (Transform child in transform)
        {
            MeshFilter filter = child.GetComponent<MeshFilter>();
            if (filter == null)
                continue;

            Mesh childMesh = filter.mesh;
            // Triangle indices shift by the vertices already taken from earlier children.
            int offset = vertices.Count;
            foreach (Vector3 vertex in childMesh.vertices)
                vertices.Add(transform.InverseTransformPoint(child.TransformPoint(vertex)));
            uvs.AddRange(childMesh.uv);
            foreach (int index in childMesh.triangles)
                triangles.Add(index + offset);

            if (material == null)
                material = child.GetComponent<MeshRenderer>().sharedMaterial;
        }

        MeshFilter ownFilter = GetComponent<MeshFilter>();
        if (ownFilter == null)
            ownFilter = gameObject.AddComponent<MeshFilter>();
        MeshRenderer ownRenderer = GetComponent<MeshRenderer>();
        if (ownRenderer == null)
            ownRenderer = gameObject.AddComponent<MeshRenderer>();

        Mesh mesh = ownFilter.mesh;
        mesh.Clear();
        mesh.name = ObjectName;
        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.triangles = triangles.ToArray();
        ownRenderer.sharedMaterial = material;
    }
}
