/*
 * Loads a scene of landmark columns and building facades and places them in the Unity world using
 * the calibration held by a CalibrationManager. LoadScene first clears the previous objects and
 * copies the Helmert transformation, mean source points, calibration height and projected CRS.
 * Then, by the selected scene index, it fills landmarkList and facadeList from bundled resources
 * through ParserGml or from the GeoAR server through HTTP GET and JSON parsing. Landmarks are
 * projected from WGS84, given a height, shifted by the mean source points and mapped by the
 * Helmert transformation into local coordinates, then instantiated as scaled columns. Facade
 * vertices go through the same height and Helmert steps and become meshes grouped under one parent
 * object per building. Three game-object lists record what was created, for lighting, hiding,
 * lookup and destruction.
 */
using Microsoft.MixedReality.Toolkit.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using SpatialTransformer;
using UnityEngine;

public class GeoObjectsManager: MonoBehaviour
{
    /// <summary>
    /// LoadScene reads calibrationManager's CalibrationManager component, so that component must be
    /// present. mainMenu is hidden for scene 1, and conditionMenu is shown once the experiment data
    /// has been loaded.
    /// </summary>
    public GameObject conditionMenu, mainMenu, calibrationManager;

    /// <summary>
    /// The slider value v sets each face's colour to (v, 0, v, 1) when above zero; at zero or
    /// below, faces switch to occluderMaterial.
    /// </summary>
    public PinchSlider sliderBuildingLight;

    public TMPro.TextMeshPro dialogWithUserText;

    public InteractableToggleCollection sceneSelectorInteractable;

    public GameObject landmark_column;

    public Material buildingMaterial;

    public Material occluderMaterial;

    /// <summary>
    /// Face mesh objects from CreateFaceGameObject and ExtrudeGround; UpdateBuildindsLight
    /// recolours them and DestroyAll destroys them.
    /// </summary>
    private List<GameObject> facesGOList = new List<GameObject>();

    /// <summary>
    /// Holds one parent object per BuildingName; the faces are its children, so hiding or toggling
    /// a parent also hides or toggles its faces.
    /// </summary>
    private List<GameObject> buildingsGOList = new List<GameObject>();

    /// <summary>
    /// Instantiated columns, each named after its LmName, which is the name GetLandmark matches
    /// against.
    /// </summary>
    private List<GameObject> landmarkGOList = new List<GameObject>();

    /// <summary>
    /// Every load path replaces this list rather than appending to it, so LoadLandmarksGameObjects
    /// only builds columns for the latest load.
    /// </summary>
    private List<LandmarkColumn> landmarkList = new List<LandmarkColumn>();

    /// <summary>
    /// Parsed facades waiting to become meshes; it is replaced on every facade load, in the same
    /// way as landmarkList.
    /// </summary>
    private List<BuildingFacade> facadeList = new List<BuildingFacade>();

    private string lmFile, facadeFile, blockFile;

    /// <summary>
    /// These four constants enter both height formulas, once for landmarks and once for facade
    /// vertices, so a change here moves all objects vertically together.
    /// </summary>
    readonly private float userHeigth = 1.8f;
    readonly private float viennaBase = 156.68f;
    readonly private float aproxDiffGPSvsWienStadtData = 43.52f;
    readonly private float heightFrontGussHaus = 17.0f;

    /// <summary>
    /// One HttpClient serves every request from this component.
    /// </summary>
    private readonly HttpClient httpClient = new HttpClient();

    /// <summary>
    /// Base address of the GeoAR server; the request addresses are built from it.
    /// </summary>
    public string geoArServerAddress = "https://geoar.example";


    //For helmet transformation calibrate
    HelmertTransformation helmertTransformation;
    /// <summary>
    /// Subtracted from every projected point, with components ordered (x, height, y), before the
    /// Helmert transformation is applied.
    /// </summary>
    Vector3d meanSourcePoints;

    /// <summary>
    /// Selects the height formula; LoadScene resets it to true, and only scene 3 sets it to false.
    /// </summary>
    bool isHeightRelativeToCalibration = true;
    /// <summary>
    /// The y of the first control point in the projected CRS; it is the base of relative-height
    /// mode.
    /// </summary>
    double calibrationHeight;
    string projectedCRS;

    /// <summary>
    /// An extra vertical offset for relative mode; it is 0 by default and -25.5 for scenes 1 and 2.
    /// </summary>
    float sceneHeightRelativeToCalibrationHeight;

