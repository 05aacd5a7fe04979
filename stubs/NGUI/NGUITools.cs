// Plain stand-in for NGUI (Tasharen Entertainment): NGUITools, adding and removing UI children.
using UnityEngine;

public static class NGUITools
{
    // Instantiates prefab under parent at local position zero, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // Detaches a GameObject from its parent at once, then destroys it at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        GameObject go = obj as GameObject;
        if (go == null && obj is Transform)
        {
            go = ((Transform)obj).gameObject;
        }
        if (go != null)
        {
            go.transform.SetParent(null);
            Object.Destroy(go);
        }
        else
        {
            Object.Destroy(obj);
        }
    }
}
