/*
 * Places calibration spheres in front of the user and hands them to a CalibrationManager on
 * another object, with the GPS, fixed-point or spatial-anchor mode taken from a toggle collection.
 * startCalibration dispatches on the selected index, and the GPS path builds a square of four
 * spheres around the camera. addFixedPointCalibrationSpheres and newSphere are separate entry
 * points that add a coloured fixed layout or one extra sphere. Every sphere is appended to the
 * manager's calibration_spheres_list and sits below camera height by sphereYGap, which the indoor
 * fixed-point layout raises for all later calls.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Input;

/// <summary>
/// UI: To initialize position-calibration of the relative spatial
/// anchor (initial plane) with four spheres/ 4 capturings of the device position/
/// four GPS-coordinates
/// </summary>
public class StartCalibration : MonoBehaviour
{
    /// <summary>
    /// Must carry a CalibrationManager component; each method fetches it with GetComponent when it
    /// needs it.
    /// </summary>
    public GameObject calibrationManager;
    public PinchSlider sliderSquareLength;
    public TextMeshPro calibrationText;
    /// <summary>
    /// Vertical drop from camera height to each spawned sphere; it starts at 0.4 m and becomes 1.7
    /// m once the indoor fixed-point layout has run on this component.
    /// </summary>
    private float sphereYGap = 0.4f;
    public GameObject calibration_sphere;
    public GameObject fixed_sphere;
    /// <summary>
    /// Disabled when a GPS or fixed-point layout is spawned, so the same button cannot place a
    /// second set.
    /// </summary>
    public Interactable clickedButton;
    public Interactable checkBoxDebuggingIndoor;
    public Interactable checkBoxFakeCoords;
    public InteractableToggleCollection calibrationType;

    public void startCalibration()
    {
        Debug.Log("Calibration Type: " + calibrationType.CurrentIndex);
        // Index 0 and any index outside 0 to 2 start GPS calibration; 1 selects fixed points and 2
        // selects spatial anchors.
        switch(calibrationType.CurrentIndex)
        {
            case 0:
                Debug.Log("Starting Location-based calibration ");
                startCalibrationGPS();
                break;
            case 1:
                Debug.Log("Starting ficed points calibration ");
                startCalibrationFixedPoints();
                break;
            case 2:
                Debug.Log("Calibration with Spatial Anchors ");
                startCalibrationSpatialAnchors();
                break;
            default:
                Debug.Log("Starting Location-based calibration ");
                startCalibrationGPS();
                break;
        }
    }

    void startCalibrationFixedPoints()
    {
        calibrationManager.GetComponent<CalibrationManager>().setTransformationFixedCalibration();
    }

    void startCalibrationSpatialAnchors()
    {
        calibrationManager.GetComponent<CalibrationManager>().setTransformationSpatialAnchors();
    }

    void startCalibrationGPS()
    {
        // ---------------- start calibration ------------------------
        // 1. spawn four calibration spheres, each will be confirmed by user and needs 
        //    to be matched with the required rectangle shape/ square with its corners
        // 2. CalibrationManager will collect coordinates of Camera device and convert it 
        //    to the required SpApAcPosition (vector3, direction). Resulting rotation of the plane
        //    will be vertical to the camera direction.
        // --------------------------------------------------------

        clickedButton.IsEnabled = false;
        // Uses the same mapping as the slider label: a value of 0.5 gives 1 + 5 = 6 m, and the
        // ends 0 and 1 give 1 m and 11 m.
        int squareLength = (1 + Mathf.RoundToInt(10 * sliderSquareLength.SliderValue));
        Debug.Log("Square Length: " + squareLength);
        calibrationText.SetText("Square Length: " + squareLength, true);
        Debug.Log("Consolo: debugIndoor " + checkBoxDebuggingIndoor.IsToggled);
        Debug.Log("Consolo: debug Fake Coordinates " + checkBoxFakeCoords.IsToggled);
        // Passed to the manager before any sphere is created.
        calibrationManager.GetComponent<CalibrationManager>().setUseFakeCoordinates(checkBoxFakeCoords.IsToggled);

        // Only the camera's height is used for the spheres; their x and z come from the offsets
        // below.
        Transform cameraTransform = Camera.main.transform;
        float gameHeightY = cameraTransform.position.y;

        // Corners lie half a side along plus or minus right and forward from the camera, so the
        // square is centred on the user. A 5 m side gives 2.5 m, because the float cast keeps the
        // half. A pitched camera shortens the forward offset, since y is replaced below.
        Vector3 newPosFrontLeft = cameraTransform.position + cameraTransform.right * ((float)squareLength / 2) + cameraTransform.forward * ((float)squareLength / 2);
        Vector3 newPosFrontRight = cameraTransform.position + cameraTransform.right * ((float)squareLength / 2) - cameraTransform.forward * ((float)squareLength / 2);
        Vector3 newPosBackLeft = cameraTransform.position - cameraTransform.right * ((float)squareLength / 2) + cameraTransform.forward * ((float)squareLength / 2);
        Vector3 newPosBackRight = cameraTransform.position - cameraTransform.right * ((float)squareLength / 2) - cameraTransform.forward * ((float)squareLength / 2);

        // Spheres keep identity rotation, and their height is camera height minus sphereYGap: a
        // camera at 1.6 m with the default gap gives spheres at 1.2 m.
        GameObject sphere1 = Instantiate(calibration_sphere, new Vector3(newPosFrontLeft.x, gameHeightY - sphereYGap, newPosFrontLeft.z), Quaternion.identity);
        sphere1.name = "sphere 1";
        GameObject sphere2 = Instantiate(calibration_sphere, new Vector3(newPosFrontRight.x, gameHeightY - sphereYGap, newPosFrontRight.z), Quaternion.identity);
        sphere2.name = "sphere 2";
        GameObject sphere3 = Instantiate(calibration_sphere, new Vector3(newPosBackLeft.x, gameHeightY - sphereYGap, newPosBackLeft.z), Quaternion.identity);
        sphere3.name = "sphere 3";
        GameObject sphere4 = Instantiate(calibration_sphere, new Vector3(newPosBackRight.x, gameHeightY - sphereYGap, newPosBackRight.z), Quaternion.identity);
        sphere4.name = "sphere 4";

        // The manager owns this list and it is changed in place; spheres 1 to 4 are appended after
        // anything already in it.
        List<GameObject> spheresList = calibrationManager.GetComponent<CalibrationManager>().calibration_spheres_list;
        spheresList.Add(sphere1);
        spheresList.Add(sphere2);
        spheresList.Add(sphere3);
        spheresList.Add(sphere4);

        /* Step 2:  GPS Calibration with position collecting */

        Debug.Log("Calibration spheres added. Waiting for for collecting GPS points");

        // With indoor debugging, the manager is asked for its indoor transformation right away,
        // after the spheres are registered.
        if (checkBoxDebuggingIndoor.IsToggled == true)
        {
            calibrationManager.GetComponent<CalibrationManager>().setTransformationIndoorDebugging();
        }
    }


    /// <summary>
    /// Spawns the coloured fixed-point layout; startCalibration in this class does not call it.
    /// </summary>
    public void addFixedPointCalibrationSpheres()
    {

        clickedButton.IsEnabled = false;

        Transform cameraTransform = Camera.main.transform;
        float gameHeightY = cameraTransform.position.y;

        Vector3 fixedPointFree, fixedPointGreen, fixedPointBlue, fixedPointYellow;

        // create positions:
        if (checkBoxDebuggingIndoor.IsToggled == true)
        {
            // Indoor debugging uses a 1 m square centred on the camera, with each corner 0.5 m
            // along each axis, and drops the spheres 1.7 m.
            float squareLength = 1f;
            fixedPointFree = cameraTransform.position + cameraTransform.right * (squareLength / 2) + cameraTransform.forward * (squareLength / 2);
            fixedPointGreen = cameraTransform.position + cameraTransform.right * (squareLength / 2) - cameraTransform.forward * (squareLength / 2);
            fixedPointBlue = cameraTransform.position - cameraTransform.right * (squareLength / 2) + cameraTransform.forward * (squareLength / 2);
            fixedPointYellow = cameraTransform.position - cameraTransform.right * (squareLength / 2) - cameraTransform.forward * (squareLength / 2);
            // The new gap is kept in the field, so later newSphere or GPS calls on this component
            // also use 1.7 m.
            sphereYGap = 1.7f;
        }
        else
        {
            // Outdoors the points form a fan ahead of the user: red and yellow sit 0.8 m to either
            // side and 0.4 m ahead, while green and blue sit a third of a metre to either side and
            // 1 m ahead.
            fixedPointFree = cameraTransform.position + cameraTransform.right * 0.8f + cameraTransform.forward * 0.4f;
            fixedPointGreen = cameraTransform.position + cameraTransform.right * 1f / 3f + cameraTransform.forward * 1f;
            fixedPointBlue = cameraTransform.position - cameraTransform.right * 1f / 3f + cameraTransform.forward * 1f;
            fixedPointYellow = cameraTransform.position - cameraTransform.right * 0.8f + cameraTransform.forward * 0.4f;
        }


        GameObject fixedPointFreeSphere = Instantiate(fixed_sphere,
            new Vector3(fixedPointFree.x, gameHeightY - sphereYGap, fixedPointFree.z), Quaternion.identity);
        fixedPointFreeSphere.name = "fixed_sphere_red";
        // Renderer.material gives this sphere its own material instance, so setting _Color tints
        // only this sphere.
        fixedPointFreeSphere.GetComponent<Renderer>().material.SetColor("_Color", Color.red);

        GameObject fixedPointGreenSphere = Instantiate(fixed_sphere,
            new Vector3(fixedPointGreen.x, gameHeightY - sphereYGap, fixedPointGreen.z), Quaternion.identity);
        fixedPointGreenSphere.name = "fixed_sphere_green";
        fixedPointGreenSphere.GetComponent<Renderer>().material.SetColor("_Color", Color.green);

        GameObject fixedPointBlueSphere = Instantiate(fixed_sphere,
                new Vector3(fixedPointBlue.x, gameHeightY - sphereYGap, fixedPointBlue.z), Quaternion.identity);
        fixedPointBlueSphere.name = "fixed_sphere_blue";
        fixedPointBlueSphere.GetComponent<Renderer>().material.SetColor("_Color", Color.blue);

        GameObject fixedPointYellowSphere = Instantiate(fixed_sphere,
                    new Vector3(fixedPointYellow.x, gameHeightY - sphereYGap, fixedPointYellow.z), Quaternion.identity);
        fixedPointYellowSphere.name = "fixed_sphere_yellow";
        fixedPointYellowSphere.GetComponent<Renderer>().material.SetColor("_Color", Color.yellow);


        List<GameObject> spheresList = calibrationManager.GetComponent<CalibrationManager>().calibration_spheres_list;
        spheresList.Add(fixedPointFreeSphere);
        spheresList.Add(fixedPointGreenSphere);
        spheresList.Add(fixedPointBlueSphere);
        spheresList.Add(fixedPointYellowSphere);

        /* Step 2:  user confirms */
        Debug.Log("Fixed Calibration spheres added. Waiting for confirmation of position");
    }

    public void newSphere()
    {
        Transform cameraTransform = Camera.main.transform;
        float gameHeightY = cameraTransform.position.y;

        // The sphere goes 1.5 m along the camera's forward vector; looking 30 degrees down leaves
        // about 1.3 m horizontally, because y is replaced by the sphere height.
        Vector3 newPosFrontLeft = cameraTransform.position + cameraTransform.forward * 1.5f;
 
        GameObject sphere1 = Instantiate(calibration_sphere, new Vector3(newPosFrontLeft.x, gameHeightY - sphereYGap, newPosFrontLeft.z), Quaternion.identity);
        sphere1.name = "sphere new";

        // The sphere is added after any already in the manager's list, for example as a fifth
        // after a GPS square.
        List<GameObject> spheresList = calibrationManager.GetComponent<CalibrationManager>().calibration_spheres_list;
        spheresList.Add(sphere1);

        /* Step 2:  GPS Calibration with position collecting */

        Debug.Log("New sphere added. Waiting for for collecting GPS points");
    }
}
