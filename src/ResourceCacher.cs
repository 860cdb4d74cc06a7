/*
 * Loads every asset of six types from Resources, one type at a time with short waits, and holds
 * them in lists until Flush. DoCache flushes first, so a repeated call starts from empty lists and
 * stops any earlier loading run. Flush destroys the held objects and clears the lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceCacher : MonoBehaviour
{
	public List<Object> _listCacheGameObject = new List<Object>();
	public List<Object> _listCacheMaterial = new List<Object>();
	public List<Object> _listCacheTexture = new List<Object>();
	public List<Object> _listCacheAudioClip = new List<Object>();
	public List<Object> _listCachePhysicMaterial = new List<Object>();
	public List<Object> _listCacheShader = new List<Object>();

	// Use this for initialization
	void Start ()
	{
		DoCache();
	}

	public void DoCache()
	{
		Flush();

		// Waits 0.5 s, then loads one type every 0.2 s: GameObjects at 0.5 s, then Materials,
		// Textures, AudioClips and PhysicMaterials, and finally Shaders at 1.5 s.
		StartCoroutine(ThreadCacheHandler(0.5f, 0.2f));
	}

	public void Flush()
	{
		DestroyAllObject();

		// Stops the run of an earlier DoCache, the only coroutine here. Its handler takes two values,
		// so it is started with an IEnumerator, which StopCoroutine by name would not stop.
		StopAllCoroutines();
	}

	void DestroyAllObject()
	{
		DestroyAllObject(_listCacheGameObject);
		DestroyAllObject(_listCacheMaterial);
		DestroyAllObject(_listCacheTexture);
		DestroyAllObject(_listCacheAudioClip);
		DestroyAllObject(_listCachePhysicMaterial);
		DestroyAllObject(_listCacheShader);
	}

	void DestroyAllObject(List<Object> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			// Each held object is destroyed before the list is cleared, so no list keeps entries
			// after a flush.
			Object.DestroyObject(list[i]);
		}
		list.Clear();
	}

	public IEnumerator ThreadCacheHandler(float waitTime, float waitInterval)
	{
		// wait initial update
		yield return new WaitForSeconds(waitTime);

		// An empty path loads all assets of the given type found anywhere under Resources folders.
		Object[] listObject = Resources.LoadAll(string.Empty, typeof(GameObject));
		for (int i = 0; i < listObject.Length; i++)
		{
			_listCacheGameObject.Add(listObject[i]);
		}

		yield return new WaitForSeconds(waitInterval);

		listObject = Resources.LoadAll(string.Empty, typeof(Material));
		for (int i = 0; i < listObject.Length; i++)
		{
			_listCacheMaterial.Add(listObject[i]);
		}
		yield return new WaitForSeconds(waitInterval);

		listObject = Resources.LoadAll(string.Empty, typeof(Texture2D));
		for (int i = 0; i < listObject.Length; i++)
		{
			_listCacheTexture.Add(listObject[i]);
		}
		yield return new WaitForSeconds(waitInterval);

		listObject = Resources.LoadAll(string.Empty, typeof(AudioClip));
		for (int i = 0; i < listObject.Length; i++)
		{
			_listCacheAudioClip.Add(listObject[i]);
		}
		yield return new WaitForSeconds(waitInterval);

		listObject = Resources.LoadAll(string.Empty, typeof(PhysicMaterial));
		for (int i = 0; i < listObject.Length; i++)
		{
			_listCachePhysicMaterial.Add(listObject[i]);
		}
		yield return new WaitForSeconds(waitInterval);

		listObject = Resources.LoadAll(string.Empty, typeof(Shader));
		for (int i = 0; i < listObject.Length; i++)
		{
			_listCacheShader.Add(listObject[i]);
		}
	}
}
