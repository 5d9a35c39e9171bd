/*
 * Transforms points between coordinate reference systems with ProjNet. The string overloads turn
 * both CRS strings into ICoordinateSystem objects through getCRSFromString and then hand off to
 * the object overloads. Those overloads build the source-to-target transformation and apply its
 * MathTransform.
 */
using GeoAPI;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.CoordinateSystems;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using System.Collections.Generic;

namespace CRSConverter
{
    public static partial class CRSTransformer
    {
        /// <summary>
        /// Both strings are converted on every call, so repeated single-point calls pay the
        /// conversion and setup cost each time.
        /// </summary>
        public static double[] transformPoint(string sourceCRSString, string targetCRSString, double[] sourcePoint)
        {
            ICoordinateSystem sourceCRS = getCRSFromString(sourceCRSString);
            ICoordinateSystem targetCRS = getCRSFromString(targetCRSString);
           
            return transformPoint(sourceCRS, targetCRS, sourcePoint);
        }

        public static List<double[]> transformPointList(string sourceCRSString, string targetCRSString, List<double[]> sourcePointList)
        {
            ICoordinateSystem sourceCRS = getCRSFromString(sourceCRSString);
            ICoordinateSystem targetCRS = getCRSFromString(targetCRSString);

            return transformPointList(sourceCRS, targetCRS, sourcePointList);
        }

        public static double[] transformPoint(ICoordinateSystem sourceCRS, ICoordinateSystem targetCRS, double[] sourcePoint)
        {

            CoordinateTransformationFactory ctfac = new CoordinateTransformationFactory();
            // The argument order fixes the direction: points go from sourceCRS into targetCRS.
            ICoordinateTransformation trans = ctfac.CreateFromCoordinateSystems(sourceCRS, targetCRS);

            return trans.MathTransform.Transform(sourcePoint);
        }

        public static List<double[]> transformPointList(ICoordinateSystem sourceCRS, ICoordinateSystem targetCRS, List<double[]> sourcePointList)
        {

            // The transformation is built once and reused for every point in the list. An empty
            // list returns an empty list.
            CoordinateTransformationFactory ctfac = new CoordinateTransformationFactory();
            ICoordinateTransformation trans = ctfac.CreateFromCoordinateSystems(sourceCRS, targetCRS);
            List<double[]> transformedPointList = new List<double[]>();

            foreach(double[] point in sourcePointList)
            {
                // Results are added in input order, so index i of the output matches index i of
                // the input.
                transformedPointList.Add(trans.MathTransform.Transform(point));
            }

            return transformedPointList;
        }

    }
}
