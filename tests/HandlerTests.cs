/*
 * Drives the scene's UI handlers, slider labels, direction indicator, calibration spheres, text
 * validators and mesh builders on a freshly built scene, and asserts what each one visibly
 * changes. Each scene test first calls Build, which creates a new scene and steps one frame.
 * Components are then fetched by object name through Get, and shown text is read through Text.
 * Global toolkit state, such as the profiler flag, is toggled twice so it ends where it started.
 * The validator and mesh tests use two small local helpers: one replays typed characters, the
 * other collects every MeshFilter's mesh.
 */
using System.Collections.Generic;
using System.Linq;
using static Microsoft.MixedReality.Toolkit.CoreServices;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using TMPro;
using UnityEngine;
using Xunit;
using static TestScene;

public class HandlerTests
{
    [Fact]
    public void SceneUIHandlerShowsHidesAndEnables()
    {
        Build();
        var handler = Get<SceneUIHandler>("SceneUIHandler");
        GameObject mainMenu = Scene.Objects["MainMenu"];
        // MainMenu is active in the built scene, as the first assert implies, so the first
        // ToggleObject hides it and the second shows it again.
        handler.ToggleObject(mainMenu);
        Assert.False(mainMenu.activeSelf);
        handler.ToggleObject(mainMenu);
        Assert.True(mainMenu.activeSelf);
        handler.ActivateObject(Scene.Objects["ConditionMenu"]);
        Assert.True(Scene.Objects["ConditionMenu"].activeSelf);
        handler.DeactivateObject(mainMenu);
        Assert.False(mainMenu.activeSelf);

        var button = Get<Interactable>("StartCalibrationButton");
        button.IsEnabled = false;
        // EnableComponent gets only the GameObject, so it has to find the Interactable on it to
        // turn IsEnabled back on.
        handler.EnableComponent(button.gameObject);
        Assert.True(button.IsEnabled);

        // The profiler flag lives on the diagnostics system, not in the scene, so Build does not
        // reset it. Recording it and toggling twice leaves it unchanged for later tests.
        bool profiler = DiagnosticsSystem.ShowProfiler;
        handler.ToggleProfiler();
        Assert.Equal(!profiler, DiagnosticsSystem.ShowProfiler);
        handler.ToggleProfiler();
        Assert.Equal(profiler, DiagnosticsSystem.ShowProfiler);
    }

    [Fact]
    public void SpatialMeshCheckBoxShowsAndHidesTheMesh()
    {
        Build();
        var handler = Get<SceneUIHandler>("SceneUIHandler");
        var checkBox = Get<Interactable>("CheckBoxSpatialMesh");
        checkBox.IsToggled = true;
        // The checkbox state is set before each call, and ShowMesh is expected to match it both
        // times: true, then false.
        handler.ToggleSpatialMapMesh(checkBox.gameObject);
        Assert.True(SpatialAwarenessSystem.ShowMesh);
        checkBox.IsToggled = false;
        handler.ToggleSpatialMapMesh(checkBox.gameObject);
        Assert.False(SpatialAwarenessSystem.ShowMesh);
    }

    [Fact]
    public void SliderLabelsShowMetresAndPercent()
    {
        Build();
        var slider = Get<PinchSlider>("SquareLengthSlider");
        // One slider at 0.25 feeds two labels. The length label shows 3m, and the building light
        // label shows the same value as a whole percent, 0.25 giving 25%.
        slider.SliderValue = 0.25f;
        Get<SliderTextUpdate>("SquareLengthText").textUpdate(slider);
        Assert.Equal("3m", Text("SquareLengthText"));
        Get<SliderTextUpdate>("BuildingLightText").textUpdateBuildingsLights(slider);
        Assert.Equal("25%", Text("BuildingLightText"));
    }

    [Fact]
    public void IndicatorPointsAtAColumnFirstThenASphere()
    {
        Build();
        var indicator = Get<DirectionalIndicator>("DirectionalIndicator");
        var findSpheres = Get<FindSpheres>("DirectionalIndicator");
        // Before calibration there is nothing to point at. The method logs a message and leaves
        // DirectionalTarget null, and Log captures that console output.
        Assert.Contains("No sphere to indicate", Log(findSpheres.indicateCalibrationSphere));
        Assert.Null(indicator.DirectionalTarget);

        // With indoor debugging on, startCalibration creates objects tagged calibration_sphere,
        // and the indicator targets one of them.
        Get<Interactable>("CheckBoxDebuggingIndoor").IsToggled = true;
        Get<StartCalibration>("StartCalibration").startCalibration();
        findSpheres.indicateCalibrationSphere();
        Assert.Equal("calibration_sphere", indicator.DirectionalTarget.tag);

        // After a scene is loaded, the next call targets an object tagged landmark_column instead.
        Get<GeoObjectsManager>("GeoObjectsManager").LoadScene();
        findSpheres.indicateCalibrationSphere();
        Assert.Equal("landmark_column", indicator.DirectionalTarget.tag);
    }

    [Fact]
    public void FixedSphereOpensTheCollectMenuAndNewSphereComesAhead()
    {
        Build();
        var start = Get<StartCalibration>("StartCalibration");
        // Collecting the green fixed sphere opens the collect menu. Later, newSphere appends to
        // the same list, which then holds five spheres with the new one last.
        start.addFixedPointCalibrationSpheres();
        GameObject.Find("fixed_sphere_green").GetComponent<FixedCalibrateSphere>().CollectPoint();
        Assert.True(Scene.Objects["CollectFixedSphereMenu"].activeSelf);

        // Turning the user 90 degrees about Y points the camera along +X. The new sphere is
        // therefore expected at (1.5, -0.4, 0): 1.5 m ahead along X and 0.4 m lower.
        User.rotation = Quaternion.Euler(0, 90, 0);
        start.newSphere();
        List<GameObject> spheres = Get<CalibrationManager>("CalibrationManager").calibration_spheres_list;
        Assert.Equal(5, spheres.Count);
        Assert.Equal("sphere new", spheres[4].name);
        AssertNear(new Vector3(1.5f, -0.4f, 0f), spheres[4].transform.position, 1e-4f);
    }

