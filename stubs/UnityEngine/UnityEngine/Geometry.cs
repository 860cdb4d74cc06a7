// Stand-in for Unity's Rect, Bounds, Ray and RaycastHit: plain value types.
namespace UnityEngine {
public struct Rect {
	public float x, y, width, height;
	public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }
	public float xMin => x;
	public float yMin => y;
	public float xMax => x + width;
	public float yMax => y + height;
	public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
}
public struct Bounds {
	public Vector3 center, extents;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	public Vector3 size => extents * 2;
	public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
	public Vector3 max { get => center + extents; set => SetMinMax(min, value); }
	public void SetMinMax(Vector3 mn, Vector3 mx) { extents = (mx - mn) * 0.5f; center = mn + extents; }
	public override string ToString() => $"Center: {center}, Extents: {extents}";
}
public struct Ray {
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	public override string ToString() => $"Origin: {origin}, Dir: {direction}";
}
public struct RaycastHit {
	public Collider collider { get; internal set; }
	public float distance { get; internal set; }
}
}
