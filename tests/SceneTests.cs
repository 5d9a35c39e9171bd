/*
 * Loads scenes on a built, indoor-calibrated app and checks where columns and facades land and how
 * they look. The helpers pick a scene index and load it with one engine step. Expected positions
 * are computed by converting latitude and longitude to EPSG31256 and subtracting the calibration's
 * fake origin.
 */
using Microsoft.MixedReality.Toolkit.UI;
using SpatialTransformer;
using UnityEngine;
using Xunit;
using static TestScene;

public class SceneFromFileTests
{
    /// <summary>
    /// Indoor calibration: local = projected - fake origin, and the first control point's height
    /// is the fake origin's less the spheres' 0.4 m.
    /// </summary>
    static Vector3d CalibrateIndoors()
    {
        Get<Interactable>("CheckBoxDebuggingIndoor").IsToggled = true;
        Get<StartCalibration>("StartCalibration").startCalibration();
        return Get<CalibrationManager>("CalibrationManager").fakeOrigin;
    }

    static void LoadScene(int index)
    {
        // LoadScene takes the scene from the selector's CurrentIndex. The frame step lets the
        // loaded objects reach their final positions before they are read.
        Get<InteractableToggleCollection>("SceneSelector").CurrentIndex = index;
        Get<GeoObjectsManager>("GeoObjectsManager").LoadScene();
        Engine.Step();
    }

    static Vector3 Local(Vector3d origin, double latitude, double longitude, double height)
    {
        double[] en = CRSTransformer.transformPoint("WGS84", "EPSG31256", new[] { longitude, latitude });
        // Easting becomes x, height y and northing z. Subtracting in double before the float cast
        // keeps centimetre precision on six-figure coordinates.
        return new Vector3((float)(en[0] - origin.x), (float)(height - origin.y), (float)(en[1] - origin.z));
    }

    [Fact]
    public void LoadSceneBeforeCalibrationSaysNotCalibrated()
    {
        Build();
        LoadScene(0);
        // Without a Helmert transformation, LoadScene reports through the dialog text and Gusshaus
        // is not created.
        Assert.Equal("Not calibrated! Helmert transformation null! ", Text("DialogWithUserText"));
        Assert.Null(GameObject.Find("Gusshaus"));
    }

    [Fact]
    public void ColumnsAndFacadesStandWhereTheTransformationMapsThem()
    {
        Build();
        Vector3d origin = CalibrateIndoors();
        LoadScene(0);

        // Heights relative to the calibration: 199.6 + ground 17 - 17 - 1.8, lifted by half the
        // column's 40 m.
        GameObject column = GameObject.Find("Gusshaus");
        AssertNear(Local(origin, 48.1934068, 16.3690727, 197.8) + new Vector3(0, 20, 0), column.transform.position, 0.05f);
        // Columns are scaled 5 by 41 by 5 and coloured red.
        Assert.Equal(new Vector3(5, 41, 5), column.transform.localScale);
        Assert.Equal(Color.red, column.GetComponent<Renderer>().material.color);
        Assert.NotNull(GameObject.Find("Paulanerkirche"));

        // Two polygons of one face joined; vertex (E0+20, N0+30, H 17) at 197.8 - 200.
        GameObject front = GameObject.Find("A_front");
        Mesh mesh = front.GetComponent<MeshFilter>().mesh;
        Assert.Equal(8, mesh.vertices.Length);
        Assert.Equal(12, mesh.triangles.Length);
        AssertNear(new Vector3(20, -2.2f, 30), mesh.vertices[0], 0.01f);
        Assert.Equal("gusshaus_a", front.transform.parent.name);
        Assert.Equal(12, GameObject.Find("B_front").GetComponent<MeshFilter>().mesh.triangles.Length);

        // Scene 3: absolute heights, ground 17 + 156.68 + 43.52 - 1.8.
        LoadScene(3);
        // Only y is checked, to 2 decimal places.
        Assert.Equal(215.4f - (float)origin.y + 20f, GameObject.Find("Gusshaus").transform.position.y, 2);

        // Scene 4: the route's columns and no facades.
        LoadScene(4);
        Assert.Null(GameObject.Find("Gusshaus"));
        Assert.Null(GameObject.Find("A_front"));
        // The route's end column is lifted 10 m rather than 20.
        AssertNear(Local(origin, 48.1943061, 16.3704204, 197.6) + new Vector3(0, 10, 0), GameObject.Find("Route end").transform.position, 0.05f);
    }
}
