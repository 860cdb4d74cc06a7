/*
 * Builds a single quad mesh for the attached MeshFilter from a rectangle, a UV rectangle and an
 * x/y scale, with optional per-corner colours. The mesh is built once in Start, which also runs in
 * the editor. Later changes to the public fields show only after BuildMesh is called again.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class PlaneMeshObject : MonoBehaviour
{
	public Color[] colors;
	
	public Rect region = new Rect(-1f, -1f, 2f, 2f);
	public Rect uv = new Rect(0, 0, 1, 1);
	public Vector3 scale = Vector3.one;
	
	// Use this for initialization
	void Start () {
		BuildMesh();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void BuildMesh()
	{
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		Mesh m = new Mesh();
		
		// Corners are in the order bottom-left, top-left, bottom-right, top-right. The default
		// region with scale one gives corners at (±1, ±1, 0). z is always 0, and scale.z plays no
		// part.
		m.vertices = new Vector3[] {
			Vector3.right * region.xMin * scale.x + Vector3.up * region.yMin * scale.y,
			Vector3.right * region.xMin * scale.x + Vector3.up * region.yMax * scale.y,
			Vector3.right * region.xMax * scale.x + Vector3.up * region.yMin * scale.y,
			Vector3.right * region.xMax * scale.x + Vector3.up * region.yMax * scale.y
		};
		m.uv = new Vector2[] {
			new Vector2 (uv.xMin, uv.yMin),
			new Vector2 (uv.xMin, uv.yMax),
			new Vector2 (uv.xMax, uv.yMin),
			new Vector2 (uv.xMax, uv.yMax)
		};
		// Two triangles, 0-1-3 and 0-3-2, cover the quad and are wound clockwise as seen from
		// negative z.
		m.triangles = new int[] { 0, 1, 3, 0, 3, 2 };

		// Colours apply only when there are exactly four entries, one per vertex in the order
		// above. Otherwise the mesh gets no vertex colours.
		if (colors!=null && colors.Length == 4)
		{
			m.colors = colors;
		}
		
		m.RecalculateBounds();
		m.RecalculateNormals();
		
		filter.mesh = m;
		Mesh m2 = filter.sharedMesh;
		m2.RecalculateBounds();
		m2.RecalculateNormals();
	}
}
