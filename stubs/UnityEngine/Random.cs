// Stand-in for the Unity engine's Random: one shared System.Random; setting Random.seed (as in
// Unity 4) restarts the sequence, so a seeded run repeats.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_Rng = new System.Random(value);
            }
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
        }

        /// <summary>An int in [min, max); min when the two are equal; (max, min] when max is below min.</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return s_Rng.Next(min, max);
            }
            if (min == max)
            {
                return min;
            }
            return max + 1 + s_Rng.Next(min - max);
        }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
