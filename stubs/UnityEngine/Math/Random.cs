// Stand-in for Unity's UnityEngine.Random: a seedable xorshift128 generator (InitState, state, Range, value, shapes, ColorHSV).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Has no state property for saving and restoring the generator, and no insideUnitCircle,
    /// insideUnitSphere, onUnitSphere or rotation, unlike Unity's Random. The only way to replay a
    /// sequence here is to reseed it with InitState.
    /// </summary>
    public static class Random
    {
        [Serializable, JsonObject(MemberSerialization.Fields)]
        public struct State
        {
            internal uint s0, s1, s2, s3;
        }

        private static State s = Seeded(Environment.TickCount);

        private static State Seeded(int seed)
        {
            // Fill the state from the seed with a simple multiplicative sequence (never all zero).
            var st = new State();
            uint x = unchecked((uint)seed);
            st.s0 = x;
            st.s1 = x = unchecked(1812433253u * x + 1u);
            st.s2 = x = unchecked(1812433253u * x + 1u);
            st.s3 = unchecked(1812433253u * x + 1u);
            if ((st.s0 | st.s1 | st.s2 | st.s3) == 0) st.s0 = 1;
            return st;
        }

        public static void InitState(int seed) { s = Seeded(seed); }

        private static uint NextUInt()
        {
            uint t = s.s0 ^ (s.s0 << 11);
            s.s0 = s.s1; s.s1 = s.s2; s.s2 = s.s3;
            s.s3 = s.s3 ^ (s.s3 >> 19) ^ t ^ (t >> 8);
            return s.s3;
        }

        // In [0, 1], both ends included.
        public static float value => (NextUInt() & 0x7FFFFF) / (float)0x7FFFFF;

        // Float range: both ends included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Int range: max excluded (returns min when max <= min, swapping when min > max as Unity does).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + (long)(NextUInt() % (ulong)((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(NextUInt() % (ulong)((long)minInclusive - maxExclusive)));
        }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax) =>
            ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) =>
            ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float sat = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color c = Color.HSVToRGB(h, sat, v, true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
