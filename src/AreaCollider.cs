/*
 * Builds a closed prism mesh from an ordered list of local-space outline points, uses it as both
 * the rendered shape and the MeshCollider's mesh, and tests whether world points lie inside it.
 * CreateArea puts a top ring at the highest Y and a bottom ring at the lowest Y. It caps both
 * rings through ear clipping (TriangulatePolygon, NoInterior, Determinant, Orientation) and joins
 * them with wall quads. The editing methods change coords, then call CreateArea before
 * RefreshCollider so the collider sees the rebuilt mesh. The mesh is only assigned in OnEnable or
 * CopyValuesFrom, so rebuilds need one of those to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshCollider), typeof(MeshRenderer), typeof(MeshFilter))]
public class AreaCollider : MonoBehaviour
{
    public bool showHandles;
    /// <summary>
    /// The one Mesh shared by the MeshFilter and MeshCollider; CreateArea clears and refills it in
    /// place rather than replacing it.
    /// </summary>
    Mesh mesh;

    [SerializeField]
    public List<Vector3> coords = new List<Vector3>();

    public int NbCoords
    {
        get
        {
            return coords.Count;
        }
    }

    private string AreaName
    {
        get
        {
            return transform.name + "Area";
        }
    }


    public virtual void CopyValuesFrom(AreaCollider other)
    {
        // The list and the mesh are assigned by reference, so both components then edit the same
        // points and the same Mesh object.
        coords = other.coords;
        showHandles = other.showHandles;
        mesh = other.mesh;
    }

    public void OnEnable()
    {
        MeshCollider meshCollider = gameObject.GetComponent<MeshCollider>();
        if (meshCollider == null)
        {
            meshCollider = gameObject.AddComponent<MeshCollider>();
        }
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }
        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        if (meshRenderer.sharedMaterial == null)
        {
            meshRenderer.sharedMaterial = new Material(Shader.Find("Hidden/AreaTrigger"));
        }
        // An existing shared mesh is reused as it is and not rebuilt from coords; only a missing
        // mesh is built here.
        mesh = meshFilter.sharedMesh;
        if (mesh == null)
        {
            mesh = new Mesh
            {
                name = AreaName
            };
            AreaCollider.CreateArea(ref mesh, coords);
            meshCollider.sharedMesh = mesh;
            meshFilter.sharedMesh = mesh;

        }

        meshCollider.isTrigger = false;
        meshCollider.convex = false;


    }

    public void UpdateHandles()
    {

    }

    enum PolygonOrientation
    {
        CounterClockWise = 0,
        ClockWise = 1
    }

    static float GetMaxY(List<Vector3> coords)
    {
        // On an empty list this start value is returned unchanged, as float.MaxValue is in
        // GetMinY.
        float maxY = float.MinValue;
        for (int i = 0; i < coords.Count; i++)
        {
            if (maxY < coords[i].y)
            {
                maxY = coords[i].y;
            }
        }
        return maxY;
    }

    static float GetMinY(List<Vector3> coords)
    {
        float minY = float.MaxValue;
        for (int i = 0; i < coords.Count; i++)
        {
            if (minY > coords[i].y)
            {
                minY = coords[i].y;
            }
        }
        return minY;
    }


    public void Reset()
    {
        // Rebuilds the mesh only; the collider is not refreshed here.
        AreaCollider.CreateArea(ref mesh, coords);
    }

    public bool ContainsPoint(Vector3 v)
    {
        v = transform.InverseTransformPoint(v);
        // Height test in local space against the raw lowest and highest coordinate Y; with no
        // coords the two sentinel values make any finite y fail it.
        if (v.y < GetMinY(coords) || v.y > GetMaxY(coords))
            return false;

        if (NbCoords < 3)
            return false;

        Vector3 p0 = coords[0];
        Vector3 p1 = coords[1];
        Vector3 p2 = coords[2];

        // Sign of the x-z cross product of the first two edges, taken from the first three points
        // only; it picks the loop direction below.
        float orientation = (p1.x - p0.x) * (p2.z - p0.z) - (p2.x - p0.x) * (p1.z - p0.z);
        int nbPoints = NbCoords;
        bool inside = false;

        if (orientation >= 0)
        {
            // Even-odd crossing test: each side that spans v.z and crosses that height left of v.x
            // flips inside. For the square (0,0),(1,0),(1,1),(0,1) in x,z and v at (0.5,0.5), only
            // the side at x = 0 qualifies, so one flip gives true.
            for (int i = nbPoints - 1, prev = 0; i >= 0; prev = i--)
            {
                Vector3 current = coords[i];
                Vector3 next = coords[prev];
                // v is inside if x > current.x && x < next.x or x < current.x && x > next.x
                // v is inside if x - [x2-x1(y-y1)/(y2-y1)] < 0 where x1 = 0 if v and next of current
                if ((current.z < v.z && next.z >= v.z) || (next.z < v.z && current.z >= v.z)) // if v is between current and next by height
                {
                    // The half-open span test above guarantees next.z differs from current.z, so
                    // this never divides by zero.
                    if (current.x + (v.z - current.z) / (next.z - current.z) * (next.x - current.x) < v.x) // if v is to the right of the line from current to next
                    {
                        inside = !inside;
                    }
                }
            }
        }
        else
        {
            for (int i = 0, prev = nbPoints - 1; i < nbPoints; prev = i++)
            {
                Vector3 current = coords[i];
                Vector3 next = coords[prev];
                // v is inside if x > current.x && x < next.x or x < current.x && x > next.x
                // v is inside if x - [x2-x1(y-y1)/(y2-y1)] < 0 where x1 = 0 if v and next of current
                if ((current.z < v.z && next.z >= v.z) || (next.z < v.z && current.z >= v.z)) // if v is between current and next by height
                {
                    if (current.x + (v.z - current.z) / (next.z - current.z) * (next.x - current.x) < v.x) // if v is to the right of the line from current to next
                    {
                        inside = !inside;
                    }
                }
            }
        }

        return inside;
    }

    public void RemoveCoords(int number)
    {
        // Points come off the end and at least two must remain: with 5 coords, removing 3 goes
        // ahead, removing 4 returns with nothing changed.
        if (number > NbCoords - 2)
            return;

        coords.RemoveRange(NbCoords - number, number);
        CreateArea(ref mesh, coords);
        RefreshCollider();
    }

    public void AddNewCoords(int number)
    {
        // New points are copies of the last point, or of the origin on an empty list, so they
        // stack on one spot until moved.
        Vector3 latest = Vector3.zero;
        if (NbCoords > 0)
            latest = coords[NbCoords - 1];
        for (int i = 0; i < number; i++)
        {
            // Below two points each copy goes through AddCoord, which rebuilds on its own; later
            // copies are appended directly and rebuilt once below.
            if (NbCoords <= 1)
                AddCoord(latest);
            else
                coords.Add(latest);
        }
        if (NbCoords > 2)
        {
            CreateArea(ref mesh, coords);
            RefreshCollider();
        }
    }

    /// <summary>
    /// Adds a coord and updates the mesh accordingly. 
    /// </summary>
    /// <param name="v">Vector3 of new coord</param>
    public void AddCoord(Vector3 v)
    {
        // A world-space point already inside the area is ignored; otherwise it is stored in local
        // space.
        if (ContainsPoint(v))
            return;
        v = transform.InverseTransformPoint(v);
        coords.Add(v);
        CreateArea(ref mesh, coords);
        RefreshCollider();
    }

    public void UpdateArea()
    {
        CreateArea(ref mesh, coords);
        RefreshCollider();
    }

    private void RefreshCollider()
    {
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        // Clearing the reference first makes the MeshCollider take the mesh again, since the same
        // Mesh object was changed in place.
        meshCollider.sharedMesh = null;
        meshCollider.sharedMesh = mesh;
    }

    /// <summary>
    /// Vertices 0..n-1 form the top ring and n..2n-1 the bottom ring. Indices hold n-2 top cap
    /// triangles, then n-2 bottom cap triangles, then 2n wall triangles: for n = 4 that is 2 + 2 +
    /// 8 = 12 triangles and 36 indices. Zero or one point leaves the mesh untouched.
    /// </summary>
    public static void CreateArea(ref Mesh mesh, List<Vector3> coords)
    {
        if (coords.Count <= 1)
            return;

        mesh.Clear();
        int nbVertices = coords.Count; // we want two vertices per coord
        int vertexDupeOffset = coords.Count;
        var halfTris = (nbVertices - 2) * 2;
        int nbTriangles = nbVertices * 2 + halfTris;
        int trianglesCount = nbTriangles * 3;
        Vector3[] vertices = new Vector3[nbVertices * 2];
        Vector2[] uvs = new Vector2[nbVertices * 2];
        int[] wallTriangles = new int[trianglesCount];
        float height = GetMaxY(coords);
        float minHeight = GetMinY(coords);
        // A flat outline is given a height of 1: all coords at y = 0 produce rings at y = 1 and y
        // = 0.
        if (Mathf.Abs(minHeight - height) < 0.01f)
        {
            height = minHeight + 1;
        }
        float segment = 1f / nbVertices;
        for (int i = 0; i < nbVertices; i++)
        {
            vertices[i] = coords[i];
            vertices[i].y = height;
            vertices[i + vertexDupeOffset] = coords[i];
            vertices[i + vertexDupeOffset].y = minHeight;
            // U steps along the outline by 1/n (0, 0.25, 0.5, 0.75 for n = 4); V is 0 on the top
            // ring and 1 on the bottom.
            uvs[i] = new Vector2(i * segment, 0);
            uvs[i + vertexDupeOffset] = new Vector2(i * segment, 1);
        }

        if (nbVertices > 2)
        {
            // The whole outline decides; when it is not clockwise the rings swap
            // heights so the fixed index order winds the other way.
            if (Orientation(nbVertices, coords.ToArray()) != PolygonOrientation.ClockWise)
            {
                for (int i = 0; i < nbVertices; i++)
                {
                    Vector3 swap = vertices[i];
                    vertices[i] = vertices[i + vertexDupeOffset];
                    vertices[i + vertexDupeOffset] = swap;
                }
            }

            // Writes the n-2 cap triangles over ring indices 0..n-1 into the first (n-2)*3
            // entries.
            TriangulatePolygon(nbVertices, vertices, ref wallTriangles);

            int halfTrisCount = (halfTris / 2) * 3;
            // Copies each cap triangle onto the other ring by adding n, with its second and third
            // indices swapped so it faces the opposite way; cap indices stay below n, so the
            // modulo by 2n leaves them unchanged.
            for (int i = halfTrisCount; i < halfTris * 3; i += 3)
            {
                wallTriangles[i + 0] = (wallTriangles[i + 0 - halfTrisCount] + vertexDupeOffset) % (nbVertices * 2);
                wallTriangles[i + 1] = (wallTriangles[i + 2 - halfTrisCount] + vertexDupeOffset) % (nbVertices * 2);
                wallTriangles[i + 2] = (wallTriangles[i + 1 - halfTrisCount] + vertexDupeOffset) % (nbVertices * 2);
            }
        }

        // With two points there are no caps, and the walls start at index 0.
        int nbWallTriangles = (nbVertices > 2) ? halfTris * 3 : 0;
        int counter = nbWallTriangles;
        for (int i = 0; i < nbVertices; i++)
        {
            // Each side i gets two triangles joining vertex i and the next on both rings, and the
            // modulo wraps the last side back to vertex 0: for n = 4, i = 3 gives (3, 7, 0) and
            // (0, 7, 4).
            wallTriangles[counter++] = i;
            wallTriangles[counter++] = i + vertexDupeOffset;
            wallTriangles[counter++] = (i + 1) % nbVertices;
            wallTriangles[counter++] = ((i + 1) % nbVertices);
            wallTriangles[counter++] = i + vertexDupeOffset;
            wallTriangles[counter++] = vertexDupeOffset + ((i + 1) % nbVertices);
        }


        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = wallTriangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    static PolygonOrientation Orientation(int n, Vector3[] v)
    {
        // Shoelace sum over x and z, starting with the closing edge from the last point to the
        // first; a zero sum counts as CounterClockWise.
        float side = v[n - 1].x * v[0].z - v[0].x * v[n - 1].z;
        for (int i = 0; i < n - 1; i++)
            side += v[i].x * v[i + 1].z - v[i + 1].x * v[i].z;
        return side >= 0 ? PolygonOrientation.CounterClockWise : PolygonOrientation.ClockWise;
    }

    static PolygonOrientation Determinant(int p1, int p2, int p3, Vector3[] v)
    {
        // Sign of the x-z cross product of p1→p2 and p1→p3; collinear points (det 0) count as
        // CounterClockWise.
        float det = (v[p2].x - v[p1].x) * (v[p3].z - v[p1].z) - (v[p3].x - v[p1].x) * (v[p2].z - v[p1].z);
        return det >= 0 ? PolygonOrientation.CounterClockWise : PolygonOrientation.ClockWise;
    }

    //distance w/o square root
    static float SquaredDistance(float x1, float z1, float x2, float z2)
    {
        float r1 = x1 - x2; float r2 = z1 - z2;
        return r1 * r1 + r2 * r2;
    }

    static bool NoInterior(int p1, int p2, int p3, Vector3[] v, int[] vp, int n, PolygonOrientation poly_or)
    {
        for (int i = 0; i < n; ++i)
        {
            int p = vp[i];
            if (p == p1 || p == p2 || p == p3)
                continue;
            // A vertex is passed over when it lies on the far side of at least one edge, each
            // tested in reverse; a vertex that fails all three tests rejects the triangle as an
            // ear.
            if (Determinant(p2, p1, p, v) == poly_or ||
                Determinant(p1, p3, p, v) == poly_or ||
                Determinant(p3, p2, p, v) == poly_or)
                continue;
            return false;
        }
        return true;
    }

    // n = coords.Count
    static void TriangulatePolygon(int n, Vector3[] v, ref int[] indices)
    {
        // vp holds the indices of the vertices not yet clipped, in outline order; only its first
        // id entries are live.
        int[] vp = new int[v.Length];
        int i;
        PolygonOrientation poly_or = Orientation(n, v);

        //put all vertex of v into vp respecting the orientation, so we can delete all vertex with an ear and do the rest with the remaining
        for (i = 0; i < n; ++i)
            vp[i] = i;

        int index_count = 0;
        int id = n;
        // Each pass clips one vertex until three remain, so n points yield n-2 triangles.
        while (id > 3)
        {
            float h = float.MaxValue;
            int index = 0;
            for (int t = 0; t < id; t++)
            {
                int p1 = t - 1; int p3 = t + 1;
                if (t == 0)
                    p1 = id - 1;
                else if (t == id - 1)
                    p3 = 0;

                // An ear turns the same way as the whole outline and holds no other remaining
                // vertex; among the ears, the one with the smallest SquaredDistance score wins,
                // and the first one found wins ties.
                if (Determinant(vp[p1], vp[t], vp[p3], v) == poly_or &&
                    NoInterior(vp[p1], vp[t], vp[p3], v, vp, id, poly_or))
                {
                    float dist;
                    if ((dist = SquaredDistance(v[vp[p1]].x, v[vp[p1]].y, v[vp[p3]].x, v[vp[p3]].y)) < h)
                    {
                        h = dist;
                        index = t;
                    }
                }
            }

            // If no ear is found the method stops, and cap entries it has not written keep their
            // previous values.
            if (h == float.MaxValue)
                return;
            else
            {
                int i1, i2, i3;
                i1 = index - 1; i3 = index + 1;
                if (index == 0)
                    i1 = id - 1;
                else if (index == id - 1)
                    i3 = 0;
                indices[index_count++] = vp[i1];
                indices[index_count++] = vp[index];
                indices[index_count++] = vp[i3];
                id = id - 1;
                // Shifts later entries left to drop the clipped vertex while keeping the outline
                // order.
                for (int t = index; t < id; t++)
                {
                    vp[t] = vp[t + 1];
                }
            }
        }

        // The last three remaining vertices form the final triangle; for n = 3 it is the only one.
        indices[index_count++] = vp[0];
        indices[index_count++] = vp[1];
        indices[index_count] = vp[2];
    }
}
