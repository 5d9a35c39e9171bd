/*
 * Converts coordinates between coordinate reference systems with ProjNet. The string overloads
 * turn each string into a coordinate system through getCRSFromString and hand off to the
 * ICoordinateSystem overloads. Those overloads build a transformation with
 * CoordinateTransformationFactory and apply its MathTransform. The list version builds that
 * transformation once and reuses it for every point. No state is kept between calls.
 */
using System.Collections.Generic;
using GeoAPI.CoordinateSystems;
using GeoAPI.CoordinateSystems.Transformations;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using UnityEngine;

public static partial class CRSTransformer
{
    public static double[] transformPoint(string sourceCRSString, string targetCRSString, double[] sourcePoint)
    {
        // Create source and target CRSs from strings
        var sourceCRS = getCRSFromString(sourceCRSString);
        var targetCRS = getCRSFromString(targetCRSString);

        // Create a coordinate transformation
        return transformPoint(sourceCRS, targetCRS, sourcePoint);
    }

    public static List<double[]> transformPointList(string sourceCRSString, string targetCRSString, List<double[]> sourcePointList)
    {
        // Create CRSs from string
        var sourceCRS = getCRSFromString(sourceCRSString);
        var targetCRS = getCRSFromString(targetCRSString);

        // Create a coordinate transformation
        return transformPointList(sourceCRS, targetCRS, sourcePointList);
    }

    public static double[] transformPoint(ICoordinateSystem sourceCRS, ICoordinateSystem targetCRS, double[] sourcePoint)
    {
        // A new factory and transformation are built on every call, so converting many points one
        // at a time repeats this work; transformPointList builds it only once.
        var transformFactory = new CoordinateTransformationFactory();
        var transformation = transformFactory.CreateFromCoordinateSystems(sourceCRS, targetCRS);
        return transformation.MathTransform.Transform(sourcePoint);
    }

    public static List<double[]> transformPointList(ICoordinateSystem sourceCRS, ICoordinateSystem targetCRS, List<double[]> sourcePointList)
    {
        // Create a coordinate transformation
        var transformFactory = new CoordinateTransformationFactory();
        var transformation = transformFactory.CreateFromCoordinateSystems(sourceCRS, targetCRS);
        var mathTransform = transformation.MathTransform;

        // Transform the point
        var tranformedPointsList = new List<double[]>();
        // Results are appended in input order, so index i of the returned list matches index i of
        // sourcePointList; an empty input gives an empty list.
        foreach (var t in sourcePointList)
        {
            tranformedPointsList.Add(mathTransform.Transform(t));
        }

        return tranformedPointsList;
    }
}
