using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Triangle decomposer of an array of arbitrary (convex, concave, self-intersecting) polygon vertices.
/// ---
/// Produces a list of indices defining the triangles of the triangulation, each 3 indices in a row defining the indices of 
/// the corner vertices of a triangle in anti-clockwise winding order. Note that for self-intersecting polygons, the orientation 
/// of the polygon (clockwise or anti-clockwise) may change, which means that the winding order of the resulting triangles may not 
/// all be the same... for highly self-intersecting polygons, you may do better using a sweep-line algorithm.
/// The class is used in Draw2 from polygon-class (to create Meshes from polygon)
/// </summary>
public class Triangulator
{
    //Holds the array of 2D points that make up the polygon to be triangularized.
    private List<Vector2> m_points = new List<Vector2>();

    /// <summary>
    /// Default constructor a triangulator that takes in an array of 2D vertices
    /// of an arbitrary polygon.
    /// </summary>
    /// <param name="points">
    /// Points of the polygon.
    /// </param>
    public Triangulator(Vector2[] points)
    {
        // Copies the points into a new list, so later changes to the caller's array do not affect
        // triangulation.
        m_points = new List<Vector2>(points);
    }

    /// <summary>
    /// Traingulates the polygon given from the [points-parameter] in the constructor. The return value is to Mesh.triangels!!!
    /// </summary>
    public int[] Triangulate()
    {
        List<int> indices = new List<int>();

        int n = m_points.Count;
        // Fewer than three points cannot form a triangle, so an empty index array is returned.
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // A positive signed area means anticlockwise order; otherwise the index order is reversed
        // so ear clipping always walks the outline anticlockwise.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;
        // Guard against endless looping: after 2 * nv tries without clipping an ear, as with
        // degenerate or self-intersecting input, the triangles found so far are returned.
        int count = 2 * nv;
        for (int m = 0, v = nv - 1; nv > 2;)
        {
            if ((count--) <= 0)
                return indices.ToArray();

            // v0, v and v2 are three consecutive positions in V, wrapping to 0 at nv.
            int v0 = v;
            if (nv <= v0)
                v0 = 0;
            v = v0 + 1;
            if (nv <= v)
                v = 0;
            int v2 = v + 1;
            if (nv <= v2)
                v2 = 0;

            if (Snip(v0, v, v2, nv, V))
            {
                int a, b, c, s, t;
                a = V[v0];
                b = V[v];
                c = V[v2];
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                m++;
                // Removes the clipped middle vertex from V by shifting the rest left.
                for (s = v, t = v + 1; t < nv; s++, t++)
                {
                    V[s] = V[t];
                }
                nv--;
                // Each successful clip resets the try budget for the smaller outline.
                count = 2 * nv;
            }
        }
        return indices.ToArray();
    }

    /// <summary>
    /// Calculates the area of a given polygon.
    /// </summary>
    private float Area()
    {
        int n = m_points.Count;
        float A = 0.0f;
        // Shoelace sum over each edge p to q; the unit square (0,0),(1,0),(1,1),(0,1) sums to 2,
        // halved to area 1.
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }

    /// <summary>
    /// Finds out if the point uvw contains others points from the given polygon.
    /// </summary>
    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        // u, v and w are positions in V, not point indices; V maps them to m_points.
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];

        // A cross product at or below Epsilon means a reflex or collinear corner, which is never
        // accepted as an ear.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;

        for (p = 0; p < n; p++)
        {
            // The candidate's own corners would always test as inside, so they are skipped.
            if ((p == u) || (p == v) || (p == w))
                continue;

            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Calculates if a point P lies within a given triangle by using edge cross-products.
    /// </summary>
    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // Points exactly on an edge count as inside, so a touching vertex also blocks the ear.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
};
