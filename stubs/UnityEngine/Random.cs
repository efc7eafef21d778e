// Stands in for Unity's UnityEngine.Random: ranges from one seeded generator.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        internal static void Reset()
        {
            generator = new System.Random(0);
        }
    }
}