    /// <summary>
    /// Entry point for switching scenes; it must be called after calibration has produced a Helmert
    /// transformation, or nothing is loaded.
    /// </summary>
    public void LoadScene()
    {
        // Clearing happens before the calibration check, so even an uncalibrated call removes the
        // previous scene.
        DestroyAll();
        // Both values are reset here because scenes 4 and default set neither of them and would
        // otherwise inherit the previous scene's settings.
        isHeightRelativeToCalibration = true;
        sceneHeightRelativeToCalibrationHeight = 0.0f;
        if (calibrationManager.GetComponent<CalibrationManager>().helmertTransformation != null)
        {
            helmertTransformation = calibrationManager.GetComponent<CalibrationManager>().helmertTransformation;
            meanSourcePoints = calibrationManager.GetComponent<CalibrationManager>().meanSourcePoints;
            // Indexing [0] requires the CalibrationManager to hold at least one control point.
            calibrationHeight = calibrationManager.GetComponent<CalibrationManager>().controlPointsSourceProjectedCRS[0].y;
            projectedCRS = calibrationManager.GetComponent<CalibrationManager>().getProjectedCRS();

            Debug.Log("Loading Scene: " + sceneSelectorInteractable.CurrentIndex);
            switch (sceneSelectorInteractable.CurrentIndex)
            {
                case 0:
                    sceneHeightRelativeToCalibrationHeight = 0.0f;
                    lmFile = "scene1";
                    facadeFile = "scene1Facades";
                    blockFile = "";
                    LoadLandmarksColumnFromFile(lmFile);
                    LoadBuildingFacadesFromFile(facadeFile);
                    break;

                // The loader is async void, so LoadScene returns before any data arrives; the
                // loader itself later hides the objects and shows conditionMenu.
                case 1:
                    sceneHeightRelativeToCalibrationHeight = -25.5f;
                    mainMenu.SetActive(false);
                    LoadExperiemntVizualizationAsync(1040);
                    break;

                case 2:
                    sceneHeightRelativeToCalibrationHeight = -25.5f;
                    // Only landmarks are requested, and no facades are loaded for this scene.
                    LoadLandmarksColumnFromServerAsync("church");
                    break;

                // Absolute-height mode: heights come from GroundHeight and the fixed constants,
                // not from calibrationHeight.
                case 3:
                    isHeightRelativeToCalibration = false;
                    lmFile = "scene1";
                    facadeFile = "scene1Facades";
                    blockFile = "";
                    LoadLandmarksColumnFromFile(lmFile);
                    LoadBuildingFacadesFromFile(facadeFile);
                    break;
                case 4:
                    lmFile = "sceneJordanRoute1";
                    facadeFile = "";
                    blockFile = "";
                    LoadLandmarksColumnFromFile(lmFile);
                    LoadBuildingFacadesFromFile(facadeFile);
                    break;
                // Facades load synchronously from file while landmarks arrive later from the
                // server, so the facades appear first.
                default:
                    lmFile = "scene1";
                    facadeFile = "scene1Facades";
                    blockFile = "";
                    LoadLandmarksColumnFromServerAsync("church");
                    LoadBuildingFacadesFromFile(facadeFile);
                    break;
            }
        }
        else
        {
            dialogWithUserText.text = "Not calibrated! Helmert transformation null! ";
            Debug.LogError("Not calibrated! Helmert transformation null! ");
        }
    }

    /// <summary>
    /// Makes two sequential requests, landmarks of type experiment and then facades by code. A
    /// failure in one request does not stop the other. Afterwards it builds objects from whatever
    /// the lists hold, hides them all and shows conditionMenu. code only affects the facade
    /// address.
    /// </summary>
    private async void LoadExperiemntVizualizationAsync(int code)
    {
        string getResponse = null;

        string url = geoArServerAddress + "/digitallandmarks/type/experiment";

        try
        {
            getResponse = await SendGetRequest(url);
            dialogWithUserText.text = "Landmarks load from GeoAR DB";            
            Debug.Log(getResponse);
            ParseLandmarkGetResponse(getResponse);
        }
        catch (Exception ex)
        {
            dialogWithUserText.text = "Fail to request landmarks from GeoAR DB";
            Debug.LogError(ex + ": Fail to request landmarks from GeoAR DB");
        }

        getResponse = null;

        // For code 1040 the request path becomes "/facades/code/1040" appended to
        // geoArServerAddress.
        string url2 = string.Format("{0}/facades/code/{1}", geoArServerAddress, code);

        try
        {
            getResponse = await SendGetRequest(url2);
            dialogWithUserText.text = "Buildings requested from GeoAR DB";
            Debug.Log(getResponse);
            ParseFacadesGetResponse(getResponse);
        }
        catch (Exception ex)
        {
            dialogWithUserText.text = "Fail to request buildings from GeoAR DB";
            Debug.LogError(ex + ": Fail to request buildings from GeoAR DB");
        }

        // HideAll then deactivates the building parents and landmarks just created, so the
        // experiment starts with nothing visible.
        LoadLandmarksGameObjects();
        LoadBuildingFacadesGameObjects();
        HideAll();
        conditionMenu.SetActive(true);
    }

