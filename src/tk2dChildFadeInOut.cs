/*
 * Fades every tk2dBaseSprite and tk2dTextMesh under this object in or out by driving their alpha
 * over time. FadeIn or FadeOut first restores colours captured by the previous fade, then captures
 * current colours into parallel lists. Update then recomputes alpha from those captured colours
 * each frame. A new fade is ignored while one is still running.
 */
using UnityEngine;
using System.Collections.Generic;

public class tk2dChildFadeInOut : MonoBehaviour {

	private enum eDirection {
		eFadeNone = 0,
		eFadeIn,
		eFadeOut,
	}
	

	private eDirection _dir;
	private float _duration;
	private float _time;
	List<tk2dBaseSprite> _listSprite = new List<tk2dBaseSprite>();
	List<Color> _listSpriteColor = new List<Color>();
	List<tk2dTextMesh> _listText = new List<tk2dTextMesh>();
	List<Color> _listTextColor = new List<Color>();
	
	public void FadeIn(float duration, float delay) {
		if (_dir != eDirection.eFadeNone) return;

		// Putting back the colours from the last fade lets BuildList capture unfaded colours
		// again.
		RestoreList();

		_dir = eDirection.eFadeIn;
		_time = Time.time + delay;
		_duration = duration;

		BuildList();

		// Applying once at the start sets the opening alpha straight away, e.g. 0 for a fade-in
		// still in its delay.
		Update();
	}

	public void FadeOut(float duration, float delay) {
		if (_dir != eDirection.eFadeNone) return;
		
		RestoreList();
		
		_dir = eDirection.eFadeOut;
		_time = Time.time + delay;
		_duration = duration;

		BuildList();

		Update();
	}

	public void BuildList() {
		_listSprite.Clear();
		_listSpriteColor.Clear();
		_listText.Clear();
		_listTextColor.Clear();

		// With no fade active the lists stay empty, so RestoreList and Update change nothing.
		if (_dir == eDirection.eFadeNone) return;

		// Each captured colour sits at the same index as its component; RestoreList and Update
		// depend on these lists staying aligned.
		_listSprite.AddRange(gameObject.GetComponentsInChildren<tk2dBaseSprite>());
		for (int i=0; i<_listSprite.Count; i++) {
			_listSpriteColor.Add(_listSprite[i].color);
		}
		
		_listText.AddRange(gameObject.GetComponentsInChildren<tk2dTextMesh>());
		for (int i=0; i<_listText.Count; i++) {
			_listTextColor.Add(_listText[i].color);
		}	
	}
	
	public void RestoreList() {
		for (int i=0; i<_listSprite.Count; i++) {
			_listSprite[i].color = _listSpriteColor[i];
		}
		for (int i=0; i<_listText.Count; i++) {
			_listText[i].color = _listTextColor[i];
			// Text meshes are committed after every colour change, here and in Update.
			_listText[i].Commit();
		}
	}

	void Update() {
		if (_dir == eDirection.eFadeNone) return;
		
		float t = 1.0f;
		if (_dir == eDirection.eFadeIn) {
			// Example: duration 2 and delay 0.5 started at time 10 give t = (11.5 - 10.5) / 2 =
			// 0.5 at time 11.5.
			t = (Time.time - _time) / _duration;
			if (t >= 1.0f) {
				_dir = eDirection.eFadeNone;
				t = 1.0f;
			} else if (t < 0.0f) {
				t = 0.0f;
			}
		} else if (_dir == eDirection.eFadeOut) {
			// A fade-out ends only once t falls below zero, and the final pass still applies alpha
			// 0.
			t = 1.0f - (Time.time - _time) / _duration;
			if (t < 0.0f) {
				_dir = eDirection.eFadeNone;
				t = 0.0f;
			} else if (t >= 1.0f) {
				t = 1.0f;
			}
		}

		Color color = new Color(1.0f,1.0f,1.0f,t);
		for (int i=0; i<_listSprite.Count; i++) {
			// Pure white colours become white with alpha t; any other colour keeps its RGB and
			// scales its alpha, e.g. 0.8 at t 0.5 gives 0.4.
			if (_listSpriteColor[i] == Color.white) {
				_listSprite[i].color = color;
			} else {
				Color c = _listSpriteColor[i];
				c.a = c.a * t;
				_listSprite[i].color = c;
			}
		}
		for (int i=0; i<_listText.Count; i++) {
			if (_listTextColor[i] == Color.white) {
				_listText[i].color = color;
			} else {
				Color c = _listTextColor[i];
				c.a = c.a * t;
				_listText[i].color = c;
			}
			_listText[i].Commit();
		}
	}
}
