// Stands in for Unity's UnityEngine.Time: the engine clock, advancing a fixed 1/60 s each frame.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        private static float levelLoadTime;

        public static float deltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = FrameSeconds;

        public static float time { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return time; }
        }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameSeconds;
            time += FrameSeconds;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }

        internal static void Reset()
        {
            frameCount = 0;
            deltaTime = 0f;
            time = 0f;
            levelLoadTime = 0f;
            fixedDeltaTime = FrameSeconds;
        }
    }
}
