// Stand-in for Unity's asset types: AudioClip, Texture, Texture2D, TextAsset, Material, Shader, PhysicMaterial, Mesh. They hold values only.
using System.Text;
namespace UnityEngine {
public class AudioClip : Object { public float length { get; set; } }
public class Texture : Object {
	public int width { get; protected set; } = 64;
	public int height { get; protected set; } = 64;
}
public class Texture2D : Texture {
	Texture2D() { }
	public Texture2D(int width, int height) { this.width = width; this.height = height; }
	public void SetPixel(int x, int y, Color color) { }
	public Color GetPixel(int x, int y) => Color.clear;
	public void Apply() { }
}
public class TextAsset : Object {
	internal byte[] data = new byte[0];
	public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
	public byte[] bytes => data;
}
public class Shader : Object {
	public static Shader Find(string name) => new Shader { name = name };
}
public class Material : Object {
	public Material() { }
	public Material(Shader shader) { this.shader = shader; }
	public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
	public Shader shader { get; set; }
	public Color color { get; set; } = Color.white;
	public Texture mainTexture { get; set; }
}
public class PhysicMaterial : Object { }
public sealed class Mesh : Object {
	public Vector3[] vertices { get; set; } = new Vector3[0];
	public Vector3[] normals { get; set; } = new Vector3[0];
	public Vector2[] uv { get; set; } = new Vector2[0];
	public Color[] colors { get; set; } = new Color[0];
	public int[] triangles { get; set; } = new int[0];
	public Bounds bounds { get; set; }
	public void Clear() { vertices = normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	public void RecalculateBounds() {
		if (vertices.Length == 0) { bounds = new Bounds(); return; }
		var b = new Bounds(vertices[0], Vector3.zero);
		foreach (var v in vertices) b.Encapsulate(v);
		bounds = b;
	}
	public void RecalculateNormals() { normals = new Vector3[vertices.Length]; for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.back; }
}
}