    /// <summary>
    /// Fetches areas for the fixed code 1040 and parses them into landmarkList with the landmark
    /// GeoJSON layout. No game objects are built here before HideAll runs.
    /// </summary>
    private async void LoadExperiemnt2VizualizationAsync()
    {
        string getResponse = null;

        string url = geoArServerAddress + "/areas/code/1040";
        try
        {
            getResponse = await SendGetRequest(url);
            dialogWithUserText.text = "Areas load from GeoAR DB";
            Debug.Log(getResponse);
            ParseAreasGetResponse(getResponse);
        }
        catch (Exception ex)
        {
            dialogWithUserText.text = "Fail to request areas from GeoAR DB";
            Debug.LogError(ex + ": Fail to request areas from GeoAR DB");
        }
        HideAll();
        conditionMenu.SetActive(true);
    }

    /// <summary>
    /// If the request throws, getResponse stays null but is still parsed. Inside the parser's try,
    /// a null response raises an exception either from deserialisation or when indexing a null
    /// object, so landmarkList ends empty and the count reported below is 0.
    /// </summary>
    private async void LoadLandmarksColumnFromServerAsync(string type)
    {
        dialogWithUserText.text = string.Format("Loading Landmarks for Scene {0}", sceneSelectorInteractable.CurrentIndex);
        Debug.Log("Loading Landmarks for Scene....");

        string url = geoArServerAddress + "/digitallandmarks/type/" + type;
        Debug.Log(string.Format("GET request to {0}", url));
        string getResponse = null;
        try
        {
            getResponse = await SendGetRequest(url);
            dialogWithUserText.text = "Landmarks load from GeoAR DB";
            Debug.Log(getResponse);
        }
        catch (Exception ex)
        {
            dialogWithUserText.text = "Fail to request landmarks from GeoAR DB";
            Debug.LogError(ex + ": Fail to request landmarks from GeoAR DB");
        }
        ParseLandmarkGetResponse(getResponse);
        Debug.Log(string.Format("Total of Landmarks loaded: {0}", this.landmarkList.Count));
        dialogWithUserText.text = string.Format("Total of Landmarks loaded: {0}", this.landmarkList.Count);
        LoadLandmarksGameObjects();
    }

    /// <summary>
    /// Mirrors the landmark loader for facades: a failed request leaves getResponse null, the
    /// parser's catch handles it, and the count reported is 0.
    /// </summary>
    private async void LoadFacadesFromServerAsync(int code)
    {
        dialogWithUserText.text = string.Format("Loading Facace Experiment Code {0}", code);
        Debug.Log("Loading Landmarks for Scene....");

        string url = string.Format("{0}/facades/code/{1}", geoArServerAddress, code);
        string getResponse = null;
        Debug.Log(string.Format("GET request to {0}", url));
        try
        {
            getResponse = await SendGetRequest(url);
            dialogWithUserText.text = "Buildings requested from GeoAR DB";
            Debug.Log(getResponse);
        }
        catch (Exception ex)
        {
            dialogWithUserText.text = "Fail to request buildings from GeoAR DB";
            Debug.LogError(ex + ": Fail to request buildings from GeoAR DB");
        }
        ParseFacadesGetResponse(getResponse);
        Debug.Log(string.Format("Total of facades loaded: {0}", this.facadeList.Count));
        dialogWithUserText.text = string.Format("Total of facades loaded: {0}", this.facadeList.Count);
        LoadBuildingFacadesGameObjects();
    }

    /// <summary>
    /// Expects a GeoJSON-like object whose "features" array holds point geometries with coordinates
    /// [lon, lat] and the properties name, side, ground_abs, ground_rel and height. If a property
    /// is missing or cannot be cast, the catch runs, and landmarks parsed before the failing one
    /// stay in the list.
    /// </summary>
    private void ParseLandmarkGetResponse(string getResponse)
    {
        landmarkList = new List<LandmarkColumn>();
        try
        {
            dialogWithUserText.text = "Landmarks load from GeoAR DB";
            Debug.Log(getResponse);
            JObject joResponse = JsonConvert.DeserializeObject<JObject>(getResponse);

            // A response without "features" leaves landmarkList empty.
            if (joResponse["features"] != null)
            {
                JArray array = (JArray)joResponse["features"];
                Debug.Log(string.Format("Total of {0} found", array.Count));
                dialogWithUserText.text = string.Format("Total of {0} found", array.Count);

                for (int i = 0; i < array.Count; i++)
                {
                    // The order is swapped, so Location is stored as [lat, lon]: coordinates
                    // [16.3, 48.2] become {48.2, 16.3}.
                    double[] location = { (double)array[i]["geometry"]["coordinates"][1], (double)array[i]["geometry"]["coordinates"][0] };
                    LandmarkColumn lm = new LandmarkColumn(location, "WGS84");
                    lm.LmName = (string)array[i]["properties"]["name"];
                    lm.SideLenght = (float)array[i]["properties"]["side"];
                    lm.GroundHeight = (float)array[i]["properties"]["ground_abs"];
                    lm.GroungHeightOffset = (float)array[i]["properties"]["ground_rel"];
                    lm.Height = (float)array[i]["properties"]["height"];
                    lm.SideLenght = (float)array[i]["properties"]["side"];
                    landmarkList.Add(lm);

                    Debug.Log("Lanmark name: " + lm.LmName);
                    Debug.Log(string.Format("Lanmark ground height: {0}", lm.GroundHeight));
                }
            }
            else
            {
                dialogWithUserText.text = "Empty json returner";
                Debug.Log("Empty json returner");
            }
        }
        catch (Exception ex)
        {
            dialogWithUserText.text = "Fail Deserialize SQL response. No Landmark found!";
            Debug.LogError(ex + ": Fail Deserialize SQL response.");
        }
    }

