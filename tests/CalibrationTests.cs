/*
 * Drives calibration through each of its modes by setting the scene's slider, checkboxes and
 * toggle collections and calling startCalibration, then checks the fitted transformation. Each
 * test calls Build first, so it works on a new scene. Manager and Mapped look up the
 * CalibrationManager by name on every use. A fit is judged through Mapped: a source coordinate
 * should land within a tolerance of the local position it was paired with.
 */
using System;
using System.Collections.Generic;
using Microsoft.MixedReality.Toolkit.UI;
using SpatialTransformer;
using UnityEngine;
using Xunit;
using static TestScene;

public class CalibrationTests
{
    static CalibrationManager Manager => Get<CalibrationManager>("CalibrationManager");

    /// <summary>
    /// Subtracts the manager's mean source point from a projected coordinate, converts the
    /// difference to a Vector3 and maps it with the fitted transformation's geo-to-local step; a
    /// good fit gives back the paired local position.
    /// </summary>
    static Vector3 Mapped(Vector3d geo) => Manager.helmertTransformation.TransformGeo2Local((geo - Manager.meanSourcePoints).ToVector3());

    [Fact]
    public void GpsCalibrationFitsTheWalkedSpheresToTheirFixes()
    {
        Build();
        Get<PinchSlider>("SquareLengthSlider").SliderValue = 0.2f;
        Get<StartCalibration>("StartCalibration").startCalibration();
        List<GameObject> spheres = Manager.calibration_spheres_list;
        Assert.Equal(4, spheres.Count);
        AssertNear(new Vector3(1.5f, -0.4f, 1.5f), spheres[0].transform.position, 1e-4f);
        Assert.False(Get<Interactable>("StartCalibrationButton").IsEnabled);

        // The site's north is 20 degrees off the device's z axis.
        double yaw = 20 * Math.PI / 180;
        var standing = new List<Vector3>();
        // Stands the user at each of the first three spheres at floor height and feeds a fix made
        // from that spot. The spot's x and z are turned by 20 degrees and added to a fixed easting
        // and northing, which are then converted to WGS84. For the first sphere at (1.5, 1.5),
        // with cos 0.9397 and sin 0.3420, that gives 2706.09 + 1.4095 + 0.5130 = 2708.0125 east
        // and 339384.28 - 0.5130 + 1.4095 = 339385.1765 north.
        for (int i = 0; i < 3; i++)
        {
            Vector3 position = new Vector3(spheres[i].transform.position.x, 0f, spheres[i].transform.position.z);
            double[] lonLat = CRSTransformer.transformPoint("EPSG31256", "WGS84", new[] {
                2706.09 + Math.Cos(yaw) * position.x + Math.Sin(yaw) * position.z,
                339384.28 - Math.Sin(yaw) * position.x + Math.Cos(yaw) * position.z });
            // The two converted values are passed in reverse order, with a height of 200.
            SetPhoneFix(lonLat[1], lonLat[0], 200.0);
            Calibrating calibrating = spheres[i].GetComponent<Calibrating>();
            // Collects a point every quarter second, so a sphere fills well within the run bound
            // of 12.
            calibrating.capturePointEveryXsecond = 0.25f;
            User.position = position;
            Assert.True(RunUntil(() => calibrating.pointCollected, 12));
            standing.Add(position);
            // After two spheres there is still no transformation, because a fit needs a third.
            if (i == 1)
            {
                Assert.Null(Manager.helmertTransformation);
                Assert.Equal("2 spheres collected, 2 remain", Text("CalibrationText"));
            }
        }
        // The third sphere is switched off once the fit is done.
        Assert.True(RunUntil(() => !spheres[2].activeSelf, 2));
        Assert.StartsWith("Calibrated with 3 points", Text("CalibrationText"));
        // Each spot the user stood on must map back within 5 cm.
        for (int i = 0; i < 3; i++)
            AssertNear(standing[i], Mapped(Manager.controlPointsSourceProjectedCRS[i]), 0.05f);
        // The fixes' height of 200 ends up as y of the projected control point.
        Assert.Equal(200.0, Manager.controlPointsSourceProjectedCRS[0].y, 1e-6);

        // Leaving the last sphere before it is done discards what it collected; the user leaves
        // right after a fix came in, before the next request a second later.
        Calibrating last = spheres[3].GetComponent<Calibrating>();
        User.position = new Vector3(spheres[3].transform.position.x, 0f, spheres[3].transform.position.z);
        // Waits for the first fix at the last sphere before the user walks away.
        Assert.True(RunUntil(() => last.GPSPoints.Count > 0, 7));
        User.position = Vector3.zero;
        Engine.Run(0.05f);
        // Leaving the sphere clears both the local and the GPS points and leaves the sphere
        // uncollected.
        Assert.Empty(last.localPoints);
        Assert.Empty(last.GPSPoints);
        Assert.False(last.pointCollected);
        Assert.Equal("Point collection not finished for sphere 4", Text("CalibrationText"));
    }

