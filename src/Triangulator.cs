/*
 * Triangulates a simple polygon by ear clipping. Triangulate orders the vertex indices
 * counterclockwise using the sign of the shoelace area, then repeatedly cuts off a convex corner
 * that holds no other remaining vertex. It returns the index triples in reverse order. Fewer than
 * three points give an empty array.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits a simple polygon (its points in order, either winding) into triangles by cutting off ears; the indices
/// point into the points it was given.
/// </summary>
public class Triangulator
{
    private readonly Vector2[] _Points;

    public Triangulator(Vector2[] points)
    {
        _Points = points;
    }

    public int[] Triangulate()
    {
        List<int> indices = new List<int>();
        int n = _Points.Length;
        if (n < 3)
        {
            return indices.ToArray();
        }

        List<int> polygon = new List<int>();
        // The shoelace area is positive for counterclockwise order in x-y, so clockwise input is
        // walked backwards and the loop below always sees counterclockwise order.
        bool counterClockwise = Area() > 0f;
        for (int v = 0; v < n; v++)
        {
            polygon.Add(counterClockwise ? v : n - 1 - v);
        }

        // This bounds the passes that find no ear and is reset after each cut. If it runs out, for
        // example on a self-crossing outline, the triangles found so far are returned.
        int guard = 2 * n;
        while (polygon.Count > 2 && guard-- > 0)
        {
            for (int i = 0; i < polygon.Count; i++)
            {
                int a = polygon[(i + polygon.Count - 1) % polygon.Count];
                int b = polygon[i];
                int c = polygon[(i + 1) % polygon.Count];
                if (!IsEar(polygon, a, b, c))
                {
                    continue;
                }
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                polygon.RemoveAt(i);
                guard = 2 * polygon.Count;
                break;
            }
        }

        // Reversing turns each triple (a, b, c) into (c, b, a), so the output triangles are
        // clockwise in x-y.
        indices.Reverse();
        return indices.ToArray();
    }

    private float Area()
    {
        float area = 0f;
        for (int p = _Points.Length - 1, q = 0; q < _Points.Length; p = q++)
        {
            area += _Points[p].x * _Points[q].y - _Points[q].x * _Points[p].y;
        }
        return area * 0.5f;
    }

    private bool IsEar(List<int> polygon, int a, int b, int c)
    {
        Vector2 A = _Points[a], B = _Points[b], C = _Points[c];
        // A corner whose cross product is not positive is reflex or flat, so it cannot be cut.
        if ((B.x - A.x) * (C.y - A.y) - (B.y - A.y) * (C.x - A.x) <= Mathf.Epsilon)
        {
            return false;
        }
        foreach (int p in polygon)
        {
            if (p != a && p != b && p != c && InsideTriangle(A, B, C, _Points[p]))
            {
                return false;
            }
        }
        return true;
    }

    private static bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ab = (B.x - A.x) * (P.y - A.y) - (B.y - A.y) * (P.x - A.x);
        float bc = (C.x - B.x) * (P.y - B.y) - (C.y - B.y) * (P.x - B.x);
        float ca = (A.x - C.x) * (P.y - C.y) - (A.y - C.y) * (P.x - C.x);
        // Points on an edge count as inside, so a vertex that touches the candidate triangle
        // blocks it.
        return ab >= 0f && bc >= 0f && ca >= 0f;
    }
}
