using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Networking;

/// <summary>
/// A collection of Polygons, a building
/// </summary>
public class Building 
{
    /// <summary>
    /// Adds a polygon to the building
    /// </summary>
    /// <param name="listFloat">XYZ XYZ XYZ..</param>
    public void AddPoly(double[] listFloat){ 
        // Input is read as XYZ triples; the second and third values are swapped so the source Z
        // becomes Unity's Y (up). Only that middle Unity axis, taken from the source Z, is divided
        // by 100.
        List<Vector3> vectorVerts = new List<Vector3>();
        // A length not divisible by 3 adds nothing at all, with no log, so a malformed list
        // silently drops the whole polygon.
        if (listFloat.Length %3 == 0) {
            for(int i = 0; i < listFloat.Length; i+=3) 
            {
                vectorVerts.Add(new Vector3(Convert.ToSingle(listFloat[i]),Convert.ToSingle(listFloat[i+2])/100, Convert.ToSingle(listFloat[i+1]))); //Measurements in cm, we are dealing in m
            }
            listPolys.Add(new Polygon(vectorVerts));
        }
    }
    /// <summary>
    /// Draw all polygons of this building
    /// </summary>
    public void Draw() {
        foreach (var poly in listPolys) {
            poly.Draw();
        }
    }

    private List<Polygon> listPolys = new List<Polygon>();

}
