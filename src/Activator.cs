/*
 * Loads a Resources prefab once, instantiates it at the origin and keeps it across scene loads;
 * Holder returns that instance, or null until a load succeeds.
 */
using UnityEngine;

public static class Activator
{
	static GameObject _holder = null;
	
	public static void Initialize(string resName)
	{
		Debug.Log ("Activator.Initializing with " + resName);
		if (_holder == null)
		{
			Debug.Log ("Initializing " + resName);
			Object unityObject = Resources.Load(resName);
			if (unityObject == null)
			{
				Debug.LogError ("No " + resName + ".prefab found in Resources folder!");
				// _holder stays null here, so a later call can retry the load.
				return;
			}
			_holder = GameObject.Instantiate (unityObject, Vector3.zero, Quaternion.identity) as GameObject;
			_holder.name = "__PriveLioPlatform__";
			Object.DontDestroyOnLoad (_holder);
		}
		else
		{
			Debug.LogWarning ("Multiple Activator.Initialize() called");
		}
	}

	
	public static GameObject Holder{get{return _holder;}}
}
