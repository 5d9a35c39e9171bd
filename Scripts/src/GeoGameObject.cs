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
    /// Sets the centroid and feature name once the component is added, since the engine creates
    /// components itself and runs no constructor with arguments.
    /// </summary>
    public void Initialize(IPoint centroid, string geoFeaturename)
    {
        // Only the centroid and feature name are set here; geometry keeps its default.
        this.centroid = centroid;
        this.geoFeaturename = geoFeaturename;
    }
}
