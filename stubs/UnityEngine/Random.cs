// Stand-in for UnityEngine.Random (the Unity engine is not here): a seeded generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public struct State { internal int seed; internal int draws; }

        static int seed, draws;

        public static void InitState(int s) { seed = s; draws = 0; rng = new System.Random(s); }

        public static State state
        {
            get { return new State { seed = seed, draws = draws }; }
            set { InitState(value.seed); for (int i = 0; i < value.draws; i++) Next(); }
        }

        static double Next() { draws++; return rng.NextDouble(); }

        public static float value { get { return (float)Next(); } }
        public static float Range(float min, float max) { return min + (float)Next() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : min + (int)(Next() * (max - min)); }
        public static Vector3 insideUnitSphere { get { Vector3 v; do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f); return v; } }
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
