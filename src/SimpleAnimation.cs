/*
 * Slides the object between a home position recorded in Start and that home plus offset, using
 * iTween. Start places the object at the offset end at once. Play later moves it from the offset
 * end to home, and Reverse moves it from home to the offset end, each after a delay and over a set
 * duration.
 */
using UnityEngine;

public class SimpleAnimation : MonoBehaviour
{
	private	float _time = 0.0f;
	public	Vector3 offset = Vector3.zero;
	private Vector3 _position = Vector3.zero;

	public Vector3 Position
	{
		get { return _position;	}
		set { _position = value; }
	}

	public Vector3	OffsetPosition
	{
		get { return _position + offset; }
	}

	// Use this for initialization
	void Start ()
	{
		InitPosition();
	}

	public void InitPosition()
	{
		_position = transform.position;
		transform.position = OffsetPosition;
	}
	
	public void Play( float time, float animation, bool force )
	{
		// Without force the call is skipped only when the object is already exactly at home.
		if(false == force && transform.position == Position)
		{
			return;
		}

		Play(time, animation);
	}

	public void Play( float time, float animation )
	{
		// _time is shared, so when two calls are pending, both use the duration from the later
		// call.
		_time = animation;
		Invoke("_Play", time);
	}
	
	public void Reverse( float time, float animation, bool force )
	{
		if(false == force && transform.position == OffsetPosition)
		{
			return;
		}
		
		Reverse(time, animation);
	}
	
	public void Reverse( float time, float animation )
	{
		_time = animation;
		Invoke("_Reverse", time);
	}
	
	void _Play()
	{
		// Jumping to the start first makes every slide cover the full distance, whatever position
		// the object is in.
		gameObject.transform.position = OffsetPosition;
		iTween.MoveTo( gameObject, Position, _time );
	}
	
	void _Reverse()
	{
		gameObject.transform.position = Position;
		iTween.MoveTo( gameObject, OffsetPosition, _time );
	}
}
