// Stand-in for NGUI's behaviours: panels, grid, buttons, UICamera click dispatch and the colour tween.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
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

// No clipping or drag scrolling here: the contents always fit, so nothing moves.
public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;
	public Vector2 relativePositionOnReset = Vector2.zero;

	public bool shouldMoveHorizontally { get { return false; } }
	public bool shouldMoveVertically { get { return false; } }

	public void ResetPosition() { }
	public void SpringToRelative(float x, float y) { }
}

public class UIDragPanelContents : MonoBehaviour { }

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
	static float lastTime = -1f;

	// One UICamera per frame handles the mouse for all of them.
	void Update()
	{
		if (camera == null || !camera.enabled || lastTime == Time.time) return;
		lastTime = Time.time;
		if (Input.GetMouseButtonDown(0))
		{
			pressedObject = Hit();
			if (pressedObject != null) pressedObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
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
