// Stand-in for UnityEngine.Random: Range (int: max exclusive, float: max inclusive) and value,
// drawn from one System.Random. InitState reseeds it (for the host and tests).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) => s_Rng = new System.Random(seed);

        public static float value => (float)s_Rng.NextDouble();

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            return minInclusive < maxExclusive ? s_Rng.Next(minInclusive, maxExclusive) : s_Rng.Next(maxExclusive + 1, minInclusive + 1);
        }
    }
}
