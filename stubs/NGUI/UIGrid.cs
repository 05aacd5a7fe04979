// Plain stand-in for NGUI (Tasharen Entertainment): UIGrid; Reposition lays out the active children in one column.
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    private const float CellHeight = 50f;

    // Child i (counting active children only, in order) goes to local position (0, -i * CellHeight, 0).
    public void Reposition()
    {
        Transform t = transform;
        int index = 0;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            child.localPosition = new Vector3(0f, -index * CellHeight, 0f);
            index++;
        }
    }
}
