// Builders for the scenes and prefabs: GameObjects with a name, parent, local position and components.
using UnityEngine;

/// <summary>
/// Static builders for scenes and prefabs. Most return the component they add, so calls nest, as in
/// Anchor(Anim(Button(...))); every object they create goes through Go.
/// </summary>
static class B
{
	/// <summary>
	/// A camera draws these layers through bit masks: HUD gives 1 &lt;&lt; 8 = 256, and UI is bit
	/// 31, the sign bit, so int.MinValue (only bit 31 set) selects that layer alone.
	/// </summary>
	public const int HUD = 8, UI = 31;	// layers: the HUD camera's, PlatformUI's (its camera's mask is int.MinValue)

	/// <summary>
	/// A parent passes its layer on, so everything built under a HUD or UI root is drawn by that
	/// root's camera. The position is set after parenting, so x, y, z are local to the parent, and
	/// world coordinates when parent is null.
	/// </summary>
	public static GameObject Go(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		if (parent != null) { g.layer = parent.layer; g.transform.parent = parent.transform; }
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// An extension method so builders can chain g.Add&lt;T&gt;() on a GameObject.
	/// </summary>
	public static T Add<T>(this GameObject g) where T : Component => g.AddComponent<T>();

	public static Camera Cam(string name, GameObject parent, float size, int mask, float depth, float z)
	{
		// The camera sits at local z on the view axis. size becomes its orthographic half-height,
		// mask is its culling mask, and a higher depth draws later, on top of lower ones.
		var c = Go(name, parent, 0, 0, z).Add<Camera>();
		c.orthographicSize = size;
		c.cullingMask = mask;
		c.depth = depth;
		return c;
	}

	public static tk2dSprite Sprite(string name, GameObject parent, float x, float y, string sprite, float z = 0)
	{
		var g = Go(name, parent, x, y, z);
		g.Add<MeshFilter>();
		g.Add<MeshRenderer>();
		var s = g.Add<tk2dSprite>();
		s.spriteName = sprite;
		return s;
	}

	public static tk2dTextMesh Text(string name, GameObject parent, float x, float y, string text, float z = 0)
	{
		var t = Go(name, parent, x, y, z).Add<tk2dTextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// The collider is always 1 unit deep; w and h and the centre offset are in the object's local
	/// units.
	/// </summary>
	public static BoxCollider Box(GameObject g, float w, float h, float cx = 0, float cy = 0, float cz = 0)
	{
		var b = g.Add<BoxCollider>();
		b.size = new Vector3(w, h, 1);
		b.center = new Vector3(cx, cy, cz);
		return b;
	}

	// A tk2d button: sprite, collider, click sound, and the message it sends to its target.
	public static tk2dButton Button(string name, GameObject parent, float x, float y, string sprite, GameObject target, string message, float w = 5, float h = 5)
	{
		// The collider keeps its default of 5 x 5 local units whatever the sprite's size, unless w
		// and h are passed. The AudioSource is added alongside the button, and its down sound is
		// loaded from Sounds/button.
		var g = Sprite(name, parent, x, y, sprite).gameObject;
		Box(g, w, h);
		g.Add<AudioSource>();
		var b = g.Add<tk2dButton>();
		b.buttonDownSound = Clip("button");
		b.targetObject = target;
		// A null message is stored as an empty string; the item prefabs build their buttons with a
		// null target and a null message.
		b.messageName = message ?? "";
		return b;
	}

	/// <summary>
	/// Returns the same component it was given, so it can wrap a builder call and be wrapped in
	/// turn by Anchor.
	/// </summary>
	public static T Anim<T>(T c) where T : Component { c.gameObject.Add<SimpleAnimation>(); return c; }

	/// <summary>
	/// Exactly one of left and right is set. true pins the object to the camera's left side, false
	/// to its right.
	/// </summary>
	public static T Anchor<T>(T c, Camera cam, bool left) where T : Component
	{
		var a = c.gameObject.Add<GUIAnchor>();
		a.camera = cam;
		a.anchor.left = left;
		a.anchor.right = !left;
		return c;
	}

	/// <summary>
	/// The path is prefixed with "Sounds/", so Clip("bgm") loads Sounds/bgm; a missing clip gives
	/// null.
	/// </summary>
	public static AudioClip Clip(string name) => (AudioClip)Resources.Load("Sounds/" + name, typeof(AudioClip));

	/// <summary>
	/// Four corners centred on the origin, so Quad(2, 2) spans -1 to 1 on both axes. The uv maps
	/// each corner to the matching texture corner, and the triangles (0,1,3) and (0,3,2) run
	/// clockwise as seen from negative z, where the cameras stand.
	/// </summary>
	public static Mesh Quad(float w, float h) => new Mesh {
		vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(-w / 2, h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0) },
		uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0), new Vector2(1, 1) },
		triangles = new[] { 0, 1, 3, 0, 3, 2 },
	};

	// NGUI: a widget's localScale is its size in pixels, so widgets are leaves and groups are plain objects.
	public static T W<T>(string name, GameObject parent, float x, float y, float w, float h, float z = 0) where T : UIWidget
	{
		// The size goes into localScale before the widget is added, so a 960 x 640 background has
		// scale (960, 640, 1).
		var g = Go(name, parent, x, y, z);
		g.transform.localScale = new Vector3(w, h, 1);
		return g.Add<T>();
	}

	public static UISprite USprite(string name, GameObject parent, float x, float y, float w, float h, string sprite, float z = 0)
	{
		var s = W<UISprite>(name, parent, x, y, w, h, z);
		s.spriteName = sprite;
		return s;
	}

	public static UISysFontLabel Label(string name, GameObject parent, float x, float y, string text, int size = 25, float z = -1)
	{
		// The widget's scale is size x size, so a 25-point label has scale (25, 25, 1). The
		// default z of -1 puts it in front of sprites at z 0.
		var l = W<UISysFontLabel>(name, parent, x, y, size, size, z);
		l.FontSize = size;
		l.text = text;
		return l;
	}

	// A clickable NGUI sprite whose UIButtonMessage calls function on target.
	public static T UButton<T>(string name, GameObject parent, float x, float y, float w, float h, string sprite, GameObject target, string function) where T : UISprite
	{
		// Built like USprite, then given a BoxCollider, a UIButton and a UIButtonMessage, which
		// names the function to call on target.
		var s = W<T>(name, parent, x, y, w, h);
		s.spriteName = sprite;
		s.gameObject.Add<BoxCollider>();
		s.gameObject.Add<UIButton>();
		var m = s.gameObject.Add<UIButtonMessage>();
		m.target = target;
		m.functionName = function;
		return s;
	}

	/// <summary>
	/// All five locales get the same string, so every language shows the English text.
	/// </summary>
	public static LocaleString L(string text) => new LocaleString { EN = text, KR = text, CNS = text, CNT = text, JP = text };
}
