using UnityEngine;

[RequireComponent (typeof(PolygonCollider2D))]
public class ColliderToMesh : MonoBehaviour {

	public Material MeshMaterial;
	public Vector3 Scale;

	void Start () {
		PolygonCollider2D poly2D = gameObject.GetComponent<PolygonCollider2D>();
		// Starts at 0, so every path of the collider gets a mesh.
		for (int i = 0; i < poly2D.pathCount; i++)
		{
			Mesh m = new Mesh();
			Vector2[] p = poly2D.GetPath(i);

			Vector3[] Position = new Vector3[p.Length];
			for (int ii = 0; ii < p.Length; ii++)
			{
				Vector2 v = p[ii];
				Position[ii] = new Vector3(v.x, v.y, 0);
			}

			// The triangulator indexes the same points in the same order, so its indices match
			// Position.
			Triangulator tr = new Triangulator(p);
			int[] triangles = tr.Triangulate();

			m.vertices = Position;
			m.triangles = triangles;
			GameObject go = new GameObject("Polygon Mesh "+i);
			// The local position is kept when parenting, then the local scale is replaced by
			// Scale.
			go.transform.SetParent(transform,false);
			go.transform.localScale = Scale;
			MeshFilter filter = go.AddComponent<MeshFilter>();
			MeshRenderer render = go.AddComponent<MeshRenderer>();
			render.material = MeshMaterial;
			filter.mesh = m;
		}
	}
}
