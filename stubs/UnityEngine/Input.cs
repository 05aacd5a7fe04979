// Plain stand-in for the Unity engine (no rendering, no audio): Input, KeyCode and Touch. The state is
// set by the host through Engine.SetKey / Engine.MouseUp / Engine.MouseDown; edges are computed per frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        private struct KeyEvent
        {
            public KeyCode Key;
            public bool Down;
        }

        private struct MouseEvent
        {
            public int Button;
            public bool Down;
            public Vector3 Position;
        }

        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly List<KeyEvent> s_KeyQueue = new List<KeyEvent>();
        private static readonly List<MouseEvent> s_MouseQueue = new List<MouseEvent>();
        private static readonly bool[] s_MouseHeld = new bool[3];
        private static readonly bool[] s_MouseDown = new bool[3];
        private static readonly bool[] s_MouseUp = new bool[3];
        private static Vector3 s_MousePosition;

        internal static void QueueKey(KeyCode key, bool down)
        {
            s_KeyQueue.Add(new KeyEvent { Key = key, Down = down });
        }

        internal static void QueueMouse(int button, bool down, Vector3 position)
        {
            s_MouseQueue.Add(new MouseEvent { Button = button, Down = down, Position = position });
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
            for (int i = 0; i < 3; i++)
            {
                s_MouseDown[i] = false;
                s_MouseUp[i] = false;
            }
            foreach (MouseEvent e in s_MouseQueue)
            {
                s_MousePosition = e.Position;
                if (e.Button < 0 || e.Button > 2)
                {
                    continue;
                }
                if (e.Down)
                {
                    s_MouseDown[e.Button] = !s_MouseHeld[e.Button];
                    s_MouseHeld[e.Button] = true;
                }
                else
                {
                    s_MouseUp[e.Button] = true;
                    s_MouseHeld[e.Button] = false;
                }
            }
            s_MouseQueue.Clear();
        }

        internal static void ResetState()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_KeyQueue.Clear();
            s_MouseQueue.Clear();
            for (int i = 0; i < 3; i++)
            {
                s_MouseHeld[i] = false;
                s_MouseDown[i] = false;
                s_MouseUp[i] = false;
            }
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

        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < 3 && s_MouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < 3 && s_MouseDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < 3 && s_MouseUp[button];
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

        public static bool multiTouchEnabled { get; set; }

        /// <summary>A touch at the mouse position.</summary>
        public static Touch GetTouch(int index)
        {
            return new Touch { position = new Vector2(s_MousePosition.x, s_MousePosition.y), fingerId = index };
        }
    }
}
