// Stand-in for Unity's Vector2, Vector3, Vector4 and Quaternion: plain value types with public fields (rotation is not modelled).
using System;
namespace UnityEngine {
public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public static Vector2 one => new Vector2(1, 1);
	public float magnitude => (float)Math.Sqrt(x * x + y * y);
	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public override bool Equals(object o) => o is Vector2 v && v.x == x && v.y == y;
	public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2;
	public override string ToString() => $"({x:F1}, {y:F1})";
}
public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 down => new Vector3(0, -1, 0);
	public static Vector3 left => new Vector3(-1, 0, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public static Vector3 back => new Vector3(0, 0, -1);
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => (float)Math.Sqrt(sqrMagnitude);
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	/// <summary>
	/// Any index other than 0 or 1 gives z here, where Unity throws IndexOutOfRangeException
	/// outside 0 to 2; this indexer is also read-only.
	/// </summary>
	public float this[int i] => i == 0 ? x : i == 1 ? y : z;
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
	public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
	public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals(object o) => o is Vector3 v && v.x == x && v.y == y && v.z == z;
	public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}
public struct Vector4 {
	public float x, y, z, w;
	public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
}
public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	// Only Euler angles are kept (in x, y, z); w = 1 marks it as a rotation.
	public static Quaternion Euler(float x, float y, float z) => new Quaternion(x, y, z, 1);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	/// <summary>
	/// Compares the stored angles exactly and ignores w, while Unity counts two quaternions as
	/// equal when their dot product is within a small tolerance of 1.
	/// </summary>
	public static bool operator ==(Quaternion a, Quaternion b) => a.x == b.x && a.y == b.y && a.z == b.z;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public override bool Equals(object o) => o is Quaternion q && q == this;
	public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
}
}
