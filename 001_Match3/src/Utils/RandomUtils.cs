using System.Collections.Generic;

namespace Utils
{
    public static class RandomUtils
    {
        /// <summary>Shuffles the list in place (Fisher-Yates) with the given generator.</summary>
        public static void Shuffle<T>(this IList<T> list, IRandom random)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = random.NextRange(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }

        /// <summary>An integer in [min, max).</summary>
        public static int RandomFromRange(IRandom random, int min, int max)
        {
            return random.NextRange(min, max);
        }

        /// <summary>A float in [min, max).</summary>
        public static float RandomFromRange(IRandom random, float min, float max)
        {
            return min + (float) random.NextDouble() * (max - min);
        }

        /// <summary>A key picked with the chance of its weight among all weights.</summary>
        public static T GetRandomWithWeight<T>(this IRandom random, IDictionary<T, float> weights)
        {
            float sum = 0f;
            foreach (var pair in weights)
                sum += pair.Value;

            float roll = RandomFromRange(random, 0f, sum);
            T last = default(T);
            foreach (var pair in weights)
            {
                if (pair.Value <= 0f)
                    continue;
                last = pair.Key;
                if (roll < pair.Value)
                    return pair.Key;
                roll -= pair.Value;
            }
            return last;
        }

        /// <summary>True with the given chance (0..1).</summary>
        public static bool GetBoolRandom(this IRandom random, float chance)
        {
            return random.NextDouble() < chance;
        }

        /// <summary>A random element of the list, by the given generator.</summary>
        public static T GetRandomElement<T>(this IRandom random, IList<T> list)
        {
            return list[random.NextRange(0, list.Count)];
        }

        /// <summary>A random element of the list, by the engine's random generator.</summary>
        public static T GetRandomElement<T>(IList<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
