// Stand-in for the Unity engine (UnityEngine.dll): Input, Touch, TouchPhase, KeyCode. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    // Plain fields so the host can build touches.
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    // Values as in Unity, so a cast int keeps its meaning.
    public enum KeyCode { Space = 32, F12 = 293 }

    // Only mouse button 0 exists. State is injected by EngineHost and lasts until Input.EndFrame.
    public static class Input
    {
        static Vector3 mouse;
        static bool held, down, up;
        static Touch[] current = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }

        internal static bool mouseHeld { get { return held; } }

        internal static void SetMousePosition(Vector2 p) { mouse = new Vector3(p.x, p.y, 0f); }

        // A press and a release before the same frame give both Down and Up in that frame.
        internal static void SetMouseButton(bool h)
        {
            if (h && !held) down = true;
            if (!h && held) up = true;
            held = h;
        }

        internal static void SetTouches(Touch[] t) { current = t == null ? new Touch[0] : (Touch[])t.Clone(); }
        internal static void PressKey(KeyCode k) { keys.Add(k); }

        // Ends the frame: Down/Up flags and keys clear; touches age as on a device: Ended/Canceled ones
        // go away, the rest become Stationary with a zero delta until the host sets new touches.
        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
            var next = new List<Touch>();
            foreach (var t in current)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                var s = t;
                s.phase = TouchPhase.Stationary;
                s.deltaPosition = new Vector2(0f, 0f);
                next.Add(s);
            }
            current = next.ToArray();
        }

        internal static void Reset()
        {
            mouse = new Vector3(0f, 0f, 0f);
            held = down = up = false;
            current = new Touch[0];
            keys.Clear();
        }
    }
}
