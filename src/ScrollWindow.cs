/*
 * Scrolls this object's local position by dragging. Every position is measured as an offset from
 * the spot InitScroll recorded and is clamped into scrollRange. With cellSize at zero and useAccel
 * on, a release leaves inertia from the last sampled pointer velocity. With a nonzero cellSize, a
 * release snaps to the nearest page, or the next page in the flick direction, using an iTween
 * move. _dragPosition ties the down, press and up handlers together, and message names configured
 * on the component are sent to targetObject as scrolling happens.
 */
using UnityEngine;

public class ScrollWindow : MonoBehaviour
{
	/// <summary>
	/// Vector3.zero here means no drag is active, and the press and release handlers return early
	/// on it.
	/// </summary>
	private Vector3 _dragPosition = Vector3.zero;
	private Vector3 _dragVelocity = Vector3.zero;
	
	/// <summary>
	/// Pointer velocity is resampled at least 0.03 s apart; it drives inertia and the snap
	/// direction.
	/// </summary>
	private Vector3 _samplingPosition = Vector3.zero;
	private Vector3 _samplingVelocity = Vector3.zero;
	private float _samplingTick = 0.0f;
	
	private Vector3 _initPosition = Vector3.zero;
	
	public bool useAccel = true;
	/// <summary>
	/// Stays true after a press until the pointer has moved margin away, so small moves do not
	/// scroll.
	/// </summary>
	[System.NonSerialized]
	public bool marginLock = true;
	public Camera viewCamera = null;
	public Collider viewCollider = null;
	/// <summary>
	/// Bounds apply to the offset from the recorded start, not to the absolute local position.
	/// </summary>
	public Rect scrollRange = new Rect();
	public float margin = 0.0f;
	/// <summary>
	/// A nonzero size turns on paging; the x size is checked before the y size.
	/// </summary>
	public Vector2 cellSize = Vector2.zero;
	
	private int _indexScroll = 0;
	private Vector3 _targetPosition = Vector3.zero;
	
	public GameObject targetObject = null;
	public string messageScroll = string.Empty;
	public string messageScrollEnd = string.Empty;
	public string messageScrollAccel = string.Empty;

	public Vector3 offset
	{
		get
		{
			return transform.localPosition - _initPosition;
		}
	}
	
	void Awake()
	{
		InitScroll();
	}
	
	public void InitScroll()
	{
		// Call this again if the object is moved from outside, or offsets and bounds are measured
		// from the old origin.
		_initPosition = transform.localPosition;
		_dragPosition = Vector3.zero;
		_dragVelocity = Vector3.zero;
		_samplingPosition = Vector3.zero;
		_samplingTick = Time.time;
		_samplingVelocity = Vector3.zero;
	}
	
