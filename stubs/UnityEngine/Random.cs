// Stand-in for UnityEngine.Random (the Unity engine is not here): a seeded generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        static double Next() { return rng.NextDouble(); }

        public static float Range(float min, float max) { return min + (float)Next() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : min + (int)(Next() * (max - min)); }
    }
}
