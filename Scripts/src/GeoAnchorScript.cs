/*
 * Stores geo data for one anchored object: a projected coordinate, a WG84 coordinate and an asa_id
 * string. They are exposed through plain get/set properties that do no checks or conversion, so
 * setting one coordinate never updates the other.
 */
using Newtonsoft.Json;
using SpatialTransformer;
using UnityEngine;
using Microsoft.MixedReality.Toolkit.Utilities;
using GeoAPI.CoordinateSystems;
using GeoAPI.CoordinateSystems.Transformations;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;


using GeoAPI;


public class GeoAnchorScript : MonoBehaviour
{
    private Vector3d sourceGeoCoordinateProj;
    private Vector3d sourceGeoCoordinateWG84;
    private string asa_id;

    public Vector3d SourceGeoCoordinateProj
    {
        get { return sourceGeoCoordinateProj; }
        set { sourceGeoCoordinateProj = value; }
    }
    public Vector3d SourceGeoCoordinateWG84
    {
        get { return sourceGeoCoordinateWG84; }
        set { sourceGeoCoordinateWG84 = value; }
    }
    public string Asa_id
    {
        get { return asa_id; }
        set { asa_id = value; }
    }
}
