// Stands in for Unity's UnityEngine.Screen: a 1280x720 landscape device screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static float dpi
        {
            get { return 320f; }
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
