// Stand-in for Unity's asset types: AudioClip, Texture, Texture2D, TextAsset, Material, Shader, PhysicMaterial, Mesh. They hold values only.
using System.Text;
namespace UnityEngine {
public class AudioClip : Object { }
public class Texture : Object {
	public int width { get; protected set; } = 64;
	public int height { get; protected set; } = 64;
}
public class Texture2D : Texture {
	Texture2D() { }
	public Texture2D(int width, int height) { this.width = width; this.height = height; }
	/// <summary>
	/// Ignores the colour, unlike Unity, which stores the pixel for Apply to upload; Apply does
	/// nothing here either.
	/// </summary>
	public void SetPixel(int x, int y, Color color) { }
	public void Apply() { }
}
public class TextAsset : Object {
	internal byte[] data = new byte[0];
	public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
}
public class Shader : Object { }
public class Material : Object { }
public class PhysicMaterial : Object { }
public sealed class Mesh : Object {
	public Vector3[] vertices { get; set; } = new Vector3[0];
	public Vector2[] uv { get; set; } = new Vector2[0];
	public Color[] colors { get; set; } = new Color[0];
	public int[] triangles { get; set; } = new int[0];
	public void RecalculateBounds() { }
	public void RecalculateNormals() { }
}
}
