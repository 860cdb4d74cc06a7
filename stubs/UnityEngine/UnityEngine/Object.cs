// Stand-in for Unity's Object: Unity null semantics, Destroy at the end of the frame, Instantiate, FindObjectsOfType.
using System;
using System.Collections.Generic;
namespace UnityEngine {
public class Object {
	internal bool destroyed;
	string _name;
	static int nextId;
	int id = ++nextId;
	public string name {
		get => this is Component c && !ReferenceEquals(c.go, null) ? c.go.name : _name;
		set { if (this is Component c && !ReferenceEquals(c.go, null)) c.go.name = value; else _name = value; }
	}
	public override string ToString() => name + " (" + GetType().FullName + ")";
	public override bool Equals(object o) => ReferenceEquals(o, this) || (o == null && destroyed);
	public override int GetHashCode() => id;
	static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
	public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => !Dead(o);

	public static void Destroy(Object obj) => Engine.QueueDestroy(obj);
	public static void DestroyObject(Object obj) => Engine.QueueDestroy(obj);
	public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
	public static void DontDestroyOnLoad(Object target) { var g = target as GameObject ?? (target as Component)?.go; if (g != null) g.keep = true; }
	public static Object[] FindObjectsOfType(Type type) {
		var r = new List<Object>();
		foreach (var g in Engine.live) {
			if (!g.active) continue;
			if (type.IsInstanceOfType(g)) r.Add(g);
			foreach (var c in g.comps) if (type.IsInstanceOfType(c)) r.Add(c);
		}
		return r.ToArray();
	}
	public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
	public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
	internal Object CloneAsset() { var o = (Object)MemberwiseClone(); o.id = ++nextId; o._name = _name + "(Clone)"; return o; }
}
}
