using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class tk2dSpriteMeshParticle : MonoBehaviour {

	public GameObject _gameObject;

	Mesh _mesh;
	
	public Vector3[] _vertices;
	public Vector2[] _uvs;

	void Awake() {
		if (null == _gameObject) {
			// With no target set, the parent is used. This throws on a root object.
			_gameObject = transform.parent.gameObject;
		}
	}

	// Use this for initialization
	void Start () {
		BuildMesh();
	}

	/// <summary>
	/// Copies vertices and UVs into a new Mesh, so changing this object's mesh leaves the source
	/// untouched.
	/// </summary>
	public void BuildMesh() {
		// The mesh made by an earlier call is replaced below.
		if (null != _mesh) {
			Destroy(_mesh);
		}
		_mesh = _gameObject.GetComponent<MeshFilter>().mesh;
		
		_vertices = new Vector3[_mesh.vertices.Length];
		_mesh.vertices.CopyTo(_vertices,0);

		_uvs = new Vector2[_mesh.uv.Length];
		_mesh.uv.CopyTo(_uvs,0);

		Mesh mesh = new Mesh();
		mesh.vertices = _vertices;
		mesh.uv = _uvs;
		mesh.colors = _mesh.colors;
		mesh.triangles = _mesh.triangles;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		gameObject.GetComponent<MeshFilter>().mesh = mesh;
		_mesh = mesh;
	}

	void OnDestroy() {
		// A mesh made at run time is not freed with its object.
		if (null != _mesh) {
			Destroy(_mesh);
		}
	}
}
