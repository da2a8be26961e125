// Stand-in for Unity's Random: seedable (InitState), Range int exclusive / float inclusive.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Fixed seed 0 here, unlike Unity's random startup seed.
        /// </summary>
        static System.Random s_rng = new System.Random(0);

        public static void InitState(int seed) => s_rng = new System.Random(seed);
        public static float value => (float)s_rng.NextDouble();
        public static int Range(int min, int max) => max > min ? s_rng.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)s_rng.NextDouble() * (max - min);
        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = value * 2f * Mathf.PI, r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }
    }
}
