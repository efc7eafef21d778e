// Stands in for Unity's UnityEngine.Input: the device has no keyboard or touches; the host's `back` presses
// the escape key for one frame.
namespace UnityEngine
{
    public static class Input
    {
        private static bool escapeRequested;
        private static bool escapeDown;

        public static int touchCount
        {
            get { return 0; }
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
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && escapeDown;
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

        internal static void PressEscape()
        {
            escapeRequested = true;
        }

        internal static void BeginFrame()
        {
            escapeDown = escapeRequested;
            escapeRequested = false;
        }
    }
}