    [Fact]
    public void FollowCameraStaysOnTheCamera()
    {
        Build();
        User.position = new Vector3(3, 1, -2);
        // One engine step is needed for the follow behaviour to copy the moved camera position.
        Engine.Step();
        Assert.Equal(User.position, Scene.Objects["FollowCamera"].transform.position);
    }

    [Fact]
    public void TransformTestLogsTheViennaPointInUtm()
    {
        Build();
        // The assert pins the WGS84 input exactly but pins only the whole metres of the UTM zone
        // 33 north result; the decimals are matched by pattern.
        string log = Log(Get<TransformTest>("TransformTest").StartCalibration);
        Assert.Contains("tempWgs84: X:16.36853359, Y:48.192867244, CRS:WGS84", log);
        Assert.Matches(@"tempUTM: X:601704\.\d+, Y:5338642\.\d+, CRS:UTM33_N", log);
        Assert.Equal("Slider Value: 0.5", Text("CalibrationText"));
    }

    [Fact]
    public void DropdownSampleShowsBothValuesOrAsksForAChoice()
    {
        Build();
        var sample = Get<DropdownSample>("DropdownSample");
        // With no selection, the button reports an error. Once both dropdowns are set, it prints
        // the without-placeholder value first, then the with-placeholder value, on a second line.
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", Get<TextMeshProUGUI>("DropdownText").text);
        Get<TMP_Dropdown>("DropdownWithoutPlaceholder").value = 2;
        Get<TMP_Dropdown>("DropdownWithPlaceholder").value = 0;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 0", Get<TextMeshProUGUI>("DropdownText").text);
    }

    /// <summary>
    /// Sends each character through Validate, as typing would, starting from empty text at position
    /// 0. It returns the text the validator has built up.
    /// </summary>
    static string Typed(TMP_InputValidator validator, string characters)
    {
        string text = "";
        int position = 0;
        foreach (char ch in characters)
            validator.Validate(ref text, ref position, ch);
        return text;
    }

    [Fact]
    public void ValidatorsKeepDigitsAndFormatPhoneNumbers()
    {
        // The digit validator drops letters and the dash. The phone validator drops letters, lays
        // out ten digits as (123) 456-7890, and ignores digits past the tenth.
        Assert.Equal("1234", Typed(new TMP_DigitValidator(), "12a3-4"));
        Assert.Equal("(123) 456-7890", Typed(new TMP_PhoneNumberValidator(), "12a34567890"));
        Assert.Equal("(123) 456-7890", Typed(new TMP_PhoneNumberValidator(), "1234567890123"));
    }

    /// <summary>
    /// Each shape below is drawn right after its own Build, so index 0 holds the mesh just made.
    /// </summary>
    static Mesh[] Meshes() => Object.FindObjectsOfType<MeshFilter>().Select(filter => filter.mesh).ToArray();

    [Fact]
    public void PolygonsAndBuildingsBuildTheirMeshes()
    {
        Build();
        var square = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 0, 2), new Vector3(2, 0, 2), new Vector3(2, 0, 0) };
        // A fifth vertex extends the square. Draw fans triangles from vertex 0 and emits each one
        // in both windings, for example (0,1,2) then (0,2,1), so five vertices give three
        // triangles and 18 indices.
        new Polygon(new List<Vector3>(square) { new Vector3(1, 0, -1) }).Draw();
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 1, 0, 2, 3, 0, 3, 2, 0, 3, 4, 0, 4, 3 }, Meshes()[0].triangles);

        Build();
        // Draw2 makes the square from two triangles, six indices.
        new Polygon(square).Draw2();
        Assert.Equal(6, Meshes()[0].triangles.Length);

        Build();
        // ExtrudeGround turns the square into a prism: 8 vertices and 12 triangles (36 indices),
        // with vertex 5 at height 1.
        new Polygon(square).ExtrudeGround();
        Mesh prism = Meshes()[0];
        Assert.Equal(8, prism.vertices.Length);
        Assert.Equal(36, prism.triangles.Length);
        Assert.Equal(1f, prism.vertices[5].y);

        Build();
        var building = new Building();
        // AddPoly takes flat triples. The two-value array adds no second mesh, as Assert.Single
        // shows. The third triple (1, 100, 3) appears as vertex 2, with its second number as z.
        building.AddPoly(new double[] { 0, 100, 0, 1, 100, 0, 1, 100, 3 });
        building.AddPoly(new double[] { 0, 0 });
        building.Draw();
        Assert.Single(Meshes());
        Assert.Equal(new Vector3(1, 0.03f, 100), Meshes()[0].vertices[2]);

        var ground = new BuildingGround();
        // The poslist is latitude,longitude pairs, while GroundPolygon stores longitude,latitude.
        // The closing point that repeats the first is dropped, so three pairs give two points.
        ground.setGroundPolygonFromPoslist(new double[] { 48.1, 16.3, 48.2, 16.4, 48.1, 16.3 });
        Assert.Equal(new[] { new[] { 16.3, 48.1 }, new[] { 16.4, 48.2 } }, ground.GroundPolygon);
    }
}
