// Plain stand-in for UIWindow (the NGUI window manager the menus use): windows found by id; Show prints and marks the window open.
using UnityEngine;

public class UIWindow : MonoBehaviour
{
    public int WindowId;

    public bool IsOpen { get; private set; }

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
        IsOpen = true;
        Engine.Print("window " + WindowId + " shown");
    }

    public void Hide()
    {
        IsOpen = false;
    }
}
