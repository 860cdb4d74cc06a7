/*
 * Runs the city selection screen. Awake builds five CityItem buttons under the scroll window and
 * records every child object. Load pairs each item with the matching StageInfo and saved Records,
 * and notifications drive refresh, tap dispatch and the quit prompt. Picking an unlocked city in
 * OnBtnCity loads its stages into StageController, swaps the background sprites, and animates this
 * view out while the stage view scales in. When that tween completes, OnMsgPostBtnCity switches
 * this view off one child object per frame, and SetActiveRecursively(true) brings it back all at
 * once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CityController : SingletonMonoBehaviour<CityController>
{
	[Serializable]
	public class Reference
	{
		public GameObject cityItem = null;
	}

	public GameObject container = null;
	public tk2dButton btnPrev = null;
	public ScrollWindow scrollWindow = null;
	private Camera viewCamera = null;

	public GameObject mainBack;
	public GameObject mainBack2;
	public tk2dSprite[] listBack;
	public tk2dSprite[] listBack2;

	public Reference reference = new Reference();
	[NonSerialized]
	public List<CityItem> listCityItem = new List<CityItem>();

	[NonSerialized]
	public List<GameObject> listChilds = new List<GameObject>();

	protected override void Awake ()
	{
		base.Awake();
		// Duplicate instances stop here, so only the surviving singleton builds items and
		// registers observers.
		if (this != SingletonMonoBehaviour<CityController>.Instance)
		{
			return;
		}

		// Init reads this camera's orthographic size, so the camera must be assigned first.
		viewCamera = Camera.main;
		Init();

		NotificationCenter.AddObserver(gameObject, "OnMsgSwitchCityView");
		NotificationCenter.AddObserver(gameObject, "OnMsgEascpe");

		// Collected after Init, so the spawned city items are in the list too;
		// GetComponentsInChildren also returns this object itself.
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++)
		{
			listChilds.Add(transforms[i].gameObject);
		}
	}

	public void SetActiveRecursively(bool active)
	{
		// Cancels a deactivation still in progress, so an activation right after a deactivation is
		// not undone over the following frames; starting the coroutine by name is what lets this
		// call stop it.
		StopCoroutine("CoSetActiveRecursively");
		// Hiding is spread over frames by the coroutine, while showing is done at once in the loop
		// below.
		if (false == active)
		{
			StartCoroutine("CoSetActiveRecursively", active);
		}
		else
		{
			for (int i = 0; i < listChilds.Count; i++)
			{
				if (listChilds[i].active != active)
				{
					listChilds[i].active = active;
				}
			}
		}
	}

	IEnumerator CoSetActiveRecursively(bool active)
	{
		for (int i = 0; i < listChilds.Count; i++)
		{
			if (listChilds[i].active != active)
			{
				listChilds[i].active = active;
				// Yields only after an actual change, so one object is switched per frame and
				// objects already in the wanted state cost no frame.
				yield return 0;
			}
		}
		yield return 0;
	}
	
	// Use this for initialization
	void Start ()
	{
		transform.position = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void Init()
	{
		// Example: orthographicSize 10 gives dist 3.1, so the items sit at local y 16.5, about
		// 13.58, 10.65, 7.73 and 4.80, each 3.1/1.06 below the one before.
		float dist = (viewCamera.orthographicSize * 0.31f);
		
		int count = 5;
		for (int i = 0; i < count; i++)
		{
			GameObject obj = Instantiate(reference.cityItem) as GameObject;
			// Names run from 01.CityItem to 05.CityItem, taken from the list count.
			obj.name = string.Format("{0:D2}.CityItem", listCityItem.Count + 1);
			obj.transform.parent = scrollWindow.transform;
			obj.transform.localPosition = (Vector3.down * i / 1.06f) * dist + (Vector3.up * 16.5f);
			listCityItem.Add(obj.GetComponent<CityItem>());
		}
	}
	
	public void Load()
	{
		Debug.Log("Load");
		RecordInfo info = Singleton<RecordContainer>.Instance.Info;
		// Item i takes ListInfo[i], so the container must hold at least as many cities as there
		// are items.
		for (int i = 0; i < listCityItem.Count; i++)
		{
			CityItem cityItem = listCityItem[i];

			StageInfo stageInfo = Singleton<StageContainer>.Instance.ListInfo[i];
			Records record = info.GetCityInfo(stageInfo.name);

			// userData must be set before record, because the record setter refreshes the item and
			// Refresh reads userData.
			cityItem.userData = stageInfo;
			cityItem.record = record;
		}
	}
	
	void Refresh()
	{
		for (int i = 0; i < listCityItem.Count; i++)
		{
			CityItem cityItem = listCityItem[i];
			cityItem.Refresh();
		}
	}
	
	void OnMsgScrollEnd(GameObject obj)
	{
		if (null == obj)
		{
			return;
		}
		// Only scroll-end events from this screen's own scroll window are handled; they are then
		// passed on to other observers.
		if (this.scrollWindow.gameObject != obj)
		{
			return;
		}
		
		NotificationCenter.SendMessage(gameObject, "OnMsgScrollEnd");
		
		Debug.Log("test");
		
		// Continues only when the scroll window has marginLock set; otherwise the scroll end is
		// not treated as a tap.
		if (false == scrollWindow.marginLock)
		{
			return;
		}
		
		// 모달창이 켜져 있는 경우, 스트롤 이벤트를 무시한다
		if (PopupView.HitTestAll(Input.mousePosition))
		{
			return;
		}
		
		// The ray starts one unit in front of the scroll window on z and points along +z, so it
		// reaches buttons at the window's depth.
		Vector3 mousePosition = viewCamera.ScreenToWorldPoint(Input.mousePosition);
		mousePosition.z = scrollWindow.transform.position.z - 1.0f;
		Ray ray = new Ray(mousePosition, Vector3.forward);
		// A hit button is handled like a click: its press sound plays when sound effects are on,
		// and its message goes to its target with the button object as argument.
		tk2dButton button = tk2dButton.HitTest(ray);
		if (null != button)
		{
			if ((null != button.buttonDownSound) &&
			    (null != button.audio) &&
			    Singleton<AppDocument>.Instance.config.sfx)
			{
				button.audio.PlayOneShot(button.buttonDownSound);
			}
			if (button.enabled && (null != button.targetObject) && (string.Empty != button.messageName))
			{
				button.targetObject.SendMessage(button.messageName, button.gameObject);
			}
		}
	}
	
	void OnBtnCity(GameObject obj)
	{
		if (null == obj)
		{
			return;
		}
		
		CityItem cityItem = obj.GetComponent<CityItem>();
		if (null == cityItem)
		{
			return;
		}
		// Locked cities ignore the tap; record is assigned by Load, so Load must have run before
		// any tap.
		if (cityItem.record.IsLocked())
		{
			return;
		}
		
		StageInfo info = cityItem.userData;
		info.Load();
		
		// Read before city is reassigned below, so listBack shows the city being left while
		// listBack2 shows the one chosen.
		StageInfo current = Singleton<StageContainer>.Instance[Singleton<AppDocument>.Instance.city];
		mainBack.gameObject.SetActiveRecursively(true);
		mainBack.GetComponent<tk2dChildFadeInOut>().RestoreList();
		listBack[0].spriteName = string.Format("{0}_top", current.name.ToLower());
		listBack[1].spriteName = string.Format("{0}_bottom", current.name.ToLower());
		
		// number is 1-based, set in StageContainer.Load, while city holds a 0-based index; the
		// third city sets city to 2.
		Singleton<AppDocument>.Instance.city = info.number - 1;
		
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeCity");
		
		SingletonMonoBehaviour<StageController>.Instance.Load(info);
		// With these values this view shrinks to zero over 0.8 s and fades in 0.2 s, while the
		// stage container waits 0.5 s, fades in over 0.2 s and finishes scaling at 1.3 s, when
		// OnMsgPostBtnCity runs.
		float time = 0.8f;
		float delay = 0.5f;
		
		// From here the back button sends its message to StageController.
		btnPrev.targetObject = SingletonMonoBehaviour<StageController>.Instance.gameObject;
		
		GameObject child = SingletonMonoBehaviour<StageController>.Instance.container;
		SingletonMonoBehaviour<StageController>.Instance.SetActiveRecursively(true);
		// Stopping running tweens first keeps an earlier scale tween on the container from
		// competing with this one.
		iTween.Stop(container, true);
		iTween.ScaleTo(container, Vector3.zero, time);
		container.GetComponent<tk2dChildFadeInOut>().FadeOut(time / 4.0f, 0.0f);
		iTween.ScaleTo(child, iTween.Hash("scale", Vector3.one, "time", time, "delay", delay, "oncomplete", "OnMsgPostBtnCity", "oncompletetarget", this.gameObject));
		child.GetComponent<tk2dChildFadeInOut>().FadeIn(time / 4.0f, delay);
		
		NotificationCenter.SendMessage(gameObject, "OnMsgSwitchStageView");
		
		StageInfo nextInfo = Singleton<StageContainer>.Instance[Singleton<AppDocument>.Instance.city];
		listBack2[0].spriteName = string.Format("{0}_top", nextInfo.name.ToLower());
		listBack2[1].spriteName = string.Format("{0}_bottom", nextInfo.name.ToLower());
		mainBack.GetComponent<tk2dChildFadeInOut>().FadeOut(1.0f, 0.0f);
	}
	
	void OnMsgPostBtnCity()
	{
		DelayedDeactivate();
	}
	
	void DelayedDeactivate()
	{
		// Goes through the coroutine path, so the city view's objects switch off one per frame.
		SingletonMonoBehaviour<CityController>.Instance.SetActiveRecursively(false);
		mainBack.SetActiveRecursively(false);
	}
	
	void OnBtnViewPrev()
	{
		Debug.Log("OnBtnPrev 1 " + ToString());
	}
	
	void OnMsgSwitchCityView()
	{
		Refresh();
	}

	void OnMsgEascpe()
	{
		// After OnBtnCity the container is scaled to zero, so escape does nothing here while the
		// stage view is showing.
		if (container.transform.lossyScale == Vector3.zero)
		{
			return;
		}

		// Asks for confirmation and quits the application only when the answer is yes.
		PriveLio.Platform.SystemAlert(Locale.GetString("btn_back_title"),
		                              Locale.GetString("btn_back_context"),
		                          	  Locale.GetString("btn_common_btn_yes"),
		                              Locale.GetString("btn_common_btn_no"),
		                              delegate(bool isOK) {
			if (true == isOK)
			{
				OnMsgApplicationQuit();
			}
		});
	}

	void OnMsgApplicationQuit()
	{
		Application.Quit();
	}
}
