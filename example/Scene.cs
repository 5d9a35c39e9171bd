// The start's scene: what the engine would load from the app's scene file, built in code.
using System.Collections.Generic;
using System.Reflection;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using SpatialTransformer;
using TMPro;
using UnityEngine;

/// <summary>
/// Builds the named objects, prefabs, materials, controls and script objects the app's scripts
/// look up, with their inspector fields set.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Every object built here by name, inactive ones included.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

    /// <summary>
    /// Engine.Reset and Objects.Clear let a second Build start from empty. Objects are made before
    /// the fields that refer to them are set, so the order of steps matters.
    /// </summary>
    public static void Build(string geoArServerAddress)
    {
        Engine.Reset();
        Objects.Clear();
        Shader standard = Shader.Find("Standard");

        Camera camera = Add<Camera>("MainCamera");
        // The tag is what Camera.main looks up, and Host moves and turns this camera as the user.
        camera.gameObject.tag = "MainCamera";
        // The small collider is a child of the camera, so it moves with the user near the trigger
        // collider on the calibration sphere.
        Add<SphereCollider>("CameraCollider", camera.transform).radius = 0.1f;

        // Prefabs sit under an inactive parent: they stay out of the scene, their copies are active.
        Transform prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        GameObject calibrationSphere = Make("CalibrationSphere", prefabs);
        // The tag is set on the prefab, and the copies made from it carry the same tag.
        calibrationSphere.tag = "calibration_sphere";
        calibrationSphere.AddComponent<MeshRenderer>().material = new Material(standard) { name = "Sphere" };
        calibrationSphere.AddComponent<SphereCollider>().isTrigger = true;
        calibrationSphere.AddComponent<AudioSource>();
        Calibrating calibrating = calibrationSphere.AddComponent<Calibrating>();
        calibrating.enterAudio = new AudioClip { name = "enter" };
        calibrating.exitAudio = new AudioClip { name = "exit" };
        calibrating.collectedAudio = new AudioClip { name = "collected" };
        GameObject fixedSphere = Make("FixedSphere", prefabs);
        fixedSphere.AddComponent<MeshRenderer>().material = new Material(standard) { name = "FixedSphere" };
        fixedSphere.AddComponent<FixedCalibrateSphere>();
        GameObject landmarkColumn = Make("LandmarkColumn", prefabs);
        landmarkColumn.tag = "landmark_column";
        landmarkColumn.AddComponent<MeshRenderer>().material = new Material(standard) { name = "Column" };

        // CalibrationManager.fit finds "CalibrationText" by name with GameObject.Find. That object
        // must keep this exact name and stay active.
        CalibrationManager calibrationManager = Add<CalibrationManager>("CalibrationManager");
        TextMeshPro calibrationText = Add<TextMeshPro>("CalibrationText");
        TextMeshPro dialogWithUserText = Add<TextMeshPro>("DialogWithUserText");
        // The menu is inactive, so GameObject.Find cannot reach it; Host still reaches it through
        // the Objects table.
        Make("CollectFixedSphereMenu", Make("UI").transform).SetActive(false);
        GameObject mainMenu = Make("MainMenu");
        // ConditionMenu starts hidden while MainMenu is shown.
        GameObject conditionMenu = Make("ConditionMenu");
        conditionMenu.SetActive(false);

        // This one slider is shared by StartCalibration and TransformTest, set further down.
        PinchSlider squareLengthSlider = Add<PinchSlider>("SquareLengthSlider", mainMenu.transform);
        PinchSlider buildingLightSlider = Add<PinchSlider>("BuildingLightSlider", mainMenu.transform);
        Add<TextMeshPro>("SquareLengthText", mainMenu.transform).gameObject.AddComponent<SliderTextUpdate>();
        Add<TextMeshPro>("BuildingLightText", mainMenu.transform).gameObject.AddComponent<SliderTextUpdate>();

        StartCalibration startCalibration = Add<StartCalibration>("StartCalibration", mainMenu.transform);
        startCalibration.calibrationManager = calibrationManager.gameObject;
        startCalibration.sliderSquareLength = squareLengthSlider;
        startCalibration.calibrationText = calibrationText;
        startCalibration.calibration_sphere = calibrationSphere;
        startCalibration.fixed_sphere = fixedSphere;
        // The button and check boxes are Interactables, so Host's "set" toggles them by name.
        startCalibration.clickedButton = Add<Interactable>("StartCalibrationButton", mainMenu.transform);
        startCalibration.checkBoxDebuggingIndoor = Add<Interactable>("CheckBoxDebuggingIndoor", mainMenu.transform);
        startCalibration.checkBoxFakeCoords = Add<Interactable>("CheckBoxFakeCoords", mainMenu.transform);
        startCalibration.calibrationType = Add<InteractableToggleCollection>("CalibrationType", mainMenu.transform);
        // No script field refers to this check box here; it can only be reached by its name.
        Add<Interactable>("CheckBoxSpatialMesh", mainMenu.transform);

        GeoObjectsManager geoObjectsManager = Add<GeoObjectsManager>("GeoObjectsManager");
        geoObjectsManager.conditionMenu = conditionMenu;
        geoObjectsManager.mainMenu = mainMenu;
        geoObjectsManager.calibrationManager = calibrationManager.gameObject;
        geoObjectsManager.sliderBuildingLight = buildingLightSlider;
        geoObjectsManager.dialogWithUserText = dialogWithUserText;
        geoObjectsManager.sceneSelectorInteractable = Add<InteractableToggleCollection>("SceneSelector", mainMenu.transform);
        geoObjectsManager.landmark_column = landmarkColumn;
        geoObjectsManager.buildingMaterial = new Material(standard) { name = "Building" };
        geoObjectsManager.occluderMaterial = new Material(standard) { name = "Occluder" };
        // The address comes from the first command-line argument passed to Main.
        geoObjectsManager.geoArServerAddress = geoArServerAddress;

        ExperimentManager experimentManager = Add<ExperimentManager>("ExperimentManager");
        // The experiment manager's vizualizationManager field is the GeoObjectsManager object.
        experimentManager.vizualizationManager = geoObjectsManager.gameObject;
        experimentManager.dialogWithUserText = dialogWithUserText;
        experimentManager.textMPLmId = Add<TextMeshPro>("LandmarkIdText", conditionMenu.transform);
        experimentManager.textMPCondition = Add<TextMeshPro>("ConditionText", conditionMenu.transform);
        experimentManager.swithShowBuildings = Add<Interactable>("ShowBuildingsSwitch", conditionMenu.transform);
        experimentManager.conditionSelectorInteractable = Add<InteractableToggleCollection>("ConditionSelector", conditionMenu.transform);

        Add<SceneUIHandler>("SceneUIHandler");
        // FindSpheres and DirectionalIndicator sit on the same object.
        Add<FindSpheres>("DirectionalIndicator").gameObject.AddComponent<DirectionalIndicator>();
        Add<follow_camera>("FollowCamera");

        TransformTest transformTest = Add<TransformTest>("TransformTest");
        transformTest.sliderSquareLength = squareLengthSlider;
        transformTest.calibrationText = calibrationText;

        // Private inspector fields, set as the engine's deserialisation does.
        DropdownSample dropdownSample = Add<DropdownSample>("DropdownSample");
        SetField(dropdownSample, "text", Add<TextMeshProUGUI>("DropdownText", dropdownSample.transform));
        SetField(dropdownSample, "dropdownWithoutPlaceholder", Add<TMP_Dropdown>("DropdownWithoutPlaceholder", dropdownSample.transform));
        TMP_Dropdown withPlaceholder = Add<TMP_Dropdown>("DropdownWithPlaceholder", dropdownSample.transform);
        // This dropdown is set to -1 before it is stored, while the one without a placeholder
        // keeps its default value.
        withPlaceholder.value = -1;
        SetField(dropdownSample, "dropdownWithPlaceholder", withPlaceholder);

        // Located anchors, standing in for the ones the anchor service finds.
        Vector3[] anchorPositions = { new Vector3(2f, 0f, 3f), new Vector3(-3f, 0.5f, 2f), new Vector3(1f, -0.5f, -4f) };
        // Each anchor's projected point is fakeOrigin plus its local position, the same rule
        // fakeGeoPoint uses. Anchor1 at (2, 0, 3) gets (2708.09, 200.0, 339387.28). The three
        // anchors are exactly the minimum fit needs.
        for (int i = 0; i < anchorPositions.Length; i++)
        {
            GeoAnchorScript anchor = Add<GeoAnchorScript>("Anchor" + (i + 1));
            anchor.transform.position = anchorPositions[i];
            // The value is fakeOrigin as it stands at build time, so a later change to fakeOrigin
            // does not move these anchor coordinates.
            anchor.SourceGeoCoordinateProj = calibrationManager.fakeOrigin + new Vector3d(anchorPositions[i].x, anchorPositions[i].y, anchorPositions[i].z);
        }
    }

    private static GameObject Make(string name, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        if (parent != null)
            gameObject.transform.parent = parent;
        // A second object of the same name replaces the first in the table, so names must be
        // unique for Host to reach every object.
        Objects[name] = gameObject;
        return gameObject;
    }

    private static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // Each call makes a new object that holds just this one component.
        return Make(name, parent).AddComponent<T>();
    }

    private static void SetField(object target, string field, object value)
    {
        // GetField returns null for a misspelled or non-private field name, and the SetValue call
        // on it then throws, so each name must match the script's private field.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
