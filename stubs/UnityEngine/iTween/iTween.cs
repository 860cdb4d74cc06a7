// Stand-in for the iTween plug-in: MoveTo/MoveFrom/ScaleTo/ScaleFrom run linearly from Update of a component on the target, then SendMessage oncomplete.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool scale, from, local, started, stopped;
	Vector3 a, b;
	float time, elapsed;
	string oncomplete;
	GameObject oncompletetarget;
	object oncompleteparams;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false, false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, false, true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true, false); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, true, true); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

	public static void Stop(GameObject target) { Stop(target, false); }

	public static void Stop(GameObject target, bool includechildren)
	{
		foreach (var t in target.GetComponents<iTween>()) t.Kill();
		if (includechildren)
			for (int i = 0; i < target.transform.childCount; i++) Stop(target.transform.GetChild(i).gameObject, true);
	}

	/// <summary>
	/// Motion is linear and easetype is never read, unlike iTween, whose default ease is
	/// easeOutExpo.
	/// </summary>
	static void Launch(GameObject target, Hashtable args, bool scale, bool from)
	{
		var t = target.AddComponent<iTween>();
		t.scale = scale;
		t.from = from;
		// Only a Vector3 is read here; iTween also takes a Transform, which makes this cast throw,
		// as does a missing key.
		t.b = (Vector3)args[scale ? "scale" : "position"];
		t.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		t.elapsed = args.ContainsKey("delay") ? -System.Convert.ToSingle(args["delay"]) : 0f;
		t.local = args["islocal"] is bool l && l;
		t.oncomplete = args["oncomplete"] as string;
		t.oncompletetarget = args["oncompletetarget"] as GameObject;
		t.oncompleteparams = args["oncompleteparams"];
	}

	void Kill() { stopped = true; enabled = false; Destroy(this); }

	Vector3 Value
	{
		get { return scale ? transform.localScale : local ? transform.localPosition : transform.position; }
		set { if (scale) transform.localScale = value; else if (local) transform.localPosition = value; else transform.position = value; }
	}

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		if (elapsed < 0f) return;
		if (!started)
		{
			started = true;
			foreach (var o in GetComponents<iTween>())
				if (o != this && o.started && !o.stopped && o.scale == scale) o.Kill();
			a = Value;
			if (from) { var v = a; a = b; b = v; }
		}
		float k = time > 0f ? elapsed / time : 1f;
		if (k < 1f) { Value = Vector3.Lerp(a, b, k); return; }
		Value = b;
		Kill();
		if (!string.IsNullOrEmpty(oncomplete))
			(oncompletetarget != null ? oncompletetarget : gameObject).SendMessage(oncomplete, oncompleteparams, SendMessageOptions.DontRequireReceiver);
	}
}
