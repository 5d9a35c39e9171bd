using System.Collections.Generic;
using System.Linq;
using SpatialTransformer;
using TMPro;
using UnityEngine;

/// <summary>
/// Fits the Helmert transformation between the device's local coordinates and the projected
/// coordinate system from control points: collected GPS spheres, fixed spheres put on surveyed
/// markers, or located anchors. Geographic points are (easting, height, northing).
/// </summary>
public class CalibrationManager : MonoBehaviour
{
    /// <summary>
    /// The spheres StartCalibration spawns.
    /// </summary>
    public List<GameObject> calibration_spheres_list = new List<GameObject>();

    /// <summary>
    /// Stays null until a fit succeeds.
    /// </summary>
    public HelmertTransformation helmertTransformation;
    public Vector3d meanSourcePoints;
    public List<Vector3d> controlPointsSourceProjectedCRS = new List<Vector3d>();

    /// <summary>
    /// With fake coordinates on, a sphere's geographic point is this origin plus its local offset.
    /// </summary>
    public Vector3d fakeOrigin = new Vector3d(2706.09, 200.0, 339384.28);

    /// <summary>
    /// The surveyed markers the fixed spheres are put on.
    /// </summary>
    public Vector3d markerRed = new Vector3d(2706.89, 200.0, 339384.68);
    public Vector3d markerGreen = new Vector3d(2706.42, 200.0, 339385.28);
    public Vector3d markerBlue = new Vector3d(2705.76, 200.0, 339385.28);
    public Vector3d markerYellow = new Vector3d(2705.29, 200.0, 339384.68);

    private bool useFakeCoordinates;
    private readonly string projectedCRS = "EPSG31256";

    /// <summary>
    /// The antenna is worn with the headset, so it is where the main camera is.
    /// </summary>
    public Vector3 getAntenaPosition()
    {
        return Camera.main.transform.position;
    }

    public void setUseFakeCoordinates(bool useFakeCoordinates)
    {
        this.useFakeCoordinates = useFakeCoordinates;
    }

    public string getProjectedCRS()
    {
        return projectedCRS;
    }

    /// <summary>
    /// One control point per collected GPS sphere: the mean of its local points against the mean
    /// of its GPS points in the projected system.
    /// </summary>
    public void setTransformation()
    {
        List<Vector3> localPoints = new List<Vector3>();
        List<Vector3d> geoPoints = new List<Vector3d>();
        int spheres = 0;
        foreach (GameObject sphere in calibration_spheres_list)
        {
            Calibrating calibrating = sphere.GetComponent<Calibrating>();
            if (calibrating == null)
                continue;
            spheres++;
            if (!calibrating.pointCollected)
                continue;

            Vector3 local = calibrating.localPoints.Values.Aggregate(Vector3.zero, (sum, point) => sum + point) / calibrating.localPoints.Count;
            localPoints.Add(local);
            if (useFakeCoordinates)
            {
                geoPoints.Add(fakeGeoPoint(local));
                continue;
            }
            double[] lonLat = { calibrating.GPSPoints.Values.Average(point => point.longitude), calibrating.GPSPoints.Values.Average(point => point.latitude) };
            double[] projected = CRSTransformer.transformPoint("WGS84", projectedCRS, lonLat);
            geoPoints.Add(new Vector3d(projected[0], calibrating.GPSPoints.Values.Average(point => point.altitude), projected[1]));
        }
        fit(localPoints, geoPoints, string.Format("{0} spheres collected, {1} remain", localPoints.Count, spheres - localPoints.Count));
    }

    /// <summary>
    /// Fits from the GPS spheres' own positions and fake coordinates, without GPS.
    /// </summary>
    public void setTransformationIndoorDebugging()
    {
        List<Vector3> localPoints = new List<Vector3>();
        List<Vector3d> geoPoints = new List<Vector3d>();
        foreach (GameObject sphere in calibration_spheres_list)
        {
            if (sphere.GetComponent<Calibrating>() == null)
                continue;
            localPoints.Add(sphere.transform.position);
            geoPoints.Add(fakeGeoPoint(sphere.transform.position));
        }
        fit(localPoints, geoPoints, string.Format("{0} spheres to calibrate with, 3 are needed", localPoints.Count));
    }

    /// <summary>
    /// Pairs each fixed sphere, by name, with the marker it was put on.
    /// </summary>
    public void setTransformationFixedCalibration()
    {
        Dictionary<string, Vector3d> markers = new Dictionary<string, Vector3d>
        {
            { "fixed_sphere_red", markerRed },
            { "fixed_sphere_green", markerGreen },
            { "fixed_sphere_blue", markerBlue },
            { "fixed_sphere_yellow", markerYellow },
        };
        List<Vector3> localPoints = new List<Vector3>();
        List<Vector3d> geoPoints = new List<Vector3d>();
        foreach (KeyValuePair<string, Vector3d> marker in markers)
        {
            GameObject sphere = GameObject.Find(marker.Key);
            if (sphere == null)
                continue;
            localPoints.Add(sphere.transform.position);
            geoPoints.Add(marker.Value);
        }
        fit(localPoints, geoPoints, string.Format("{0} fixed spheres placed, 3 are needed", localPoints.Count));
    }

    /// <summary>
    /// Pairs each located anchor with its projected coordinate.
    /// </summary>
    public void setTransformationSpatialAnchors()
    {
        List<Vector3> localPoints = new List<Vector3>();
        List<Vector3d> geoPoints = new List<Vector3d>();
        foreach (GeoAnchorScript anchor in FindObjectsOfType<GeoAnchorScript>())
        {
            localPoints.Add(anchor.transform.position);
            geoPoints.Add(anchor.SourceGeoCoordinateProj);
        }
        fit(localPoints, geoPoints, string.Format("{0} anchors located, 3 are needed", localPoints.Count));
    }

    private Vector3d fakeGeoPoint(Vector3 local)
    {
        return fakeOrigin + new Vector3d(local.x, local.y, local.z);
    }

    /// <summary>
    /// Below three control points only the message is shown and the transformation stays as it
    /// was.
    /// </summary>
    private void fit(List<Vector3> localPoints, List<Vector3d> geoPoints, string notEnoughPointsMessage)
    {
        TextMeshPro calibrationText = GameObject.Find("CalibrationText").GetComponent<TextMeshPro>();
        if (localPoints.Count < 3)
        {
            calibrationText.text = notEnoughPointsMessage;
            Debug.Log(notEnoughPointsMessage);
            return;
        }

        HelmertTransformation helmert = new HelmertTransformation();
        helmert.PrepareTransformation(localPoints, geoPoints);
        helmert.ComputeApproximateSolution();
        helmert.CalculateParameters();

        helmertTransformation = helmert;
        meanSourcePoints = helmert.meanGeographic;
        controlPointsSourceProjectedCRS = geoPoints;
        calibrationText.text = string.Format("Calibrated with {0} points. HAcc: {1:0.00} m, VAcc: {2:0.00} m", localPoints.Count, helmert.HAcc, helmert.VAcc);
        Debug.Log(calibrationText.text);
    }
}
