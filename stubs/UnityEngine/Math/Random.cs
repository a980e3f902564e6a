// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
namespace UnityEngine
{
    /// <summary>
    /// Random numbers from one fixed-seed generator, so every run draws the same sequence.
    /// InitState re-seeds it.
    /// </summary>
    public static class Random
    {
        private const int DefaultSeed = 12345;
        private const int ValueSteps = 1 << 24;

        private static System.Random generator = new System.Random(DefaultSeed);

        /// <summary>Restarts the sequence from the given seed.</summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value => generator.Next(ValueSteps + 1) / (float)ValueSteps;

        /// <summary>An int from minInclusive up to but not including maxExclusive (minInclusive when they are equal).</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return generator.Next(minInclusive, maxExclusive);
            }
            if (maxExclusive == minInclusive)
            {
                return minInclusive;
            }
            // Bounds given the other way round: a value in (maxExclusive, minInclusive].
            return minInclusive - generator.Next(minInclusive - maxExclusive);
        }

        /// <summary>A float between minInclusive and maxInclusive, both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        /// <summary>A point picked uniformly inside the sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
