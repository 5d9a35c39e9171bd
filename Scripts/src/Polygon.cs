using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates a game object with a mesh from a number of given points.
/// </summary>
public class Polygon
{

    // List of points of the polygon
    private List<Vector3> listPoints;

    /// <summary>
    /// Standard constructor. Creates a polygon
    /// from a number of given points.
    /// </summary>
    public Polygon(List<Vector3> listPoints)
    {
        // Keeps a reference to the caller's list, so changes to that list show up in later draws.
        this.listPoints = listPoints;
    }

    /// <summary>
    /// Draw mesh: points must be counter clockwise in order to work with unity-rendering
    /// Only works for convex polygons and will draw two triangles (rectangle) if three points aren't
    /// convex.
    /// </summary>
    public void Draw()
    {
        // Construct new game object
        var meshHolder = new GameObject();

        // Each call creates a new, unnamed GameObject; nothing here keeps a reference to it.
        Mesh mesh = new Mesh();

        // Convert vector3 list of points to array for Mesh instance
        Vector3[] meshArrayPoints = new Vector3[listPoints.Count];
        for (int i = 0; i < listPoints.Count; ++i)
        {
            meshArrayPoints[i] = listPoints[i];
        }

        // Indizies-array for triangles
        var meshTriangles = new int[(listPoints.Count - 2) * 3 * 2];

        // Fill indizes array
        int trianglesCount = 0;
        // The index array holds (Count - 2) * 6 slots. Each pass fans one triangle out from
        // point 0, front and back, so 5 points give 3 triangles and 18 slots.
        for (int i = 0; i < (listPoints.Count - 2); ++i) // one triangle of the fan per pass
        {
            // front side
            meshTriangles[trianglesCount] = 0;
            ++trianglesCount;

            meshTriangles[trianglesCount] = i + 1;
            ++trianglesCount;

            meshTriangles[trianglesCount] = i + 2;
            ++trianglesCount;

            // back side
            meshTriangles[trianglesCount] = 0;
            ++trianglesCount;

            meshTriangles[trianglesCount] = i + 2;
            ++trianglesCount;

            meshTriangles[trianglesCount] = i + 1;
            ++trianglesCount;
        }

        mesh.vertices = meshArrayPoints;
        mesh.triangles = meshTriangles;

        MeshFilter meshFilter = meshHolder.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = meshHolder.AddComponent<MeshRenderer>();
        meshRenderer.material.color = Color.white;

        meshFilter.mesh = mesh;

        meshFilter.mesh.Optimize();
    }

    /// <summary>
    /// Draw mesh using Triangulator
    /// Works for any arbitrary polygons
    /// </summary>
    public void Draw2()
    {
        // Convert vector3 list of points to array for Mesh instance
        Vector3[] meshArrayPoints = new Vector3[listPoints.Count];

        for (int i = 0; i < listPoints.Count; ++i)
        {
            meshArrayPoints[i] = listPoints[i];
        }

        // Create 2D array for triangulation
        Vector2[] meshArrayPoints2D = new Vector2[listPoints.Count];

        // Get max/min of each x,y,z
        float x_min = listPoints[0].x;
        // An empty list throws on index 0, so at least one point is required; fewer than three
        // yields no triangles.
        float y_min = listPoints[0].y;
        float z_min = listPoints[0].z;

        float x_max = listPoints[0].x;
        float y_max = listPoints[0].y;
        float z_max = listPoints[0].z;

        for (int i = 1; i < listPoints.Count; ++i)
        {
            x_min = listPoints[i].x < x_min ? listPoints[i].x : x_min;
            y_min = listPoints[i].y < y_min ? listPoints[i].y : y_min;
            z_min = listPoints[i].z < z_min ? listPoints[i].z : z_min;

            x_max = listPoints[i].x < x_max ? x_max : listPoints[i].x;
            y_max = listPoints[i].y < y_max ? y_max : listPoints[i].y;
            z_max = listPoints[i].z < z_max ? z_max : listPoints[i].z;
        }

        // Which coordinates to use for flat shape
        var x = Mathf.Abs(x_max - x_min);
        // The axis with the smallest extent is dropped; a footprint with height range 0 and
        // extents 10 in x, 8 in z is triangulated on x and z. Ties fall through to the x,y
        // projection.
        var y = Mathf.Abs(y_max - y_min);
        var z = Mathf.Abs(z_max - z_min);

        // x becomes flat: use z and y
        if (x < y && x < z)
        {
            for (int i = 0; i < listPoints.Count; ++i)
            {
                meshArrayPoints2D[i] = new Vector2(listPoints[i].y, listPoints[i].z);
            }
        }
        // y becomes flat: use x and z
        else if (y < x && y < z)
        {
            for (int i = 0; i < listPoints.Count; ++i)
            {
                meshArrayPoints2D[i] = new Vector2(listPoints[i].x, listPoints[i].z);
            }
        }
        // z becomes flat: use x and y
        else
        {
            for (int i = 0; i < listPoints.Count; ++i)
            {
                meshArrayPoints2D[i] = new Vector2(listPoints[i].x, listPoints[i].y);
            }
        }

        // Projected points keep the vertex order of meshArrayPoints, so the returned indices
        // address the 3D vertices directly.
        Triangulator tr = new Triangulator(meshArrayPoints2D);

        //The return value is to Mesh.triangels!!!
        int[] indices = tr.Triangulate();

        // Construct new game object
        var meshHolder = new GameObject();

        Mesh mesh = new Mesh();

        mesh.vertices = meshArrayPoints;
        // Winding is anticlockwise in the projected plane; which side faces outward in 3D depends
        // on the chosen axis pair.
        mesh.triangles = indices;

        MeshFilter meshFilter = meshHolder.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = meshHolder.AddComponent<MeshRenderer>();
        meshRenderer.material.color = Color.white;

        meshFilter.mesh = mesh;

        meshFilter.mesh.Optimize();
    }