	// Use this for initialization
	void Start ()
	{
		if( null == viewCamera )
		{
			viewCamera = Camera.main;
		}

		if( null == viewCollider )
		{
			viewCollider = collider;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Skipping paused or zero-length frames also keeps the division by Time.deltaTime in
		// OnMouseButtonPress from dividing by zero.
		if( Time.timeScale == 0.0f )
			return;

		if( Time.deltaTime == 0.0f )
			return;

		if( null == viewCollider ) 
			return;
		
		if( false == viewCamera.gameObject.active || false == viewCamera.enabled ) 
			return;

		if( Input.GetMouseButtonDown( 0 ) )
		{
			OnMouseButtonDown();
		}
		else if( Input.GetMouseButton( 0 ) && !Input.GetMouseButtonUp( 0 ) )
		{
			OnMouseButtonPress();
		}
		else if( Input.GetMouseButtonUp( 0 ) )
		{
			OnMouseButtonUp();
		}
		else if(cellSize == Vector2.zero && useAccel && Vector3.zero != _samplingVelocity)
		{
			// The velocity decays by 0.8 each frame, for example 10, then 8, then 6.4, and is
			// zeroed below 0.01 so inertia ends. The decay is per frame, not per second.
			_samplingVelocity *= 0.8f;
			if(_samplingVelocity.magnitude < 0.01f)
			{
				_samplingVelocity = Vector3.zero;
			}
			Vector3 velocity = _samplingVelocity * Time.deltaTime;
			Vector3 pos = transform.localPosition + velocity - _initPosition;
			
			pos = RecalcBoundary(pos);

			transform.localPosition = pos + _initPosition;
			
			OnScroll( messageScrollAccel );
		}
	}
	
	void	OnMouseButtonDown()
	{
		Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// Presses that miss viewCollider leave _dragPosition and a running snap as they were, so
		// press and release ignore that drag.
		if(false == Physics.Raycast(ray, out hit) || hit.collider != viewCollider)
			return;
		
		_targetPosition = Vector3.zero;
		// Stops a running snap so the new drag controls the position.
		iTween.Stop( gameObject );
		_dragVelocity = Vector3.zero;
		_dragPosition = viewCamera.ScreenToWorldPoint(Input.mousePosition);
		_dragPosition.z = 0.0f;
		_samplingTick = Time.time;
		_samplingPosition = _dragPosition;
		_samplingVelocity = Vector3.zero;
		marginLock = true;
	}
	
	void	OnMouseButtonPress()
	{
		if(_dragPosition == Vector3.zero)
			return;
		
		Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(false == Physics.Raycast(ray, out hit) || hit.collider != viewCollider)
			return;
		
		Vector3 position = viewCamera.ScreenToWorldPoint(Input.mousePosition);
		position.z = 0.0f;
		
		Vector3 distance = _dragPosition - position;
		distance.z = 0.0f;
		
		if(distance.x == 0.0f && distance.y == 0.0f)
		{
			_dragVelocity = Vector3.zero;
		}
		else
		{
			Vector3 velocity = distance / Time.deltaTime;
			
			// This equals half the old velocity plus the new one; for example, old 10 and new 20
			// give 25.
			_dragVelocity = _dragVelocity == Vector3.zero ? velocity : ((_dragVelocity*2.0f) + (velocity*4.0f)) / 4.0f;
			
			// distance is the previous pointer point minus the current one, so subtracting it
			// moves the content along with the pointer.
			Vector3 pos = transform.localPosition - distance - _initPosition;
			
			// Until the pointer is margin away from the press point, nothing moves and
			// _dragPosition stays at the press. With margin 0.5, moves of 0.2 and 0.4 do nothing,
			// and a move of 0.6 scrolls and clears marginLock.
			if(false == marginLock || 0.0f == margin || (_dragPosition - position).magnitude >= margin)
			{
				pos = RecalcBoundary(pos);
				
				transform.localPosition = pos + _initPosition;
				OnScroll( messageScroll );
				
				_dragPosition = position;
				_dragPosition.z = 0.0f;
				
				marginLock = false;
			}
		}
		
		// For example, 0.3 units covered over 0.05 s gives 6 units per second; intervals shorter
		// than 0.03 s keep the earlier sample.
		float timeDiff = Time.time - _samplingTick;
		if(timeDiff >= 0.03f)
		{
			_samplingVelocity = (position - _samplingPosition) / timeDiff;
			_samplingTick = Time.time;
			_samplingPosition = position;
		}
	}
	
	void	OnMouseButtonUp()
	{
		if(_dragPosition == Vector3.zero)
			return;

		Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// A release off viewCollider still ends the drag and snaps, but is no tap.
		if(false == Physics.Raycast(ray, out hit) || hit.collider != viewCollider)
			marginLock = false;

		Debug.Log( ray.ToString() );

		// Clearing the drag first means later press frames are ignored until a new press on the
		// collider.
		_dragPosition = Vector3.zero;
		if(cellSize != Vector2.zero)
		{
			// The page comes from the current offset and the last sampled velocity, and the move
			// there takes 1 second.
			int index = CalcScrollIndex();
			SetScrollIndex( index, 1.0f );
		}
		
		OnScroll( messageScrollEnd );
	}
	
	public int GetScrollIndex()
	{
		return _indexScroll;
	}
	
	/// <summary>
	/// Picks the page from the offset, rounding to nearest when still and leaning toward the flick
	/// direction otherwise; offset 2.4 cells with positive velocity gives 3, with negative gives 2, each
	/// kept to the pages inside scrollRange.
	/// </summary>
	int CalcScrollIndex()
	{
		if(cellSize != Vector2.zero)
		{
			if(cellSize.x != 0.0f)
			{
				float sub = offset.x / cellSize.x;
				int index = (int)Mathf.Round(sub);
				
				if(_samplingVelocity.x < 0.0f)
				{
					index = (int)Mathf.Ceil(sub) - 1;
				}
				if(_samplingVelocity.x > 0.0f)
				{
					index = (int)Mathf.Floor(sub) + 1;
				}
				// Page limits are scrollRange divided by the cell size and rounded; xMin -600,
				// xMax 0 and cell 200 give pages -3 to 0.
				int max = (int)Mathf.Round(scrollRange.xMax / cellSize.x);
				int min = (int)Mathf.Round(scrollRange.xMin / cellSize.x);
				if(index > max) { index = max; }
				if(index < min) { index = min; }
				return index;
			}
			else if(cellSize.y != 0.0f)
			{
				float sub = offset.y / cellSize.y;
				int index = (int)Mathf.Round(sub);
				
				if(_samplingVelocity.y < 0.0f)
				{
					index = (int)Mathf.Ceil(sub) - 1;
				}
				if(_samplingVelocity.y > 0.0f)
				{
					index = (int)Mathf.Floor(sub) + 1;
				}
				int max = (int)Mathf.Round(scrollRange.yMax / cellSize.y);
				int min = (int)Mathf.Round(scrollRange.yMin / cellSize.y);
				if(index > max) { index = max; }
				if(index < min) { index = min; }
				return index;
			}
		}
		// Without a cell size there is no paging, and page 0 is returned.
		return 0;
	}
	
	public void SetScrollIndex(int nIndex, float time)
	{
		if(cellSize == Vector2.zero)
			return;

		Debug.Log( "SetScrollIndex " + nIndex.ToString() );
		_indexScroll = nIndex;
		// Starting from the current offset keeps the axis that is not paged where it is; only the
		// paged axis is set to nIndex times the cell size, then clamped.
		Vector3 target = offset;
		if(cellSize.x != 0.0f)
		{
			target.x = (nIndex) * cellSize.x;
		}
		else if(cellSize.y != 0.0f)
		{
			target.y = (nIndex) * cellSize.y;
		}
		target = RecalcBoundary(target);
		_targetPosition = _initPosition + target;
		
		_dragVelocity = Vector3.zero;
		_samplingVelocity = Vector3.zero;
		_samplingTick = Time.time;
		
		// A positive time moves there in local space over that many seconds; zero or less jumps at
		// once.
		if(time > 0.0f)
		{
			iTween.Stop( gameObject );
			iTween.MoveTo( gameObject, iTween.Hash(
				 "position", _targetPosition
				,"time", time
				,"islocal", true));
		}
		else
		{
			transform.localPosition = _targetPosition;
		}
	}
	
	/// <summary>
	/// Each axis is clamped on its own into scrollRange, and z passes through unchanged.
	/// </summary>
	Vector3 RecalcBoundary( Vector3 pos )
	{
		if(pos.x < scrollRange.xMin)
			pos.x = scrollRange.xMin;
		if(pos.x > scrollRange.xMax)
			pos.x = scrollRange.xMax;
		if(pos.y < scrollRange.yMin)
			pos.y = scrollRange.yMin;
		if(pos.y > scrollRange.yMax)
			pos.y = scrollRange.yMax;
		return pos;
	}
	
	void	OnScroll( string methodName )
	{
		// Nothing is sent when targetObject is unset or the name is empty; the receiver gets this
		// GameObject as its argument.
		if(targetObject && methodName != null && methodName != string.Empty)
		{
			targetObject.SendMessage( methodName, gameObject );
		}
	}
}
