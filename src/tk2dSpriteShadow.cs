/*
 * Adds a tinted copy of this object's tk2dSprite as a child, offset by a world-space direction.
 * Awake builds the child, copies the sprite into it and applies the shadow colour. Update
 * re-applies the offset each frame.
 */
using UnityEngine;

public class tk2dSpriteShadow : MonoBehaviour {

	GameObject _shadow;
	public Vector3 _shadowDirection = new Vector3(0.2f, -0.2f, 0.2f);
	public Color _shadowColor = new Color(0.0f, 0.0f, 0.0f, 0.375f);

	public Vector3 shadowDirection {
		get {return _shadowDirection;}
		set {_shadowDirection = value;}
	}
	
	/// <summary>
	/// Setting this after Awake only changes the field; the shadow sprite keeps the colour it got
	/// in Awake.
	/// </summary>
	public Color shadowColor {
		get {return _shadowColor;}
		set {_shadowColor = value;}
	}

	// Use this for initialization
	
	void Awake() {
		_shadow = new GameObject(gameObject.name + "_shadow");
		
		_shadow.transform.parent = gameObject.transform;
		_shadow.transform.position = gameObject.transform.position + _shadowDirection;
		_shadow.transform.localScale = Vector3.one;
		_shadow.transform.localEulerAngles = Vector3.zero;
		
		_shadow.AddComponent("MeshFilter");
		_shadow.AddComponent("MeshRenderer");
		_shadow.AddComponent("tk2dSprite");
		
		// Awake expects a tk2dSprite on this same object to copy from.
		tk2dSprite original = gameObject.GetComponent<tk2dSprite>();
		tk2dSprite newSprite = _shadow.GetComponent<tk2dSprite>();
		
		original.CopyTo(newSprite);
		
		newSprite.color = _shadowColor;
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	    // The offset is added in world space, so the shadow keeps its direction when the parent
	    // rotates.
	    _shadow.transform.position = gameObject.transform.position + _shadowDirection;
	}
}
