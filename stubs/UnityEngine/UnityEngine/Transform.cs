// Stand-in for Unity's Transform: parent/children, local and world position and scale (rotation is kept but not applied).
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine {
public class Transform : Component, IEnumerable {
	internal Transform() { }
	Transform _parent;
	internal readonly List<Transform> children = new List<Transform>();
	public Vector3 localPosition { get; set; }
	public Vector3 localScale { get; set; } = Vector3.one;
	public Quaternion localRotation { get; set; } = Quaternion.identity;
	/// <summary>
	/// Write-only here; Unity's localEulerAngles can also be read.
	/// </summary>
	public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value); }
	public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
	public Vector3 position {
		get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
		set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
	}
	public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(p, lossyScale);
	public Vector3 InverseTransformPoint(Vector3 p) => Div(p - position, lossyScale);
	static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
	// Like Unity, re-parenting keeps the world position and scale.
	public Transform parent {
		get => _parent;
		set {
			if (ReferenceEquals(value, _parent)) return;
			Vector3 wp = position, ws = lossyScale;
			_parent?.children.Remove(this);
			_parent = value;
			value?.children.Add(this);
			position = wp;
			localScale = value == null ? ws : Div(ws, value.lossyScale);
		}
	}
	public int childCount => children.Count;
	public Transform GetChild(int index) => children[index];
	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	public Transform Find(string name) {
		Transform t = this;
		foreach (var part in name.Split('/')) { t = t.children.Find(c => c.name == part); if (t == null) return null; }
		return t;
	}
	public Transform FindChild(string name) => Find(name);
}
}
