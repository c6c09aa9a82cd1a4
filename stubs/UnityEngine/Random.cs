// Stand-in for UnityEngine's Random: a process-wide System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        // min inclusive, max exclusive; max <= min gives min.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            float t = (float)(rng.Next(0, 0x1000001) / (double)0x1000000);
            return min + (max - min) * t;
        }
    }
}
