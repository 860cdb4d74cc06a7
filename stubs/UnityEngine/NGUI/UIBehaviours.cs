// Stand-in for NGUI's behaviours: panels, drag scrolling, grid, buttons, UICamera press/drag/click dispatch and the colour tween.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// The panel's area in its own frame: centre x, y and size z, w; none when the size is zero.
	public Vector4 clipRange;

	public void Refresh() { }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;

	// Active children not being destroyed, one cell apart, rightward (Horizontal) or downward (Vertical); by name when sorted.
	public void Reposition()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.active && !Engine.DestroyQueued(transform.GetChild(i).gameObject)) list.Add(transform.GetChild(i));
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < list.Count; i++)
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * i, 0f, list[i].localPosition.z)
				: new Vector3(0f, -cellHeight * i, list[i].localPosition.z);
	}
}

// Drags the panel's content (the widgets below it) across the panel's area, along the axis where the content is
// larger than the area and within the content's bounds; the area stays where it is on screen.
public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;
	public Vector2 relativePositionOnReset = Vector2.zero;

	Vector4 area { get { return GetComponent<UIPanel>().clipRange; } }

	public bool shouldMoveHorizontally { get { return area.z > 0f && NGUITools.WidgetBounds(transform).size.x > area.z; } }
	public bool shouldMoveVertically { get { return area.w > 0f && NGUITools.WidgetBounds(transform).size.y > area.w; } }

	public void ResetPosition() { SpringToRelative(relativePositionOnReset.x, relativePositionOnReset.y); }

	// Places the content at once: 0 puts its left (top) edge at the area's, 1 its right (bottom) edge.
	public void SpringToRelative(float x, float y)
	{
		var b = NGUITools.WidgetBounds(transform);
		var a = area;
		if (a.z <= 0f || a.w <= 0f || b.size.x == 0f || b.size.y == 0f) return;
		float left = b.min.x + a.z / 2f, top = b.max.y - a.w / 2f;
		Move(a.x - (left + (b.max.x - a.z / 2f - left) * x), a.y - (top + (b.min.y + a.w / 2f - top) * y));
	}

	// A drag of delta pixels over the content.
	public void Drag(Vector2 delta)
	{
		var cam = NGUITools.FindCameraForLayer(gameObject.layer);
		var d = transform.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(delta.x, delta.y))) - transform.InverseTransformPoint(cam.ScreenToWorldPoint(Vector3.zero));
		var b = NGUITools.WidgetBounds(transform);
		var a = area;
		Move(shouldMoveHorizontally ? Mathf.Clamp(d.x, a.x + a.z / 2f - b.max.x, a.x - a.z / 2f - b.min.x) : 0f,
			shouldMoveVertically ? Mathf.Clamp(d.y, a.y + a.w / 2f - b.max.y, a.y - a.w / 2f - b.min.y) : 0f);
	}

	public void Press(bool pressed)
	{
		if (!pressed && onDragFinished != null) onDragFinished();
	}

	// Moves the panel, and its area back by as much.
	void Move(float x, float y)
	{
		var panel = GetComponent<UIPanel>();
		transform.localPosition += new Vector3(x, y, 0f);
		panel.clipRange = new Vector4(panel.clipRange.x - x, panel.clipRange.y - y, panel.clipRange.z, panel.clipRange.w);
	}
}

// Hands the drags over it and their release to the UIDraggablePanel above it.
public class UIDragPanelContents : MonoBehaviour
{
	void OnPress(bool pressed)
	{
		var panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (panel != null) panel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		var panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (panel != null) panel.Drag(delta);
	}
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
}

public class UIButton : UIButtonColor { }

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled && !string.IsNullOrEmpty(functionName))
			(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UICamera : MonoBehaviour
{
	public static GameObject fallThrough;

	static GameObject pressedObject;
	static Vector3 lastPosition;
	static float lastTime = -1f;

	// One UICamera per frame handles the mouse for all of them; a move while pressed goes to the pressed object as OnDrag.
	void Update()
	{
		if (camera == null || !camera.enabled || lastTime == Time.time) return;
		lastTime = Time.time;
		if (Input.GetMouseButtonDown(0))
		{
			pressedObject = Hit();
			lastPosition = Input.mousePosition;
			if (pressedObject != null) pressedObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		else if (Input.GetMouseButton(0) && pressedObject != null && Input.mousePosition != lastPosition)
		{
			var delta = Input.mousePosition - lastPosition;
			lastPosition = Input.mousePosition;
			pressedObject.SendMessage("OnDrag", new Vector2(delta.x, delta.y), SendMessageOptions.DontRequireReceiver);
		}
		if (Input.GetMouseButtonUp(0) && pressedObject != null)
		{
			var go = pressedObject;
			pressedObject = null;
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (go != null && Hit() == go) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	// The nearest collider under the mouse for the enabled UICameras, highest camera depth first; else fallThrough.
	static GameObject Hit()
	{
		var cams = new List<Camera>();
		foreach (UICamera u in Object.FindObjectsOfType(typeof(UICamera)))
			if (u.enabled && u.camera != null && u.camera.enabled) cams.Add(u.camera);
		cams.Sort((a, b) => b.depth.CompareTo(a.depth));
		foreach (var c in cams)
		{
			RaycastHit hit;
			float dist = c.farClipPlane - c.nearClipPlane;
			if (Physics.Raycast(c.ScreenPointToRay(Input.mousePosition), out hit, dist > 0f ? dist : Mathf.Infinity, c.cullingMask))
				return hit.collider.gameObject;
		}
		return fallThrough;
	}
}

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public OnFinished onFinished;
	public float duration = 1f;
	protected float factor;

	protected abstract void Sample(float k);

	void Update()
	{
		factor += duration > 0f ? Time.deltaTime / duration : 1f;
		Sample(Mathf.Clamp01(factor));
		if (factor < 1f) return;
		enabled = false;
		if (onFinished != null) onFinished(this);
	}
}

// Tweens the colour of the object's widget (its own, else the first one below it).
public class TweenColor : UITweener
{
	public Color from, to;

	UIWidget Widget
	{
		get
		{
			var w = GetComponent<UIWidget>();
			if (w != null) return w;
			var all = GetComponentsInChildren<UIWidget>();
			return all.Length > 0 ? all[0] : null;
		}
	}

	protected override void Sample(float k)
	{
		var w = Widget;
		if (w != null) w.color = Color.Lerp(from, to, k);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		var tw = go.GetComponent<TweenColor>();
		if (tw == null) tw = go.AddComponent<TweenColor>();
		var w = tw.Widget;
		tw.from = w != null ? w.color : color;
		tw.to = color;
		tw.duration = duration;
		tw.factor = 0f;
		tw.onFinished = null;
		tw.enabled = true;
		return tw;
	}
}
