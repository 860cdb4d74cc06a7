// Stand-in for Unity's Physics, Collider and BoxCollider: ray casts against axis-aligned boxes (rotation ignored).
using System.Collections.Generic;
namespace UnityEngine {
public static class Physics {
	/// <summary>
	/// The mask -1 takes every layer, so objects on layer 2 are hit here, unlike Unity, whose
	/// default mask skips the Ignore Raycast layer.
	/// </summary>
	public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, -1);
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
		var all = RaycastAll(ray, distance, layerMask);
		hitInfo = all.Length > 0 ? all[0] : default;
		return all.Length > 0;
	}
	// Every hit, nearest first.
	public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = -1) {
		var r = new List<RaycastHit>();
		foreach (var g in Engine.live)
			if (g._active && (layerMask & (1 << g.layer)) != 0)
				foreach (var c in g.comps) if (c is Collider col && col.Raycast(ray, out var h, distance)) r.Add(h);
		r.Sort((a, b) => a.distance.CompareTo(b.distance));
		return r.ToArray();
	}
}
public class Collider : Component {
	public bool enabled = true;
	internal virtual bool Box(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
	public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
		hitInfo = default;
		if (!enabled || destroyed || !go.live || !go._active || !Box(out var mn, out var mx)) return false;
		float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
		for (int i = 0; i < 3; i++) {
			float o = ray.origin[i], d = ray.direction[i];
			if (Mathf.Abs(d) < 1e-9f) { if (o < mn[i] || o > mx[i]) return false; continue; }
			float a = (mn[i] - o) / d, b = (mx[i] - o) / d;
			if (a > b) { var s = a; a = b; b = s; }
			if (a > t0) t0 = a;
			if (b < t1) t1 = b;
		}
		// Like Unity, a ray that starts inside the box does not hit it.
		if (t0 > t1 || t0 < 0 || t0 > distance) return false;
		hitInfo = new RaycastHit { collider = this, distance = t0 };
		return true;
	}
}
public class BoxCollider : Collider {
	public Vector3 center { get; set; }
	public Vector3 size { get; set; } = Vector3.one;
	internal override bool Box(out Vector3 min, out Vector3 max) {
		var s = transform.lossyScale;
		var c = transform.position + Vector3.Scale(center, s);
		var h = Vector3.Scale(size, s) * 0.5f;
		h = new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z));
		min = c - h; max = c + h;
		return true;
	}
}
}
