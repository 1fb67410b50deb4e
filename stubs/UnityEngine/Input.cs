// Engine stand-in: keyboard, mouse, axes and touches, as the host (EngineHost.Input.cs) pressed them.
// A press shows as Down during the next frame and is cleared at that frame's end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        A = 97,
        C = 99
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }

        /// <summary>Where the finger was at the end of the last frame.</summary>
        internal Vector2 framePosition;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly bool[] mouseHeld = new bool[3];
        internal static readonly bool[] mouseDown = new bool[3];
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static Vector3 mousePositionValue;

        static Input()
        {
            EngineHost.EndOfFrame += EndFrame;
            EngineHost.Cleared += Clear;
        }

        public static Vector3 mousePosition { get { return mousePositionValue; } }

        /// <summary>
        /// Unlike Unity, which throws an ArgumentException when an axis name is not set up in its
        /// input settings, this stub gives 0 for any axis name the host has not set.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(string name) { return keysDown.Contains(KeyNamed(name)); }

        /// <summary>The key the engine names so ("escape", "space", "a").</summary>
        static KeyCode KeyNamed(string name)
        {
            KeyCode k;
            if (name == null || !Enum.TryParse(name, true, out k) || k == KeyCode.None)
                throw new ArgumentException("Input Key named: " + name + " is unknown");
            return k;
        }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouseDown[button]; }

        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchList.Count) throw new ArgumentException("Index out of bounds.");
            return touchList[index];
        }

        /// <summary>End of a frame: Down states go, lifted fingers go, the rest stand still.</summary>
        static void EndFrame()
        {
            keysDown.Clear();
            Array.Clear(mouseDown, 0, 3);
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                t.framePosition = t.position;
                touchList[i] = t;
            }
        }

        static void Clear()
        {
            keysHeld.Clear();
            keysDown.Clear();
            Array.Clear(mouseHeld, 0, 3);
            Array.Clear(mouseDown, 0, 3);
            axes.Clear();
            touchList.Clear();
            mousePositionValue = Vector3.zero;
        }
    }
}