    [Fact]
    public void IndoorDebuggingFitsTheSpheresToFakeCoordinatesAtOnce()
    {
        // Indoor debugging calibrates at once with all four spheres and no walking.
        Build();
        Get<Interactable>("CheckBoxDebuggingIndoor").IsToggled = true;
        Get<StartCalibration>("StartCalibration").startCalibration();

        Assert.StartsWith("Calibrated with 4 points", Text("CalibrationText"));
        foreach (GameObject sphere in Manager.calibration_spheres_list)
        {
            Vector3 p = sphere.transform.position;
            // A sphere's fake coordinate is fakeOrigin plus its own local position, y included,
            // and it must map back within 1 cm.
            AssertNear(p, Mapped(Manager.fakeOrigin + new Vector3d(p.x, p.y, p.z)), 0.01f);
        }
    }

    [Fact]
    public void FakeCoordinatesStandInForTheFixesOfCollectedSpheres()
    {
        Build();
        Get<Interactable>("CheckBoxFakeCoords").IsToggled = true;
        Get<StartCalibration>("StartCalibration").startCalibration();
        // Each sphere gets two local points, its offset plus and minus (1, 1, 1). For sphere 0
        // these are (2, 1, 3) and (0, -1, 1), whose mean is (1, 0, 2).
        var offsets = new[] { new Vector3(1, 0, 2), new Vector3(-2, 0.5f, 1), new Vector3(0.5f, 0, -3) };
        for (int i = 0; i < 3; i++)
        {
            Calibrating calibrating = Manager.calibration_spheres_list[i].GetComponent<Calibrating>();
            calibrating.localPoints.Add(DateTime.UtcNow, offsets[i] + Vector3.one);
            calibrating.localPoints.Add(DateTime.UtcNow.AddSeconds(1), offsets[i] - Vector3.one);
            calibrating.pointCollected = true;
        }
        // Called directly here, so no frames run before the fit.
        Manager.setTransformation();

        // The first control point is fakeOrigin plus sphere 0's mean point, so its x is
        // fakeOrigin.x + 1.
        Assert.Equal(Manager.fakeOrigin.x + 1, Manager.controlPointsSourceProjectedCRS[0].x, 1e-4);
        AssertNear(offsets[2], Mapped(Manager.fakeOrigin + new Vector3d(0.5, 0, -3)), 0.01f);
    }

    [Fact]
    public void FixedSpheresArePairedWithTheirMarkersByName()
    {
        Build();
        var start = Get<StartCalibration>("StartCalibration");
        // The fixed spheres are added before the calibration type is switched to index 1.
        start.addFixedPointCalibrationSpheres();
        Get<InteractableToggleCollection>("CalibrationType").CurrentIndex = 1;
        start.startCalibration();

        Assert.StartsWith("Calibrated with 4 points", Text("CalibrationText"));
        // The red and blue spheres must land on their own markers, not on each other's.
        AssertNear(GameObject.Find("fixed_sphere_red").transform.position, Mapped(Manager.markerRed), 0.01f);
        AssertNear(GameObject.Find("fixed_sphere_blue").transform.position, Mapped(Manager.markerBlue), 0.01f);
        // Reading material gives the renderer's own copy, which must carry the blue set on the
        // blue sphere.
        Assert.Equal(Color.blue, GameObject.Find("fixed_sphere_blue").GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void LocatedAnchorsCalibrateFromThreeOn()
    {
        Build();
        Get<InteractableToggleCollection>("CalibrationType").CurrentIndex = 2;
        // Destroying Anchor3 leaves two located anchors, one short of a fit.
        UnityEngine.Object.Destroy(Scene.Objects["Anchor3"]);
        Get<StartCalibration>("StartCalibration").startCalibration();
        Assert.Null(Manager.helmertTransformation);
        Assert.Equal("2 anchors located, 3 are needed", Text("CalibrationText"));

        var anchor = new GameObject("Anchor4").AddComponent<GeoAnchorScript>();
        anchor.transform.position = new Vector3(-1, 0, -2);
        // The new anchor's source coordinate is fakeOrigin plus its local position, so a correct
        // fit maps it straight back.
        anchor.SourceGeoCoordinateProj = Manager.fakeOrigin + new Vector3d(-1, 0, -2);
        Get<StartCalibration>("StartCalibration").startCalibration();
        AssertNear(anchor.transform.position, Mapped(anchor.SourceGeoCoordinateProj), 0.01f);
    }
}
