// Plain stand-in for UIWindow (the NGUI window manager the menus use): windows found by id; Show prints.
using UnityEngine;

public class UIWindow : MonoBehaviour
{
    public int WindowId;

    // The first window (in creation order) with that id whose GameObject is active in the hierarchy, or null.
    public static UIWindow GetWindow(int id)
    {
        foreach (GameObject go in Engine.AllObjects)
        {
            if (go == null || !go.activeInHierarchy)
            {
                continue;
            }
            foreach (UIWindow window in go.GetComponents<UIWindow>())
            {
                if (window != null && window.WindowId == id)
                {
                    return window;
                }
            }
        }
        return null;
    }

    public void Show()
    {
        Engine.Print("window " + WindowId + " shown");
    }
}
