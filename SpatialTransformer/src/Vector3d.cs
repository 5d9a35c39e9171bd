/*
 * A double-precision 3D point with component-wise addition and subtraction, so offsets can be
 * applied to large projected coordinates before narrowing to float.
 */
namespace SpatialTransformer
{
    /// <summary>
    /// A double-precision 3D point, for projected coordinates whose large values lose detail in
    /// float.
    /// </summary>
    public struct Vector3d
    {
        public double x;
        public double y;
        public double z;

        public Vector3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3d operator +(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3d operator -(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>
        /// Each component is cast to float on its own: a northing of 339384.28 lies between 2^18
        /// and 2^19, where float steps are 1/32, so it becomes 339384.28125.
        /// </summary>
        public UnityEngine.Vector3 ToVector3()
        {
            return new UnityEngine.Vector3((float)x, (float)y, (float)z);
        }
    }
}
