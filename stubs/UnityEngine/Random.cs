// Plain stand-in for the Unity engine (no rendering, no audio): UnityEngine.Random, a seedable
// generator (Engine.SetSeed) so that a run repeats.
namespace UnityEngine
{
    public static class Random
    {
        private static ulong s0;
        private static ulong s1;

        static Random()
        {
            InitState(1);
        }

        /// <summary>
        /// A seed gives this stub's own sequence (SplitMix-seeded xorshift128+), so a run repeats
        /// here, but the numbers differ from the ones Unity gives for the same seed.
        /// </summary>
        public static void InitState(int newSeed)
        {
            ulong z = (ulong)(uint)newSeed;
            s0 = SplitMix(ref z);
            s1 = SplitMix(ref z);
            if (s0 == 0 && s1 == 0)
            {
                s1 = 1;
            }
        }

        private static ulong SplitMix(ref ulong z)
        {
            z += 0x9E3779B97F4A7C15UL;
            ulong r = z;
            r = (r ^ (r >> 30)) * 0xBF58476D1CE4E5B9UL;
            r = (r ^ (r >> 27)) * 0x94D049BB133111EBUL;
            return r ^ (r >> 31);
        }

        private static ulong Next()
        {
            // xorshift128+
            ulong x = s0;
            ulong y = s1;
            s0 = y;
            x ^= x << 23;
            s1 = x ^ y ^ (x >> 17) ^ (y >> 26);
            return s1 + y;
        }

        private static uint NextUInt()
        {
            return (uint)(Next() >> 32);
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return (float)(NextUInt() / (double)uint.MaxValue); }
        }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int in [min, max): the top is excluded; min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            ulong span = (ulong)((long)max - min);
            return (int)(min + (long)(Next() % span));
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = v.sqrMagnitude;
                    if (sqr <= 1f && sqr > 1e-6f)
                    {
                        return v / Mathf.Sqrt(sqr);
                    }
                }
            }
        }

        /// <summary>A uniformly distributed random rotation.</summary>
        public static Quaternion rotation
        {
            get
            {
                double u1 = value, u2 = value, u3 = value;
                double a = System.Math.Sqrt(1 - u1), b = System.Math.Sqrt(u1);
                double t2 = 2 * System.Math.PI * u2, t3 = 2 * System.Math.PI * u3;
                return new Quaternion((float)(a * System.Math.Sin(t2)), (float)(a * System.Math.Cos(t2)),
                    (float)(b * System.Math.Sin(t3)), (float)(b * System.Math.Cos(t3)));
            }
        }
    }
}
