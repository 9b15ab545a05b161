// Stand-in for UnityEngine.Random (Unity engine): random numbers from one generator, seedable with InitState.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => (float)(generator.Next(0x1000001) / (double)0x1000000);

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>An int in [min, max): max is excluded; min when they are equal.</summary>
        public static int Range(int min, int max) =>
            min < max ? generator.Next(min, max) : min > max ? min - generator.Next(min - max) : min;

        /// <summary>A point spread evenly over the disc of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * 2.0 * System.Math.PI;
                double radius = System.Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
            }
        }
    }
}
