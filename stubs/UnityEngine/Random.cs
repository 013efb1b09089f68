// Stand-in for UnityEngine.Random (Unity engine, not available here).
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The seed is fixed, so every run repeats the sequence; Unity seeds randomly at startup.
        /// </summary>
        private static System.Random s_Rng = new System.Random(12345);

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        // Uniform in [0, 1], both ends included.
        public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return s_Rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }
    }
}