    /// <summary>
    /// Create meshes that are able to extrude from 
    /// the ground.
    /// </summary>
    public void ExtrudeGround()
    {
        // Create 2D array for triangulation
        Vector2[] meshArrayPoints2D = new Vector2[listPoints.Count];

        for (int i = 0; i < listPoints.Count; ++i)
        {
            // Always projects onto x and z; input y is ignored.
            meshArrayPoints2D[i] = new Vector2(listPoints[i].x, listPoints[i].z);
        }

        Triangulator tr = new Triangulator(meshArrayPoints2D);

        // The return value is to Mesh.triangels!!!
        int[] indices = tr.Triangulate();

        // Construct vertices that extrude from the ground
        Vector3[] vertices = new Vector3[meshArrayPoints2D.Length * 2];
        // Vertex i is the ground copy at y = -1 and i + n the top copy at y = 1, so every
        // extrusion is 2 units tall regardless of input heights.
        for (int i = 0; i < meshArrayPoints2D.Length; ++i)
        {
            // ground
            vertices[i].x = meshArrayPoints2D[i].x;
            vertices[i].z = meshArrayPoints2D[i].y;
            vertices[i].y = -1;

            // top
            vertices[i + meshArrayPoints2D.Length].x = meshArrayPoints2D[i].x;
            vertices[i + meshArrayPoints2D.Length].z = meshArrayPoints2D[i].y;
            vertices[i + meshArrayPoints2D.Length].y = 1;
        }

        // Construct triangles
        int[] triangles = new int[indices.Length * 2 + meshArrayPoints2D.Length * 3 * 2];
        // Triangle array holds one bottom and one top set of indices plus two triangles per edge;
        // a square gives 6 * 2 + 4 * 6 = 36 entries.
        int n = 0;
        // normal triangles
        for (int i = 0; i < indices.Length; i += 3)
        {
            // Bottom keeps the triangulator's winding unchanged.
            triangles[i + 0] = indices[i + 0];
            triangles[i + 1] = indices[i + 1];
            triangles[i + 2] = indices[i + 2];
        }
        n += indices.Length;

        // triangles for top
        for (int i = 0; i < indices.Length; i += 3)
        {
            // Top reverses each triangle and offsets by n, so it faces opposite to the ground
            // copy.
            triangles[n + i + 0] = indices[i + 2] + meshArrayPoints2D.Length;
            triangles[n + i + 1] = indices[i + 1] + meshArrayPoints2D.Length;
            triangles[n + i + 2] = indices[i + 0] + meshArrayPoints2D.Length;
        }
        n += indices.Length;

        // calculate triangles for both sides of shape
        for (int i = 0; i < meshArrayPoints2D.Length; ++i)
        {
            // The last edge wraps back to vertex 0 to close the wall.
            int nextIndex = (i + 1) % meshArrayPoints2D.Length;
            // Each edge becomes a quad of two triangles between the ground and top rings.
            triangles[n + 0] = i;
            triangles[n + 1] = nextIndex;
            triangles[n + 2] = i + meshArrayPoints2D.Length;

            triangles[n + 3] = nextIndex;
            triangles[n + 4] = nextIndex + meshArrayPoints2D.Length;
            triangles[n + 5] = i + meshArrayPoints2D.Length;

            n += 6;
        }

        // add mesh
        var meshHolder = new GameObject();
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;

        MeshFilter meshFilter = meshHolder.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = meshHolder.AddComponent<MeshRenderer>();
        meshRenderer.material.color = Color.white;

        meshFilter.mesh = mesh;

        meshFilter.mesh.Optimize();


    }
}
