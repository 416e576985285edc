// Stand-in for Unity's Random: a seeded pseudo-random generator with the engine's ranges
// (float Range includes max, int Range excludes it).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static float value => (float)_random.NextDouble();
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
    }
}
