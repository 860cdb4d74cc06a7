// Stand-in for NGUI's NGUITools helpers.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent) { return Attach(parent, new GameObject("New Game Object")); }

	public static GameObject AddChild(GameObject parent, GameObject prefab) { return Attach(parent, (GameObject)Object.Instantiate(prefab)); }

	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (parent != null)
		{
			var t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		var child = AddChild(go);
		child.name = typeof(T).Name;
		var w = child.AddComponent<T>();
		w.depth = depth;
		child.transform.localScale = new Vector3(100f, 100f, 1f);
		return w;
	}

	static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (var w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	// A BoxCollider around the widgets under go, in go's local frame (depth 0).
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		var box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		var b = WidgetBounds(go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	// The box around the active widgets under root, in root's local frame.
	internal static Bounds WidgetBounds(Transform root)
	{
		Vector3 min = Vector3.zero, max = Vector3.zero;
		bool any = false;
		foreach (var w in root.GetComponentsInChildren<UIWidget>())
		{
			int p = (int)w.pivot;
			float x = -0.5f * (p % 3), y = 0.5f * (p / 3);
			var a = root.InverseTransformPoint(w.transform.TransformPoint(new Vector3(x, y - 1f, 0f)));
			var b = root.InverseTransformPoint(w.transform.TransformPoint(new Vector3(x + 1f, y, 0f)));
			if (!any) { min = max = a; any = true; }
			min = Vector3.Min(min, Vector3.Min(a, b));
			max = Vector3.Max(max, Vector3.Max(a, b));
		}
		var bounds = new Bounds();
		bounds.SetMinMax(min, max);
		return bounds;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (var t = go.transform; t != null; t = t.parent)
		{
			var c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	// Components of type T on active objects, enabled or not.
	public static T[] FindActive<T>() where T : Component
	{
		var list = new List<T>();
		foreach (var o in Object.FindObjectsOfType(typeof(T)))
			if (((T)o).gameObject.active) list.Add((T)o);
		return list.ToArray();
	}

	// The first active camera that draws the layer, preferring those with a UICamera.
	public static Camera FindCameraForLayer(int layer)
	{
		Camera found = null;
		foreach (var c in FindActive<Camera>())
			if ((c.cullingMask & (1 << layer)) != 0)
			{
				if (c.GetComponent<UICamera>() != null) return c;
				if (found == null) found = c;
			}
		return found;
	}
}
