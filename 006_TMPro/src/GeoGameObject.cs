using UnityEngine;
using GeoAPI.Geometries;

/// <summary>
/// Contains geomtry of a game object in form of a Geometry(-Feature) as well
/// as the centroid in WGS-coordinates.
/// </summary>
public class GeoGameObject : MonoBehaviour
{
    private IGeometry geometry;
    private IPoint centroid;
    private string geoFeaturename;

    /// <summary>
    /// Standard constructor.
    /// </summary>
    public GeoGameObject(IPoint centroid, string geoFeaturename)
    {
        // Only the centroid and feature name are set here; geometry keeps its default.
        this.centroid = centroid;
        this.geoFeaturename = geoFeaturename;
    }
}
