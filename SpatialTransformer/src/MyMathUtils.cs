/*
 * Static math helpers: degree and radian conversion that wraps angles with the remainder operator,
 * random values in a range drawn from one shared generator, and 2D and squared 3D distances.
 */
using System;
using UnityEngine;
namespace SpatialTransformer
{
    public class MyMathUtils
    {
        public static double Degrees2Radians(double d)
        {
            // Reduces d into (-360, 360) before converting; C# % keeps the sign, so -370 becomes
            // -10, giving about -0.1745 radians.
            d %= 360;
            return (d * Math.PI) / 180;
        }
        public static double Rads(double d)
        {
            return Degrees2Radians(d);
        }
        public static double Radians2Degrees(double r)
        {
            // The result is wrapped the same way, so 7 radians (about 401.07 degrees) returns
            // about 41.07.
            return (r * 180 / Math.PI) % 360;
        }
        public static double Degs(double r)
        {
            return Radians2Degrees(r);
        }

        // One generator for every call, so rapid calls do not share a seed and repeat a value.
        private static readonly System.Random randomizer = new System.Random();

        public static double RandDoubleInRange(double lowerLimit, double upperLimit)
        {
            // Maps NextDouble's [0, 1) onto [lowerLimit, upperLimit); limits 2 and 4 with a draw
            // of 0.5 give 3.
            return lowerLimit + (randomizer.NextDouble() * (upperLimit - lowerLimit));
        }
        public static float RandFloatInRange(double lowerLimit, double upperLimit)
        {
            return (float)MyMathUtils.RandDoubleInRange(lowerLimit, upperLimit);
        }
        public static float Distance2D(float x1, float y1, float x2, float y2)
        {
            return (float)Math.Sqrt(Math.Pow(x1 - x2, 2.0) + Math.Pow(y1 - y2, 2.0));
        }
        /// <summary>
        /// No square root is taken, so (0,0,0) to (1,2,2) gives 9, not 3.
        /// </summary>
        public static float SquaredDistance3d(Vector3 from, Vector3 to)
        {
            return (float)(Math.Pow((from.x - to.x), 2.0) + Math.Pow((from.y - to.y), 2.0) + Math.Pow((from.z - to.z), 2.0));
        }

    }

}
