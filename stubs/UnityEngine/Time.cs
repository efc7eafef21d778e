// Stands in for Unity's UnityEngine.Time: the engine clock, advancing a fixed 1/60 s each frame;
// realtimeSinceStartup is wall-clock time, as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        private static float levelLoadTime;
        private static System.Diagnostics.Stopwatch realtime = System.Diagnostics.Stopwatch.StartNew();

        public static float deltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = FrameSeconds;

        public static float time { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)realtime.Elapsed.TotalSeconds; }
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
            realtime = System.Diagnostics.Stopwatch.StartNew();
            fixedDeltaTime = FrameSeconds;
        }
    }
}