    /// <summary>
    /// Uses the same layout and casts as ParseLandmarkGetResponse, so the areas endpoint must
    /// return point features with the same properties.
    /// </summary>
    private void ParseAreasGetResponse(string getResponse)
    {
        landmarkList = new List<LandmarkColumn>();
        try
        {
            dialogWithUserText.text = "Landmarks load from GeoAR DB";
            Debug.Log(getResponse);
            JObject joResponse = JsonConvert.DeserializeObject<JObject>(getResponse);

            if (joResponse["features"] != null)
            {
                JArray array = (JArray)joResponse["features"];
                Debug.Log(string.Format("Total of {0} found", array.Count));
                dialogWithUserText.text = string.Format("Total of {0} found", array.Count);

                for (int i = 0; i < array.Count; i++)
                {
                    double[] location = { (double)array[i]["geometry"]["coordinates"][1], (double)array[i]["geometry"]["coordinates"][0] };
                    LandmarkColumn lm = new LandmarkColumn(location, "WGS84");
                    lm.LmName = (string)array[i]["properties"]["name"];
                    lm.SideLenght = (float)array[i]["properties"]["side"];
                    lm.GroundHeight = (float)array[i]["properties"]["ground_abs"];
                    lm.GroungHeightOffset = (float)array[i]["properties"]["ground_rel"];
                    lm.Height = (float)array[i]["properties"]["height"];
                    lm.SideLenght = (float)array[i]["properties"]["side"];
                    landmarkList.Add(lm);

                    Debug.Log("Lanmark name: " + lm.LmName);
                    Debug.Log(string.Format("Lanmark ground height: {0}", lm.GroundHeight));
                }
            }
            else
            {
                dialogWithUserText.text = "Empty json returner";
                Debug.Log("Empty json returner");
            }
        }
        catch (Exception ex)
        {
            dialogWithUserText.text = "Fail Deserialize SQL response. No Landmark found!";
            Debug.LogError(ex + ": Fail Deserialize SQL response.");
        }
    }

    /// <summary>
    /// Expects a top-level JSON array of objects, each with face_id, building, vertices (three
    /// numbers each) and triangles (a flat list of vertex indices). If parsing fails partway, the
    /// facades already added are kept.
    /// </summary>
    private void ParseFacadesGetResponse(string getResponse)
    {
        facadeList = new List<BuildingFacade>();
        try
        {
            JArray arrayResponse = JsonConvert.DeserializeObject<JArray>(getResponse);

            if (arrayResponse.Count > 0)
            {
                Debug.Log(string.Format("Total of {0} found", arrayResponse.Count));
                dialogWithUserText.text = string.Format("Total of {0} found", arrayResponse.Count);
                for (int i = 0; i < arrayResponse.Count; i++)
                {
                    //create a facade from array obj
                    BuildingFacade facade = new BuildingFacade();
                    facade.Name = (string)arrayResponse[i]["face_id"];
                    facade.BuildingName = (string)arrayResponse[i]["building"];

                    JArray verticesArray = (JArray)arrayResponse[i]["vertices"];
                    JArray trianglesArray = (JArray)arrayResponse[i]["triangles"];
                    Debug.Log("Facade: " + facade.Name);
                    Debug.Log("Vertices:" + verticesArray.Count.ToString());
                    Debug.Log("Triangles:" + trianglesArray.Count.ToString());

                    //get coord
                    List<double[]> coordList = new List<double[]>();
                    List<int> trianglesList = new List<int>();
                    for (int j = 0; j < verticesArray.Count; j++)
                    {
                        // Axes 1 and 2 are swapped so that index 1 holds the height, which
                        // LoadBuildingFacadesGameObjects expects: [500, 300, 20] is stored as
                        // {500, 20, 300}.
                        double[] coord = { (double)verticesArray[j][0], (double)verticesArray[j][2], (double)verticesArray[j][1] };
                        Debug.Log("coord: " + coord[0].ToString()+ " " + coord[1].ToString()+ " " + coord[2].ToString());
                        coordList.Add(coord);
                    }

                    //get triangles
                    for (int h = 0; h < trianglesArray.Count; h++)
                    {
                        // Taken in triples, these are indices into coordList, so their order must
                        // match the vertex order.
                        trianglesList.Add((int)trianglesArray[h]);
                    }

                    //addd coord n the new facade
                    facade.setSurface(coordList, trianglesList);
                    facadeList.Add(facade);
                    Debug.Log("Added face name: " + facade.Name);
                }
            }
            else
            {
                dialogWithUserText.text = "Empty json returned";
                Debug.Log("Empty son returned");
            }
        }
        catch (Exception ex)
        {
            dialogWithUserText.text = "Fail Deserialize GET response. No Facade found!";
            Debug.LogError(ex + ": Fail Deserialize GET response.");
        }
    }

