// Stand-in for UnityEngine's Random: a seeded generator (System.Random); int Range excludes max, float Range includes it.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_aRandom = new System.Random();

        public static void InitState(int seed) { s_aRandom = new System.Random(seed); }

        // [0, 1] inclusive of both ends
        public static float value => s_aRandom.Next(0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (min < max) return min + s_aRandom.Next(max - min);
            if (min == max) return min;
            return max + 1 + s_aRandom.Next(min - max); // reversed bounds: (max, min]
        }
    }
}
