/*
 * Scrolls this object's local position by dragging, in the same way as ScrollWindow, with inertia
 * when cellSize is zero and page snapping through iTween when it is not. The difference is that
 * scrollRange bounds the negated offset. RecalcBoundary flips the sign, clamps and flips it back,
 * and page n sits at an offset of -n cells, so pages count up as content moves in the negative
 * direction. Only the initial press must hit viewCollider; the drag then continues wherever the
 * pointer goes. The offset setter lets other code place the content directly.
 */
using UnityEngine;

public class ScrollWindow2 : MonoBehaviour
{
	private Vector3 _dragPosition = Vector3.zero;
	private Vector3 _dragVelocity = Vector3.zero;
	
	private Vector3 _samplingPosition = Vector3.zero;
	private Vector3 _samplingVelocity = Vector3.zero;
	private float _samplingTick = 0.0f;
	
	private Vector3 _initPosition = Vector3.zero;
	
	public bool useAccel = true;
	[System.NonSerialized]
	public bool marginLock = true;
	public Camera viewCamera = null;
	public Collider viewCollider = null;
	public Rect scrollRange = new Rect();
	public float margin = 0.0f;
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

		// Places the content at the given offset from the origin, with no clamping and no message.
		set
		{
			transform.localPosition = value + _initPosition;
		}
	}
	
	void Awake()
	{
		InitScroll();
	}
	
	public void InitScroll()
	{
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
			// The velocity decays by 0.8 each frame and is zeroed below 0.01, which ends the
			// inertia.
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
		if(false == Physics.Raycast(ray, out hit) || hit.collider != viewCollider)
			return;
		
		// A new press stops any snap tween and starts sampling again from the press point.
		_targetPosition = Vector3.zero;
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
		// This checks the drag state only, so moves keep scrolling after the pointer leaves
		// viewCollider.
		if(_dragPosition == Vector3.zero)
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
			
			_dragVelocity = _dragVelocity == Vector3.zero ? velocity : ((_dragVelocity*2.0f) + (velocity*4.0f)) / 4.0f;
			
			Vector3 pos = transform.localPosition - distance - _initPosition;
			
			// Nothing scrolls until the pointer is margin away from the press point, after which
			// marginLock clears and every move scrolls.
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
		
		// Velocity is resampled at least 0.03 s apart and drives inertia and the snap direction.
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
		
		_dragPosition = Vector3.zero;
		if(cellSize != Vector2.zero)
		{
			// The page picked from the offset and velocity is animated to over 1 second.
			int index = CalcScrollIndex();
			SetScrollIndex( index, 1.0f );
		}
		
		OnScroll( messageScrollEnd );
	}
	
	public int GetScrollIndex()
	{
		return _indexScroll;
	}
	
	int CalcScrollIndex()
	{
		int index = 0;
		if(cellSize != Vector2.zero)
		{
			if(cellSize.x != 0.0f)
			{
				float sub = offset.x / cellSize.x;
				
				index = (int)Mathf.Round(sub);
				
				if(_samplingVelocity.x < 0.0f)
				{
					index = (int)Mathf.Ceil(sub) - 1;
				}
				if(_samplingVelocity.x > 0.0f)
				{
					index = (int)Mathf.Floor(sub) + 1;
				}

				// The sign flip swaps the roles of the limits, and truncation replaces rounding.
				// With xMin 0, xMax 600 and cell 200, max is 0 and min is -3, so the negated
				// result runs from 0 to 3.
				int max = (int)(scrollRange.xMin / cellSize.x * -1);
				int min = (int)(scrollRange.xMax / cellSize.x * -1);
				if(index > max) { index = max; }
				if(index < min) { index = min; }
			}
			else if(cellSize.y != 0.0f)
			{
				float sub = offset.y / cellSize.y;
				index = (int)Mathf.Round(sub);
				
				if(_samplingVelocity.y < 0.0f)
				{
					index = (int)Mathf.Ceil(sub) - 1;
				}
				if(_samplingVelocity.y > 0.0f)
				{
					index = (int)Mathf.Floor(sub) + 1;
				}

				int max = (int)(scrollRange.yMin / cellSize.y * -1);
				int min = (int)(scrollRange.yMax / cellSize.y * -1);
				if(index > max) { index = max; }
				if(index < min) { index = min; }
			}
		}
		// For example, an offset x of -400 with cell 200 and no velocity gives sub -2, then index
		// -2, so page 2 is returned.
		return index * -1;
	}
	
	public void SetScrollIndex(int nIndex, float time)
	{
		if(cellSize == Vector2.zero)
			return;
			
		Debug.Log( "SetScrollIndex " + nIndex.ToString() );
		_indexScroll = nIndex;
		Vector3 target = offset;
		if(cellSize.x != 0.0f)
		{
			// Page 2 with cell 200 gives offset x -400, which RecalcBoundary checks as 400 against
			// scrollRange.
			target.x = (nIndex) * cellSize.x * -1;
		}
		else if(cellSize.y != 0.0f)
		{
			target.y = (nIndex) * cellSize.y * -1;
		}
		target = RecalcBoundary(target);
		Debug.Log( target.ToString() );

		_targetPosition = _initPosition + target;
		// Forcing z back to the starting depth keeps the snap from moving the object in z.
		_targetPosition.z = _initPosition.z;
		
		_dragVelocity = Vector3.zero;
		_samplingVelocity = Vector3.zero;
		_samplingTick = Time.time;
		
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
	
	Vector3 RecalcBoundary( Vector3 pos )
	{
		// Clamping happens in negated space, so scrollRange xMax 600 lets the offset reach down to
		// -600.
		pos *= -1;
		
		if(pos.x < scrollRange.xMin)
			pos.x = scrollRange.xMin;
		if(pos.x > scrollRange.xMax)
			pos.x = scrollRange.xMax;
		if(pos.y < scrollRange.yMin)
			pos.y = scrollRange.yMin;
		if(pos.y > scrollRange.yMax)
			pos.y = scrollRange.yMax;
		
		pos *= -1;
		return pos;
	}
	
	void	OnScroll( string methodName )
	{
		if(targetObject && methodName != null && methodName != string.Empty)
		{
			targetObject.SendMessage( methodName, gameObject );
		}
	}
}
