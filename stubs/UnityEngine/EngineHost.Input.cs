// Engine stand-in, host side: the start and the tests press keys, the mouse and touches here, as a
// player would. What is pressed now shows in the next EngineHost.Step.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static void PressKey(KeyCode key)
        {
            if (Input.keysHeld.Add(key)) Input.keysDown.Add(key);
        }

        public static void ReleaseKey(KeyCode key) { Input.keysHeld.Remove(key); }

        /// <summary>Holds an axis ("Horizontal", "Vertical") at a value from -1 to 1.</summary>
        public static void SetAxis(string axisName, float value) { Input.axes[axisName] = Mathf.Clamp(value, -1f, 1f); }

        /// <summary>Moves the mouse to a screen point in pixels, origin bottom left.</summary>
        public static void MoveMouse(Vector2 position) { Input.mousePositionValue = position; }

        /// <summary>Presses a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void PressMouse(int button)
        {
            if (!Input.mouseHeld[button]) Input.mouseDown[button] = true;
            Input.mouseHeld[button] = true;
        }

        public static void ReleaseMouse(int button) { Input.mouseHeld[button] = false; }

        /// <summary>Puts a finger down at a screen point; it shows as Began in the next frame.</summary>
        public static void TouchDown(int fingerId, Vector2 position)
        {
            Input.touchList.RemoveAll(t => t.fingerId == fingerId);
            Input.touchList.Add(new Touch { fingerId = fingerId, position = position, framePosition = position, phase = TouchPhase.Began });
        }

        /// <summary>Moves a finger; deltaPosition is the move since the last frame.</summary>
        public static void TouchMove(int fingerId, Vector2 position)
        {
            int i = Input.touchList.FindIndex(x => x.fingerId == fingerId);
            if (i < 0) return;
            Touch t = Input.touchList[i];
            t.position = position;
            t.deltaPosition = position - t.framePosition;
            if (t.phase != TouchPhase.Began) t.phase = TouchPhase.Moved;
            Input.touchList[i] = t;
        }

        /// <summary>Lifts a finger; it shows as Ended in the next frame, then is gone.</summary>
        public static void TouchUp(int fingerId)
        {
            int i = Input.touchList.FindIndex(x => x.fingerId == fingerId);
            if (i < 0) return;
            Touch t = Input.touchList[i];
            t.phase = TouchPhase.Ended;
            Input.touchList[i] = t;
        }
    }
}
