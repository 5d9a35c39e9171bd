/*
 * Holds an X/Y coordinate pair tagged with the CrsString it is expressed in, which
 * RealToRealCoordinateTransformer reads and returns re-tagged with the target CRS.
 */
namespace dll_1
{
    public class Point2D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public CrsString CRS { get; set; }

        public Point2D(double X, double Y, CrsString CRS)
        {
            this.X = X;
            this.Y = Y;
            this.CRS = CRS;
        }

        /// <summary>
        /// Order is X then Y, matching the array the transformer passes to the ProjNet math
        /// transform.
        /// </summary>
        public double[] ToDoubleArray()
        {
            return new double[] { this.X, this.Y };
        }

        public override string ToString()
        {
            return "X:" + this.X.ToString() + ", Y:" + this.Y.ToString() + ", CRS:" + this.CRS.ToString();
        }


    }
}
