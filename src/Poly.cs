using System.Collections.Generic;
using System.Linq;
using ClipperLib;
using UnityEngine;

/// <summary>
/// One piece of soil: its outline in Clipper units (world units x 100), collider and mesh. The area
/// is in world units squared.
/// </summary>
public class Poly : MonoBehaviour
{
    [HideInInspector]
    public List<IntPoint> path = new List<IntPoint>();
    [HideInInspector]
    public float area;

    Mesh mesh;

    /// <summary>
    /// Square cell of the 1-based grid; cells are 8 / soilMultiple world units wide.
    /// </summary>
    public void CreateMeshAt(int row, int col)
    {
        long size = 800 / GameGlobals.soilMultiple;
        long x = (col - 1) * size;
        long y = (row - 1) * size;
        UpdateMesh(new List<IntPoint> { new IntPoint(x, y), new IntPoint(x + size, y), new IntPoint(x + size, y + size), new IntPoint(x, y + size) });
    }

    /// <summary>
    /// Returns false when nothing is left of the piece.
    /// </summary>
    public bool UpdateMesh(List<IntPoint> newPath)
    {
        path = newPath;
        area = Mathf.Abs((float)Clipper.Area(path)) / 10000f;
        Vector2[] points = path.Select(p => new Vector2(p.X / 100f, p.Y / 100f)).ToArray();
        GetComponent<PolygonCollider2D>().points = points;

        if (mesh == null)
        {
            mesh = new Mesh();
            GetComponent<MeshFilter>().mesh = mesh;
        }
        mesh.Clear();
        mesh.vertices = points.Select(p => (Vector3)p).ToArray();
        mesh.triangles = Triangulate(points);
        mesh.RecalculateBounds();
        return points.Length >= 3 && area > 0;
    }

    public void CleanUp()
    {
        if (mesh != null)
        {
            mesh.Clear();
            Destroy(mesh);
        }
    }

    static float Cross(Vector2 a, Vector2 b, Vector2 c)
    {
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }

    /// <summary>
    /// Ear clipping: an ear is a convex corner with no other point inside its triangle.
    /// </summary>
    static int[] Triangulate(Vector2[] points)
    {
        List<int> triangles = new List<int>();
        List<int> indices = Enumerable.Range(0, points.Length).ToList();
        float signedArea = 0;
        for (int i = 0; i < points.Length; i++)
        {
            Vector2 p = points[i], q = points[(i + 1) % points.Length];
            signedArea += p.x * q.y - q.x * p.y;
        }
        float winding = signedArea >= 0 ? 1f : -1f;

        while (indices.Count > 3)
        {
            bool clipped = false;
            for (int i = 0; i < indices.Count && !clipped; i++)
            {
                int a = indices[(i + indices.Count - 1) % indices.Count];
                int b = indices[i];
                int c = indices[(i + 1) % indices.Count];
                if (Cross(points[a], points[b], points[c]) * winding <= 0)
                    continue;
                bool inside = indices.Any(j => j != a && j != b && j != c &&
                    Cross(points[a], points[b], points[j]) * winding >= 0 &&
                    Cross(points[b], points[c], points[j]) * winding >= 0 &&
                    Cross(points[c], points[a], points[j]) * winding >= 0);
                if (inside)
                    continue;
                triangles.Add(a);
                triangles.Add(b);
                triangles.Add(c);
                indices.RemoveAt(i);
                clipped = true;
            }
            if (!clipped)
                break;
        }
        if (indices.Count == 3)
            triangles.AddRange(indices);
        return triangles.ToArray();
    }
}
