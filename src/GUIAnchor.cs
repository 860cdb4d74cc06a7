/*
 * Adjusts a GUI object once, from Awake, so a layout built for a 3:2 landscape or 2:3 portrait
 * screen fits the camera's real aspect ratio; the anchor flags decide how its x position moves,
 * and eScaleType decides whether its width scales too.
 */
using UnityEngine;

public class GUIAnchor : MonoBehaviour {

	[System.Serializable]
	public class Anchor
	{
		public bool left;
		public bool right;
	}
	
	public enum eScaleType
	{
		NONE,
		ALL,
		H_ALL,
		H_LOWER,
		H_UPPER,
	}
	
	public Camera camera;
	
	private float _aspect = 3.0f / 2.0f;
	
	public Anchor anchor = new Anchor();
	
	public eScaleType scale;
	
	public float scaleAspect = 0.0f;
	
	void Awake()
	{
		RecalcLayout();
	}
	
	void Start () {		
	}

	void RecalcLayout()
	{
		if (null == camera) camera = Camera.main;

		if (Application.isEditor)
		{
			_aspect = camera.aspect > 1.0f ? 3.0f / 2.0f : 2.0f / 3.0f;
		}
		else
		{
			_aspect = (Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight) ? 3.0f / 2.0f : 2.0f / 3.0f;
		}

		float aspect = camera.aspect;
		// Flips the camera ratio into the reference orientation, e.g. reference 1.5 with a 0.5625
		// portrait camera gives 1.778.
		if (_aspect > 1.0f && aspect < 1.0f || _aspect < 1.0f && aspect > 1.0f)
		{
			aspect = 1.0f / aspect;
		}
		
		if (camera.aspect == _aspect)
		{
			return;
		}
		
		Vector3 pos = transform.position;
		
		if (anchor.left && anchor.right)
		{
			// Both anchors stretch the offset from the camera centre by aspect / _aspect, e.g.
			// 1.778 / 1.5 ≈ 1.185.
			pos.x = (pos.x - camera.transform.position.x) * (aspect / _aspect) + camera.transform.position.x;
			transform.position = pos;
		}
		else if (anchor.left)
		{
			// With orthographicSize 5 and aspect 1.778, x changes by 5 × (1.5 − 1.778) ≈ −1.39,
			// following the left screen edge.
			pos.x = pos.x + camera.orthographicSize * (_aspect - aspect);
			transform.position = pos;
		}
		else if (anchor.right)
		{
			pos.x = pos.x - camera.orthographicSize * (_aspect - aspect);
			transform.position = pos;
		}
		
		if (scale == eScaleType.ALL)
		{
			gameObject.transform.localScale *= aspect / _aspect;
		}
			
		if (
			scale == eScaleType.H_ALL ||
			(scale == eScaleType.H_UPPER && aspect > _aspect) ||
			(scale == eScaleType.H_LOWER && aspect < _aspect)
		)
		{
			transform.localScale = new Vector3((aspect / _aspect) * transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
	}
}
