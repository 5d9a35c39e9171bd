/*
 * Tests the coordinate libraries without a scene: CRSTransformer with labels and a WKT string, the
 * two-way WGS84/UTM transformer, the Helmert fit and the angle helpers. Most checks are round
 * trips, where a point goes out and back and must return within a much tighter tolerance than the
 * forward result.
 */
using System;
using System.Collections.Generic;
using CRSConverter;
using dll_1;
using Meta.Numerics.Matrices;
using SpatialTransformer;
using UnityEngine;
using Xunit;

public class CRSTransformerTests
{
    /// <summary>
    /// WKT for UTM zone 33 north on WGS 84. transformPointList accepts it in place of a label, on
    /// either side.
    /// </summary>
    const string Utm33Wkt = "PROJCS[\"WGS 84 / UTM zone 33N\",GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",15],PARAMETER[\"scale_factor\",0.9996],PARAMETER[\"false_easting\",500000],PARAMETER[\"false_northing\",0],UNIT[\"metre\",1]]";

    [Fact]
    public void PointGoesToGaussKruegerEastAndBack()
    {
        // Points are given longitude first, latitude second. The forward result is pinned to half
        // a metre, and the return to 1e-6 degrees.
        double[] gk = CRSTransformer.transformPoint("WGS84", "EPSG31256", new[] { 16.36853359, 48.192867244 });
        Assert.Equal(2706.1, gk[0], 0.5);
        Assert.Equal(339384.3, gk[1], 0.5);

        double[] back = CRSTransformer.transformPoint("EPSG31256", "WGS84", gk);
        Assert.Equal(16.36853359, back[0], 1e-6);
        Assert.Equal(48.192867244, back[1], 1e-6);
    }

    [Fact]
    public void ListGoesToWktSystemAndBackInOrder()
    {
        var points = new List<double[]> { new[] { 16.36853359, 48.192867244 }, new[] { 16.0, 48.0 } };
        List<double[]> utm = CRSTransformer.transformPointList("WGS84", Utm33Wkt, points);
        Assert.Equal(601704.3, utm[0][0], 0.5);
        Assert.Equal(5338642.4, utm[0][1], 0.5);
        // The second point lies further south, so a smaller northing shows the output keeps the
        // input order.
        Assert.True(utm[1][1] < utm[0][1]);

        List<double[]> back = CRSTransformer.transformPointList(Utm33Wkt, "WGS84", utm);
        Assert.Equal(16.0, back[1][0], 1e-7);
        Assert.Equal(48.0, back[1][1], 1e-7);
        // An empty input list gives an empty result rather than an error.
        Assert.Empty(CRSTransformer.transformPointList("WGS84", "EPSG31256", new List<double[]>()));
    }

    [Fact]
    public void UnknownLabelThrows()
    {
        // Any exception type passes; the test only checks that the unknown label fails.
        Assert.ThrowsAny<Exception>(() => CRSTransformer.transformPoint("WGS84", "EPSG99999", new[] { 16.0, 48.0 }));
    }
}

public class RealToRealCoordinateTransformerTests
{
    [Fact]
    public void WgsToUtmAndBack()
    {
        // The returned Point2D carries the target CRS as well as the converted coordinates.
        Point2D utm = RealToRealCoordinateTransformer.Transform2DPointWGSOrUTM(CrsString.WGS84, CrsString.UTM33_N, new Point2D(16.36853359, 48.192867244, CrsString.WGS84));
        Assert.Equal(601704, utm.X, 1.0);
        Assert.Equal(5338642, utm.Y, 1.0);
        Assert.Equal(CrsString.UTM33_N, utm.CRS);

        Point2D wgs = RealToRealCoordinateTransformer.Transform2DPointWGSOrUTM(CrsString.UTM33_N, CrsString.WGS84, utm);
        Assert.Equal(16.36853359, wgs.X, 1e-7);
        Assert.Equal(48.192867244, wgs.Y, 1e-7);
    }

    [Fact]
    public void ListUsesTheNamedZone()
    {
        var points = new List<Point2D> { new Point2D(9.0, 48.0, CrsString.WGS84), new Point2D(10.0, 48.0, CrsString.WGS84) };
        List<Point2D> utm = RealToRealCoordinateTransformer.Transform2DPointWGSOrUTMList(CrsString.WGS84, CrsString.UTM32_N, points);
        // 9 degrees east is zone 32's central meridian, so it lands on the false easting.
        Assert.Equal(500000, utm[0].X, 0.01);
        // One degree east of the central meridian at 48 degrees north is about 74.5 km, so the
        // easting must exceed 574000.
        Assert.True(utm[1].X > 574000);

        List<Point2D> wgs = RealToRealCoordinateTransformer.Transform2DPointWGSOrUTMList(CrsString.UTM32_N, CrsString.WGS84, utm);
        Assert.Equal(10.0, wgs[1].X, 1e-7);
    }

