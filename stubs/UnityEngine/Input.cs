// Stands in for Unity's UnityEngine.Input: the device has no keyboard; the host's `back` presses the escape key
// for one frame (its `key NAME` the key named, as an editor's keyboard), and its `touch` puts a finger on the screen for one frame (the touches of that frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static KeyCode keyRequested;
        private static KeyCode keyDown;
        private static List<Touch> touchesRequested = new List<Touch>();
        private static List<Touch> touches = new List<Touch>();

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static DeviceOrientation deviceOrientation
        {
            get { return DeviceOrientation.LandscapeLeft; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touches.Count)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && key == keyDown;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        internal static void PressKey(KeyCode key)
        {
            keyRequested = key;
        }

        internal static void Touch(Vector2 position, TouchPhase phase)
        {
            touchesRequested.Add(new Touch { position = position, phase = phase });
        }

        internal static void BeginFrame()
        {
            keyDown = keyRequested;
            keyRequested = KeyCode.None;
            List<Touch> current = touches;
            touches = touchesRequested;
            touchesRequested = current;
            touchesRequested.Clear();
        }
    }
}
