// Stand-in for the engine's Mathf: the float helpers the scripts call.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        /// <summary>The smallest positive float.</summary>
        public const float Epsilon = float.Epsilon;

        /// <summary>Rounds half to even, as the engine does (2.5 gives 2).</summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Ceil(float f) => (float)Math.Ceiling(f);

        public static float Abs(float f) => Math.Abs(f);
    }
}