    [Fact]
    public void NeitherOrBothSidesWgs84Throws()
    {
        // WGS84 must be on exactly one side. UTM to UTM throws with a message naming WGS84, and
        // WGS84 to WGS84 throws as well.
        var ex = Assert.Throws<Exception>(() => RealToRealCoordinateTransformer.Transform2DPointWGSOrUTM(CrsString.UTM32_N, CrsString.UTM33_N, new Point2D(1, 2, CrsString.UTM32_N)));
        Assert.Contains("WGS84", ex.Message);
        Assert.Throws<Exception>(() => RealToRealCoordinateTransformer.Transform2DPointWGSOrUTM(CrsString.WGS84, CrsString.WGS84, new Point2D(16, 48, CrsString.WGS84)));
    }
}

public class HelmertTransformationTests
{
    [Fact]
    public void FitRecoversScaleRotationAndShift()
    {
        var geo = new List<Vector3d> { new Vector3d(2700, 200, 339380), new Vector3d(2712, 200.5, 339381), new Vector3d(2711, 201, 339393), new Vector3d(2699, 200.2, 339391) };
        // Known parameters are set up here. GetTransformationParameters must return them in this
        // order: scale, three rotations, three shifts.
        var known = new HelmertTransformation { _scaleFactor = 0.98, _translationVector = new ColumnVector(new double[] { 4, -1.5, 2 }) };
        known._rotationVector = new ColumnVector(new double[] { 2, 30, -1.5 });
        // No local points are given. The prepared geographic points are still filled in, reduced
        // by their mean, as the later check that subtracts meanGeographic relies on. The known
        // transform maps them to exact local points.
        known.PrepareTransformation(new List<Vector3>(), geo);
        var local = known._sourceGeographicObservationPoints.ConvertAll(g => known.TransformGeo2Local(g.ToVector3()));

        var helmert = new HelmertTransformation();
        helmert.PrepareTransformation(local, geo);
        // Calls run in the order PrepareTransformation, ComputeApproximateSolution, then
        // CalculateParameters.
        helmert.ComputeApproximateSolution();
        helmert.CalculateParameters();

        var p = helmert.GetTransformationParameters();
        Assert.Equal(0.98, p[0], 1e-4);
        Assert.Equal(2, p[1], 0.01);
        Assert.Equal(30, p[2], 0.01);
        Assert.Equal(-1.5, p[3], 0.01);
        Assert.Equal(4, p[4], 0.001);
        Assert.Equal(-1.5, p[5], 0.001);
        Assert.Equal(2, p[6], 0.001);
        Assert.True(helmert.HAcc < 0.01);

        Vector3 mapped = helmert.TransformGeo2Local((geo[2] - helmert.meanGeographic).ToVector3());
        Assert.True((mapped - local[2]).magnitude < 0.01f);
        // With true, the result is compared against the unreduced geographic point, so the mean is
        // added back.
        Vector3d back = helmert.TransformLocal2Geo(local[2], true);
        Assert.Equal(geo[2].x, back.x, 0.01);
        Assert.Equal(geo[2].y, back.y, 0.01);
        Assert.Equal(geo[2].z, back.z, 0.01);
    }

    [Fact]
    public void CoincidentPointsLeaveTheApproximateSolution()
    {
        // Three identical points give nothing to fit. Scale and the first shift are expected to
        // stay at 1.
        var geo = new List<Vector3d> { new Vector3d(1, 2, 3), new Vector3d(1, 2, 3), new Vector3d(1, 2, 3) };
        var local = new List<Vector3> { new Vector3(1, 1, 1), new Vector3(1, 1, 1), new Vector3(1, 1, 1) };
        var helmert = new HelmertTransformation();
        helmert.PrepareTransformation(local, geo);
        helmert.ComputeApproximateSolution();
        helmert.CalculateParameters();

        var p = helmert.GetTransformationParameters();
        Assert.Equal(1, p[0]);
        Assert.Equal(1, p[4]);
    }

    [Fact]
    public void AngleConversionsKeepTheSign()
    {
        // -370 degrees gives the radians of -10 degrees, about -0.17453, and 7 radians gives 41.07
        // degrees, the degrees of 7 - 2π. Both results wrap into one turn and keep the sign.
        Assert.Equal(-0.17453, MyMathUtils.Degrees2Radians(-370), 1e-5);
        Assert.Equal(Math.PI, MyMathUtils.Rads(180), 1e-12);
        Assert.Equal(41.0705, MyMathUtils.Radians2Degrees(7), 1e-4);
        Assert.Equal(-90, MyMathUtils.Degs(-Math.PI / 2), 1e-9);
        // The 3-4-5 right triangle gives 5. SquaredDistance3d returns 9 for points 3 apart,
        // because it does not take the root.
        Assert.Equal(5, MyMathUtils.Distance2D(0, 0, 3, 4), 1e-6);
        Assert.Equal(9, MyMathUtils.SquaredDistance3d(new Vector3(1, 2, 3), new Vector3(1, 5, 3)), 1e-6);
    }
}
