// Stand-in for the Unity engine: Mathf (float maths) and Random (the engine's shared random generator).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Ceil(float f)
        {
            return (float)Math.Ceiling(f);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }

        /// <summary>
        /// Internal in this stub, whereas Unity's Mathf.Clamp01 is public, so code outside this
        /// assembly cannot call it here.
        /// </summary>
        internal static float Clamp01(float value)
        {
            if (value < 0f)
            {
                return 0f;
            }
            return value > 1f ? 1f : value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
            {
                return target;
            }
            // Math.Sign throws ArithmeticException when target or current is NaN, where Unity's
            // Mathf.Sign gives -1 instead; and for equal inputs with a negative maxDelta,
            // Math.Sign gives 0 so this returns current, while Unity's Sign of 0 is 1 and moves by
            // maxDelta.
            return current + Math.Sign(target - current) * maxDelta;
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            // Reseeds a System.Random, so a given seed repeats its sequence within this stub but
            // never matches the numbers Unity's own generator gives for that seed.
            generator = new System.Random(seed);
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get
            {
                lock (generator)
                {
                    return generator.Next(0x1000001) / (float)0x1000000;
                }
            }
        }

        // Min included, max included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Min included, max excluded; min itself when they are equal; (max, min] when max < min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            lock (generator)
            {
                if (minInclusive < maxExclusive)
                {
                    return (int)(minInclusive + generator.NextInt64((long)maxExclusive - minInclusive));
                }
                return (int)(minInclusive - generator.NextInt64((long)minInclusive - maxExclusive));
            }
        }
    }
}
