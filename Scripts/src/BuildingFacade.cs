using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A collection of vertices and the triangles that define a
/// mesh.  This is used to defin wall and roof faces.
/// </summary>
class BuildingFacade

{
    public List<double[]> Vertices 
    {
        get { return vertices;}
    }

    public List<int> Triangles 
    {
        get {return triangles;}
    }

    public string CRS
    {
        get {return cRS;}
        set {cRS = value;}
    }

    public string Name {
        get {return name;}
        set {name = value;}
    }

    public double GroundHeight {
        get { return groundHeight;}
        set { groundHeight = value;}
    }

    public string BuildingName {
        get { return buildingName;}
        set {buildingName = value;}
    }

    /// <summary>
    /// Takes a polygon and a triangle list with indexes and makes
    /// the vertices for a building facade (wall or rroof)
    /// </summary>
    /// <param name="coordsList"> a list of vertices</param>
    /// <param name="triangleList">integers to pick vertex combinations into triangles</param> 
    internal void addMoreToSameFace(double[] coordsList, int[] triangleList)
    {
        // lenght before adding more, to know the diff in indexing.
        int originalVertexListLenght = vertices.Count;  
        // Vertices and triangles are checked separately, so a bad vertex list still lets its
        // triangles be appended, and those indices then point past the vertices actually added.
        if (coordsList.Length %3 == 0) {
            for(int i = 0; i < coordsList.Length; i+=3) {
                double[] vertex = new double[] {coordsList[i], coordsList[i + 1], coordsList[i + 2]};
                vertices.Add(vertex);
            }
        } else {
            Debug.LogError("Surface number of vertices not mod 3. ");
        }
        
        if (triangleList.Length % 3 == 0) {
            for(int i = 0; i< triangleList.Length; i ++) {
                // Incoming indices are relative to coordsList; shifting by the old count keeps
                // them pointing at the new vertices. Example: 4 existing vertices and index 2
                // gives 6.
                int newIndex = triangleList[i] + originalVertexListLenght;
                triangles.Add(newIndex);

            }
        } else {
            Debug.LogError("Triangle list not mod 3. ");
        }
    }

    /// <summary>
    /// Replaces both lists by reference rather than copying, so later addMoreToSameFace calls
    /// modify the caller's lists.
    /// </summary>
    internal void setSurface(List<double[]> vertices, List<int> triangles) {
        this.vertices = vertices;
        this.triangles = triangles;
    }

    /// <summary>
    /// Vertices to  form a Face
    /// </summary>
    List<double[]> vertices = new List<double[]>();
    List<int> triangles = new List<int>();
    
    string name;
    /// <summary>
    /// Default CRS label; setting the property overrides it.
    /// </summary>
    string cRS = "EPSG31256";
    private string buildingName;
    private double groundHeight;
}
