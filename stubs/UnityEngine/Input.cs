// Plain stand-in for the Unity engine (no rendering, no audio): Input, KeyCode and Touch. The state is
// set by the host through Engine.SetKey / Engine.MouseUp; edges are computed per frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space = 32,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        Z = 122,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private struct KeyEvent
        {
            public KeyCode Key;
            public bool Down;
        }

        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly List<KeyEvent> s_KeyQueue = new List<KeyEvent>();
        private static readonly List<Vector3> s_MouseUpQueue = new List<Vector3>();
        private static bool s_MouseUp;
        private static Vector3 s_MousePosition;

        internal static void QueueKey(KeyCode key, bool down)
        {
            s_KeyQueue.Add(new KeyEvent { Key = key, Down = down });
        }

        internal static void QueueMouseUp(Vector3 position)
        {
            s_MouseUpQueue.Add(position);
        }

        /// <summary>Frame step 1: applies the queued changes; a press and release queued together give both edges.</summary>
        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyEvent e in s_KeyQueue)
            {
                if (e.Down)
                {
                    if (s_Held.Add(e.Key))
                    {
                        s_Down.Add(e.Key);
                    }
                }
                else if (s_Held.Remove(e.Key))
                {
                    s_Up.Add(e.Key);
                }
            }
            s_KeyQueue.Clear();
            s_MouseUp = s_MouseUpQueue.Count > 0;
            if (s_MouseUp)
            {
                // The position moves only on a queued release, and the last one wins, whereas
                // Unity's mousePosition follows the pointer every frame.
                s_MousePosition = s_MouseUpQueue[s_MouseUpQueue.Count - 1];
            }
            s_MouseUpQueue.Clear();
        }

        internal static void ResetState()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_KeyQueue.Clear();
            s_MouseUpQueue.Clear();
            s_MouseUp = false;
            s_MousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static bool GetMouseButtonUp(int button)
        {
            // Buttons other than 0 always give false, unlike Unity, which reports each mouse
            // button.
            return button == 0 && s_MouseUp;
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        /// <summary>Always 0: the host drives the mouse, not touches.</summary>
        public static int touchCount
        {
            get { return 0; }
        }

        /// <summary>A touch at the mouse position.</summary>
        public static Touch GetTouch(int index)
        {
            // The index is ignored, so any index gives this touch, while Unity throws for an index
            // that is not below touchCount.
            return new Touch { position = new Vector2(s_MousePosition.x, s_MousePosition.y) };
        }
    }
}
