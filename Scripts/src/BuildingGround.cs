using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The building footprint
/// </summary>
public class BuildingGround 
{
    /// <summary>
    /// Holds the coordinates of the ground polygon representing the footprint of the buildings.
    /// </summary>
    public List<double[]> GroundPolygon 
    {
        get {return groundPolygon; }
        set{ groundPolygon = value; }
    }

    /// <summary>
    /// System to represent fields. They do not adhere to XYZ order
    /// </summary>
    public string CRS 
    {
        get { return cRS; }
        set { cRS = value; }
    }

    /// <summary>
    /// Takes a list of floats and crates a polygon that is used to represent the ground
    /// </summary>
    /// <param name="listFloat">coordinates of polygon elements</param>
    public void setGroundPolygonFromPoslist(double[] listFloat) {
        // An odd-length list is ignored without any log and leaves the polygon unchanged.
        if (listFloat.Length %2 == 0) {
            // The loop stops before the last pair, so the final point is dropped. For a closed
            // ring whose last point repeats the first, this removes the duplicate; 6 values give 2
            // points.
            for(int i = 0; i < listFloat.Length-2; i+=2) {
                // Each pair is stored swapped, second value first, so the source order is not kept
                // as X,Y.
                double[] pointXZ = {listFloat[i + 1], listFloat[i]};
                Debug.Log($"Building point {cRS}: X={pointXZ[0]}, Y={pointXZ[1]}"); 
                groundPolygon.Add(pointXZ);
            }
        }
    }

    List<double[]> groundPolygon = new List<double[]>();
    /// <summary>
    /// Default label only; the stored order is swapped, as the CRS summary notes.
    /// </summary>
    string cRS = "WGS84";
}
