using System;
using System.Collections.Generic;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using GeoAPI.CoordinateSystems.Transformations;


namespace dll_1
{
    public enum CrsString
    {
        WGS84, UTM33_N, UTM32_N
    }
    public class RealToRealCoordinateTransformer
    {


        /// <summary>
        /// Transform a 2D point between WGS84 and a UTM zone.
        /// <para>Either fromCRS or toCRS must be WGS84.</para>
        /// </summary>
        /// <param name="toBeTransformed">The point to transform.</param>
        /// <returns>The transformed point in toCRS.</returns>
        public static Point2D Transform2DPointWGSOrUTM(CrsString fromCRS, CrsString toCRS, Point2D toBeTransformed)
        {
            GeoAPI.CoordinateSystems.IGeographicCoordinateSystem WGS84 = GeographicCoordinateSystem.WGS84;
            ProjNet.CoordinateSystems.Transformations.CoordinateTransformationFactory ctFac = new CoordinateTransformationFactory();

            // When both sides are WGS84 this branch runs and CreateUTM fails on "WGS84", so the
            // else never sees that case.
            if (fromCRS == CrsString.WGS84)
            {
                GeoAPI.CoordinateSystems.IProjectedCoordinateSystem UTM = CreateUTM(toCRS);
                GeoAPI.CoordinateSystems.Transformations.ICoordinateTransformation t = ctFac.CreateFromCoordinateSystems(WGS84, UTM);
                double[] p = t.MathTransform.Transform(toBeTransformed.ToDoubleArray());
                return new Point2D(p[0], p[1], toCRS);
            }
            else if (toCRS == CrsString.WGS84)
            {
                GeoAPI.CoordinateSystems.IProjectedCoordinateSystem UTM = CreateUTM(fromCRS);
                GeoAPI.CoordinateSystems.Transformations.ICoordinateTransformation t = ctFac.CreateFromCoordinateSystems(UTM, WGS84);
                double[] p = t.MathTransform.Transform(toBeTransformed.ToDoubleArray());
                // The result is tagged with toCRS, not the source point's own CRS, which is never
                // checked against fromCRS.
                return new Point2D(p[0], p[1], toCRS);
            }
            else
            {
                throw new Exception("Either fromCRS or toCRS must be 'WGS84'");
            }
        }


        /// <summary>
        /// Transform a list of 2D points between WGS84 and a UTM zone.
        /// <para>Either fromCRS or toCRS must be WGS84.</para>
        /// </summary>
        /// <param name="toBeTransformedList">The points to transform.</param>
        /// <returns>The transformed points in toCRS.</returns>
        public static List<Point2D> Transform2DPointWGSOrUTMList(CrsString fromCRS, CrsString toCRS, List<Point2D> toBeTransformedList)
        {
            List<Point2D> tfCoOrds_list = new List<Point2D>();
            foreach (Point2D p2D in toBeTransformedList)
            {
                // Each point builds a new factory and transformation; one failing point throws and
                // discards the whole list. A null list throws, an empty one returns empty.
                tfCoOrds_list.Add(Transform2DPointWGSOrUTM(fromCRS, toCRS, p2D));
            }
            return tfCoOrds_list;
        }

        public static GeoAPI.CoordinateSystems.IProjectedCoordinateSystem CreateUTM(CrsString CRSstring)
        {
            string CRS = CRSstring.ToString();
            if (!CRS.StartsWith("UTM"))
                throw new Exception("'" + CRS + "' is not a UTM zone");
            // Only enum names ending in "N" give the northern hemisphere.
            bool IS_NORTH = CRS.EndsWith("N");
            // "UTM33_N" splits to "UTM33", and Substring(3) leaves "33".
            int ZONE_NUMBER = Convert.ToInt16(CRS.Split('_')[0].Substring(3));
            return ProjNet.CoordinateSystems.ProjectedCoordinateSystem.WGS84_UTM(ZONE_NUMBER, IS_NORTH);
        }
    }
}