    /// <summary>
    /// If the parser throws, landmarkList remains the empty list created above. Game objects are
    /// built immediately and synchronously.
    /// </summary>
    private void LoadLandmarksColumnFromFile(string fileName)
    {
        landmarkList = new List<LandmarkColumn>();
        try
        {
            landmarkList = ParserGml.LoadLandMarksColumnsFromResource(fileName);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
        LoadLandmarksGameObjects();
    }

    /// <summary>
    /// For each landmark it projects [lon, lat] from WGS84 into projectedCRS and computes a height.
    /// It then forms (x, height, y), subtracts meanSourcePoints and applies the Helmert
    /// transformation to get a local position. It instantiates, colours, scales and lifts the
    /// column. Any exception stops the loop, but columns already created stay in landmarkGOList.
    /// </summary>
    private void LoadLandmarksGameObjects()
    {
        dialogWithUserText.text = String.Format("Creating {0} Game Objects Landmarks", landmarkList.Count);
        Debug.LogError(String.Format("Creating {0} Game Objects Landmarks", landmarkList.Count));
        try
        {
            dialogWithUserText.text = String.Format("Creating {0} Game Objects Landmarks", landmarkList.Count);
            Debug.LogError(String.Format("Creating {0} Game Objects Landmarks", landmarkList.Count));
            if (helmertTransformation != null)
            {
                Debug.LogError("Transforming Lamdarks with Helmert transformations");
                Vector3d transPL;
                double[] locToTransform = new double[2];
                double[] transformedPoint;
                foreach (LandmarkColumn lm in landmarkList)
                {
                    Debug.Log(string.Format("Adding LM {0} WGS84: X(lon)={1}, Y(lat)={2}   ", lm.LmName, lm.Location[1], lm.Location[0]));
                    // Location is stored as [lat, lon], so it is swapped back into the [lon, lat]
                    // order passed to transformPoint.
                    locToTransform[0] = lm.Location[1];
                    locToTransform[1] = lm.Location[0];
                    transformedPoint = CRSTransformer.transformPoint("WGS84", projectedCRS, locToTransform);

                    Debug.Log(string.Format("LM {0}: X={1}, Y={2}", projectedCRS, transformedPoint[0], transformedPoint[1]));

                    double landmarkHeightGPS;
                    // For example, in relative mode with calibrationHeight 180 and GroundHeight 3,
                    // the height is 180 + 3 - 17 - 1.8 + 0 = 164.2, or 138.7 with the -25.5
                    // offset. In absolute mode, GroundHeight 3 gives 3 + 156.68 + 43.52 - 1.8 =
                    // 201.4.
                    if (isHeightRelativeToCalibration == true)
                        landmarkHeightGPS = calibrationHeight + lm.GroundHeight - heightFrontGussHaus - userHeigth + sceneHeightRelativeToCalibrationHeight;
                    else
                        landmarkHeightGPS = lm.GroundHeight + viennaBase + aproxDiffGPSvsWienStadtData - userHeigth;

                    Debug.Log("LM Height(from GPS): " + landmarkHeightGPS.ToString());

                    // The height goes into the middle component, matching Unity's y-up axis, and
                    // the subtraction is done in doubles before ToVector3 converts the result.
                    transPL = new Vector3d(transformedPoint[0], landmarkHeightGPS, transformedPoint[1]) - meanSourcePoints;

                    GameObject landmarkGO = Instantiate(landmark_column, helmertTransformation.TransformGeo2Local(transPL.ToVector3()), Quaternion.identity);
                    landmarkGO.name = lm.LmName;
                    // If lm.Color is not one of the listed lowercase names, or is null, the column
                    // is white.
                    landmarkGO.GetComponent<Renderer>().material.SetColor("_Color", getColorByName(lm.Color));
                    Vector3 lmLocalScale = new Vector3(lm.SideLenght, lm.Height, lm.SideLenght);
                    // The sizes are added to the prefab's own scale: a (1, 1, 1) prefab with side
                    // 2 and height 10 ends up at (3, 11, 3).
                    landmarkGO.transform.localScale += lmLocalScale;
                    // Raises the column by half its added height; with the identity rotation this
                    // is straight up in world space.
                    landmarkGO.transform.Translate(0f, lm.Height / 2f, 0f);

                    Debug.Log("LM (Unity pos): " + landmarkGO.transform.position.ToString() + " scale: " + landmarkGO.transform.localScale.ToString());
                    this.landmarkGOList.Add(landmarkGO);
                }
            }
            else
            {
                dialogWithUserText.text = "Helmert transformation null! Not calibrated!";
                Debug.LogError("Helmert transformation null! Not calibrated!");
            }
        }
        catch (Exception ex)
        {
            dialogWithUserText.text = "Fail to create landmarks game objects";
            Debug.LogError("Fail to create landmarks game objects: " + ex);
        }
    }

    /// <summary>
    /// Matches exact lowercase names only; any other value, including null, falls to white.
    /// </summary>
    private Color getColorByName(string colorName)
    {
        switch (colorName)
        {
            case "white":
                return Color.white;
            case "black":
                return Color.black;
            case "red":
                return Color.red;
            case "magenta":
                return Color.magenta;
            case "green":
                return Color.green;
            case "cyan":
                return Color.cyan;
            case "yellow":
                return Color.yellow;
            case "blue":
                return Color.blue;
            default:
                return Color.white;
        }
    }


     /// <summary>
     /// Both an exception and a null result end as an empty facadeList, so the mesh building below
     /// simply creates nothing.
     /// </summary>
     private void LoadBuildingFacadesFromFile(string fileName)
    {
        List<BuildingFacade> faceList = new List<BuildingFacade>();
        try
        {
            faceList = ParserGml.LoadBuildingFacadesFromRerouce(fileName);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
        if (faceList == null)
            faceList = new List<BuildingFacade>();
        Debug.Log("Total buildings facade loaded from file: " + faceList.Count.ToString());
        facadeList = faceList;
        LoadBuildingFacadesGameObjects();
    }

    /// <summary>
    /// Vertices are used without any CRS conversion, so they must already be in the calibration's
    /// projected CRS with their height at index 1. The Unity vertices keep the same order as
    /// building.Vertices, which keeps the facade's triangle indices valid.
    /// </summary>
    private void LoadBuildingFacadesGameObjects()
    {
        foreach (BuildingFacade building in facadeList)
        {
            //unity coordinates
            List<Vector3> verticesUnityCoord = new List<Vector3>();

            foreach (double[] pointGeoCoord in building.Vertices)
            {
                Debug.Log(string.Format("Facade vertex {0}: X={1}, Y={2}, , Z={3}", building.CRS, pointGeoCoord[0], pointGeoCoord[1], pointGeoCoord[2]));

                double facadeHeightGPS;
                // This is the same height formula as for landmarks, applied to each vertex's own
                // height, so landmarks and facades stay aligned vertically.
                if (isHeightRelativeToCalibration == true)
                    facadeHeightGPS = calibrationHeight + pointGeoCoord[1] - heightFrontGussHaus - userHeigth + sceneHeightRelativeToCalibrationHeight;
                else
                    facadeHeightGPS = pointGeoCoord[1] + viennaBase + aproxDiffGPSvsWienStadtData - userHeigth;

                Vector3d transformedPointFacade = new Vector3d(pointGeoCoord[0], facadeHeightGPS, pointGeoCoord[2]) - meanSourcePoints;
                Vector3 pointUnityCoord = helmertTransformation.TransformGeo2Local(transformedPointFacade.ToVector3());
                verticesUnityCoord.Add(pointUnityCoord);
            }
            CreateFaceGameObject(verticesUnityCoord, building);
        }
    }

    private void AddBuildingBlocks()
    {
    }

    /// <summary>
    /// Each parent is flipped on its own, so a mix of visible and hidden buildings is inverted
    /// rather than unified.
    /// </summary>
    public void ToggleBuildingsActive()
    {
        foreach (GameObject building in buildingsGOList)
        {
            building.SetActive(!building.activeSelf);
        }
    }

    public void UpdateBuildindsLight()
    {
        foreach (GameObject face in facesGOList)
        {
            var renderer = face.GetComponent<Renderer>();
            // Example: a slider value of 0.5 gives the colour (0.5, 0, 0.5, 1).
            if (sliderBuildingLight.SliderValue > 0.0f)
            {
                // A face keeps its own copy of the building material; only one showing the
                // occluder gets a new copy.
                if (renderer.sharedMaterial == occluderMaterial)
                    renderer.material = buildingMaterial;
                Color updatedColor = new Color(sliderBuildingLight.SliderValue, 0f, sliderBuildingLight.SliderValue, 1f);
                renderer.material.SetColor("_Color", updatedColor);
            }
            else
                renderer.material = occluderMaterial;
        }
    }

    /// <summary>
    /// Destroy is deferred by Unity to the end of the frame, so the lists are replaced at once; the
    /// old objects are no longer reachable from them and are not reused.
    /// </summary>
    internal void DestroyAll()
    {
        foreach (GameObject face in facesGOList)
            Destroy(face);
        foreach (GameObject building in buildingsGOList)
            Destroy(building);
        foreach (GameObject landmark in landmarkGOList)
            Destroy(landmark);

        facesGOList = new List<GameObject>();
        buildingsGOList = new List<GameObject>();
        landmarkGOList = new List<GameObject>();
    }

    /// <summary>
    /// Faces are hidden through their building parents; objects from ExtrudeGround have no parent
    /// and are not affected.
    /// </summary>
    internal void HideAll()
    {
        foreach (GameObject building in buildingsGOList)
            building.SetActive(false);
        foreach (GameObject landmark in landmarkGOList)
            landmark.SetActive(false);
    }

    /// <summary>
    /// Returns the first column whose name matches exactly, so with duplicate names the earliest
    /// one wins; it returns null if none matches.
    /// </summary>
    internal GameObject GetLandmark(string lmName)
    {
        foreach (GameObject landmark in this.landmarkGOList)
        {
            if (String.Equals(landmark.name, lmName))
            {
                Debug.Log("Found " + landmark.name);
                return landmark;
            }
        }
        Debug.Log("Not Found " + lmName);
        return null;
    }

    /// <summary>
    /// Looks up parents by exact name for CreateFaceGameObject; it returns null when no parent
    /// exists yet for that building in this scene.
    /// </summary>
    internal GameObject GetBuilding(string name)
    {
        foreach (GameObject building in this.buildingsGOList)
        {
            if (String.Equals(building.name, name))
            {
                Debug.Log("Found " + building.name);
                return building;
            }
        }
        Debug.Log("Not Found " + name);
        return null;
    }

    private void CreateFaceGameObject(List<Vector3> verticesUnityCoord, BuildingFacade faceObject)
    {
        GameObject me = new GameObject();
        // Unity throws if the "face" tag is not defined in the project's tag list.
        me.tag = "face";
        me.name = faceObject.Name;

        Debug.Log("Face GO Building Parent id: " + faceObject.Name);
        Debug.Log("Face GO Building Parent: " + faceObject.BuildingName);
        // Faces that share a BuildingName are grouped under one parent. The lookup is in this
        // scene's building list, which DestroyAll empties, so a parent that is being destroyed is
        // never reused.
        GameObject buildingParent = GetBuilding(faceObject.BuildingName);
        if (buildingParent == null)
        {
            buildingParent = new GameObject(faceObject.BuildingName);
            Debug.Log("Created Building Parent: " + faceObject.BuildingName);
        }
        // Prevents a reused parent from being recorded twice in buildingsGOList.
        if (!this.buildingsGOList.Contains(buildingParent))
            this.buildingsGOList.Add(buildingParent);
        me.transform.parent = buildingParent.transform;

        Mesh msh = new Mesh();
        msh.vertices = verticesUnityCoord.ToArray();
        // Indices must come in triples and stay below the vertex count, otherwise Unity rejects
        // the triangle assignment.
        msh.triangles = faceObject.Triangles.ToArray();
        msh.RecalculateNormals();
        msh.RecalculateBounds();
        msh.RecalculateTangents();
        var meshFilter = me.AddComponent<MeshFilter>();
        me.AddComponent<MeshRenderer>().material = buildingMaterial;
        meshFilter.mesh = msh;
        meshFilter.mesh.Optimize();

        //param ligh up
        var renderer = me.GetComponent<Renderer>();
        // Creation applies the same slider rule as UpdateBuildindsLight, so new faces match the
        // current lighting.
        if (sliderBuildingLight.SliderValue > 0.0f)
        {
            Color updatedColor = new Color(sliderBuildingLight.SliderValue, 0f, sliderBuildingLight.SliderValue, 1f);
            renderer.material.SetColor("_Color", updatedColor);
        }
        else
            renderer.material = occluderMaterial;

        this.facesGOList.Add(me);
    }

    /// <summary>
    /// Extrudes a footprint polygon into a closed prism in the X-Z plane. The caller's list is
    /// reversed in place if it is clockwise, giving a consistent winding before triangulation.
    /// Bottom vertices 0..n-1 sit at groundHeight and top vertices n..2n-1 at groundHeight +
    /// buildingHeight.
    /// </summary>
    private void ExtrudeGround(List<Vector3> listPoints, float groundHeight, float buildingHeight)
    {
        if (isClockWise(listPoints))
        {
            Debug.Log("Polygon is clockwise!");
            listPoints.Reverse();
        }
        else
            Debug.Log("Polygon is anti-clockwise!");
        
        Vector2[] iPolyPoints = new Vector2[listPoints.Count];

        for (int i = 0; i < listPoints.Count; i++)
            iPolyPoints[i] = new Vector2(listPoints[i].x, listPoints[i].z);

        Triangulator triangulator = new Triangulator(iPolyPoints);

        int[] groundTri = triangulator.Triangulate();

        Vector3[] vertices3D = new Vector3[iPolyPoints.Length * 2];

        for (int i = 0; i < iPolyPoints.Length; i++)
        {
            vertices3D[i].x = iPolyPoints[i].x;
            vertices3D[i].z = iPolyPoints[i].y;
            vertices3D[i].y = groundHeight;

            vertices3D[i + iPolyPoints.Length].x = iPolyPoints[i].x;
            vertices3D[i + iPolyPoints.Length].z = iPolyPoints[i].y;
            vertices3D[i + iPolyPoints.Length].y = (groundHeight + buildingHeight);
        }


        // For a square, n = 4 and the triangulation gives 6 indices, so the array holds 6*2 + 4*6
        // = 36 indices, which is 12 triangles.
        int[] triangles = new int[groundTri.Length * 2 + iPolyPoints.Length * 6]; // Triangles needed to build the mesh, length = 3 * number of triangles to form
        int count = 0;

        for (int i = 0; i < groundTri.Length; i += 3)
        {
            triangles[i] = groundTri[i];
            triangles[i + 1] = groundTri[i + 1];
            triangles[i + 2] = groundTri[i + 2];
        }
        count += groundTri.Length;

        // The top cap reverses each triangle's index order and offsets it by n, so it faces the
        // opposite way to the bottom cap.
        for (int i = 0; i < groundTri.Length; i += 3)
        {
            triangles[count + i] = groundTri[i + 2] + iPolyPoints.Length;
            triangles[count + i + 1] = groundTri[i + 1] + iPolyPoints.Length;
            triangles[count + i + 2] = groundTri[i] + iPolyPoints.Length;
        }
        count += groundTri.Length;

        // Each edge i to i2 gets two wall triangles; the modulo closes the ring. For n = 4 and i =
        // 3 they are (3, 7, 0) and (0, 7, 4).
        for (int i = 0; i < iPolyPoints.Length; i++)
        {
            int i2 = (i + 1) % iPolyPoints.Length;

            triangles[count] = i;
            triangles[count + 2] = i2;
            triangles[count + 1] = i + iPolyPoints.Length;

            triangles[count + 3] = i2;
            triangles[count + 5] = i2 + iPolyPoints.Length;
            triangles[count + 4] = i + iPolyPoints.Length;

            count += 6;
        }

        GameObject extrudedObject = new GameObject();
        Mesh msh = new Mesh();
        msh.vertices = vertices3D;
        msh.triangles = triangles;
        msh.RecalculateNormals();
        msh.RecalculateBounds();
        msh.RecalculateTangents();
        var meshFilter = extrudedObject.AddComponent<MeshFilter>();
        extrudedObject.AddComponent<MeshRenderer>().material = buildingMaterial;
        extrudedObject.tag = "building_mesh";
        extrudedObject.name = "Building";
        meshFilter.mesh = msh;
        meshFilter.mesh.Optimize();

        //param ligh up
        Color updatedColor = new Color(sliderBuildingLight.SliderValue, 0f, sliderBuildingLight.SliderValue, 1f);
        extrudedObject.GetComponent<Renderer>().material.SetColor("_Color", updatedColor);

        // Recorded as a face, so lighting updates and DestroyAll reach it, but HideAll and
        // ToggleBuildingsActive do not.
        this.facesGOList.Add(extrudedObject);
    }


    /// <summary>
    /// Sums (x2 - x1)(z2 + z1) over every edge, including the closing edge, with z in the role of
    /// y; a positive sum counts as clockwise. For example, (0,0), (1,0), (1,1), (0,1) sums to -2,
    /// so the method returns false. An empty list throws at listPoints[0].
    /// </summary>
    private bool isClockWise(List<Vector3> listPoints) {
        float sum = 0;
        for (int i = 0; i < (listPoints.Count - 1); i++)
        {
            sum += (listPoints[i + 1].x - listPoints[i].x) * (listPoints[i + 1].z + listPoints[i].z);
        }
        sum += (listPoints[0].x - listPoints[listPoints.Count - 1].x) * (listPoints[0].z + listPoints[listPoints.Count - 1].z);
        Debug.Log("Sum direction is: " + sum.ToString());

        if (sum > 0)
            return true;
        return false;
    }


    private async System.Threading.Tasks.Task<string> SendGetRequest(string url)
    {
        var response = await httpClient.GetAsync(url);
        // A non-success status throws an HttpRequestException, which each caller's catch turns
        // into a failure message.
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }
    /// <summary>
    /// Sends jsonData as the body with an application/json content type; a non-success status
    /// throws, just as in SendGetRequest.
    /// </summary>
    private async System.Threading.Tasks.Task<string> SendPostRequest(string url, string jsonData)
    {
        var content = new StringContent(jsonData);
        content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
        Debug.Log(content.ToString());
        var response = await httpClient.PostAsync(url, content);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }
}
