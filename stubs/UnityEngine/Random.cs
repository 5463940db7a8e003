// Stand-in for UnityEngine.Random: a seedable pseudo-random source (System.Random underneath).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Source = new System.Random();
        static int s_Seed;

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Source = new System.Random(seed);
        }

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value { get { return (float)(s_Source.Next(0, 16777217) / 16777216.0); } }

        /// <summary>A float in [min, max] (both ends included).</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int in [min, max) (max excluded); min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            return s_Source.Next(min, max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * (float)System.Math.PI;
                float radius = (float)System.Math.Sqrt(value);
                return new Vector2(radius * (float)System.Math.Cos(angle), radius * (float)System.Math.Sin(angle));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = value * 2f * (float)System.Math.PI;
                float r = (float)System.Math.Sqrt(1f - z * z);
                return new Vector3(r * (float)System.Math.Cos(angle), r * (float)System.Math.Sin(angle), z);
            }
        }
    }
}
