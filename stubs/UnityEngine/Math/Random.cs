// Stand-in for the Unity engine's Random: a seeded pseudo-random source.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();

        // Minimum inclusive, maximum inclusive.
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (maxInclusive - minInclusive) * (float)s_Random.NextDouble();

        // Minimum inclusive, maximum exclusive; an empty range gives the minimum.
        public static int Range(int minInclusive, int maxExclusive)
            => maxExclusive > minInclusive ? s_Random.Next(minInclusive, maxExclusive) : minInclusive;
    }
}
