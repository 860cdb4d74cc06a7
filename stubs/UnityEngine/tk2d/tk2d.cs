// Stand-in for 2D Toolkit: sprites and text meshes hold their values; tk2dButton sends its message when tapped.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }
	public string spriteName { get; set; }
}

public class tk2dSprite : tk2dBaseSprite
{
	public void CopyTo(tk2dSprite target)
	{
		target.spriteName = spriteName;
		target.color = color;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	Color mColor = Color.white;

	public string text { get; set; }
	public Color color { get { return mColor; } set { mColor = value; } }

	public void Commit() { }
}

public class tk2dButton : MonoBehaviour
{
	public Camera viewCamera;
	public AudioClip buttonDownSound;
	public GameObject targetObject;
	public string messageName = "";

	string mSpriteName;
	bool pressed;

	// Also shown by the tk2dSprite on the button's object.
	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			mSpriteName = value;
			var s = GetComponent<tk2dSprite>();
			if (s != null) s.spriteName = value;
		}
	}

	// viewCamera, else a camera on this object or a parent, else the first that draws this layer, else Camera.main.
	Camera ViewCamera
	{
		get
		{
			if (viewCamera != null) return viewCamera;
			for (var t = transform; t != null; t = t.parent)
				if (t.camera != null) return t.camera;
			foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
				if ((c.cullingMask & (1 << gameObject.layer)) != 0) return c;
			return Camera.main;
		}
	}

	// True when the mouse is over this button's collider with no nearer collider in front.
	bool Over()
	{
		var cam = ViewCamera;
		if (cam == null || !cam.enabled || collider == null) return false;
		RaycastHit hit;
		return Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, cam.cullingMask) && hit.collider == collider;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0)) pressed = Over();
		if (!Input.GetMouseButtonUp(0) || !pressed) return;
		pressed = false;
		if (!Over()) return;
		if (buttonDownSound != null)
		{
			var a = audio != null ? audio : gameObject.AddComponent<AudioSource>();
			a.PlayOneShot(buttonDownSound);
		}
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
			targetObject.SendMessage(messageName, gameObject);
	}

	// The nearest button whose collider the ray hits.
	public static tk2dButton HitTest(Ray ray)
	{
		tk2dButton best = null;
		float dist = Mathf.Infinity;
		foreach (tk2dButton b in Object.FindObjectsOfType(typeof(tk2dButton)))
		{
			RaycastHit hit;
			if (b.collider != null && b.collider.Raycast(ray, out hit, dist) && hit.distance < dist)
			{
				best = b;
				dist = hit.distance;
			}
		}
		return best;
	}
}
