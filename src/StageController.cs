/*
 * Builds a paged grid of stage buttons, fills it from one city's stage list and saved records, and
 * switches between the city, stage and puzzle views. Awake creates the items and one placeholder
 * per page, then subscribes to notifications. Load binds data to the items, and the stage-view
 * notification redraws them and scrolls to the page holding the current stage. Taps are resolved
 * when scrolling ends, by casting a ray from the pointer. Leaving the view shrinks it, then
 * deactivates its objects a frame at a time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageController : SingletonMonoBehaviour<StageController> {
	public GameObject 	container;

	public tk2dButton		btnPrev;
	
	Camera		viewCamera;
	public ScrollWindow 	scrollWindow;
	
	[System.NonSerialized]
	public List<StageItem>		listStageItem				= new List<StageItem>();
	[System.NonSerialized]
	public List<GameObject>		listComingSoon						= new List<GameObject>();

	/// <summary>
	/// City last passed to Load; Refresh uses its stage count to show or hide page placeholders,
	/// and skips that while it is null.
	/// </summary>
	StageInfo	_current;

	[System.Serializable]
	public class Reference {
		public GameObject	stageItem;
		public GameObject	comingSoon;

	}

	public Reference	reference									= new Reference();
	
	
	/// <summary>
	/// Number of pages Init builds, 24 items each (6 rows by 4 columns); RecalcScrollIndex clamps
	/// the scroll page to this count.
	/// </summary>
	public int page = 2;
	[System.NonSerialized]
	public List<GameObject>		listChilds			= new List<GameObject>();
	
	// Use this for initialization
	protected override void Awake() {
		base.Awake();
		
		// Any instance other than the singleton skips set-up, so items are built and observers
		// registered once.
		if (this != SingletonMonoBehaviour<StageController>.Instance) {
			return;
		}
		
		// Must be set before Init, which sizes each page from this camera.
		viewCamera = Camera.main;
		
		Init();

		NotificationCenter.AddObserver(gameObject, "OnMsgSwitchStageView");
		NotificationCenter.AddObserver(gameObject, "OnMsgChangeCity");
		NotificationCenter.AddObserver(gameObject, "OnMsgChangeStage");
		NotificationCenter.AddObserver(gameObject, "OnMsgEascpe");

		foreach (Transform child in gameObject.GetComponentsInChildren<Transform>()) {
			listChilds.Add(child.gameObject);
		}
	}
	
	public void SetActiveRecursively(bool active) {
		// Stopping a running deactivation first keeps it from switching objects off again after an
		// activation.
		StopCoroutine("CoSetActiveRecursively");
		
		if (!active) {
			StartCoroutine("CoSetActiveRecursively", active);
		} else {
			for (int i = 0; i < listChilds.Count; i++) {
				if (listChilds[i].active != active) {
					listChilds[i].active = active;
				}
			}
		}
	}
	
	/// <summary>
	/// Yields a frame only after each object it actually changes, so objects already in the wanted
	/// state cost no frame.
	/// </summary>
	private IEnumerator CoSetActiveRecursively(bool active) {
		int i = 0;
		while(i < listChilds.Count) {
			if (listChilds[i].active != active) {
				listChilds[i].active = active;
				yield return 0;
			}
			i++;
		}
		
		yield return 0;
	}
	
	void Start () {
		// A zero-scaled container means the view starts hidden; OnMsgEascpe treats zero scale as
		// hidden.
		transform.position =  Vector3.zero;
		container.transform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Init() {
		// orthographicSize * aspect is half the visible width, so a page is 0.925 of the screen
		// width; e.g. size 5, aspect 1.5 gives 13.875.
		float pageRange			= viewCamera.orthographicSize * viewCamera.aspect * 1.85f;
		int rows				= 6;
		int cols				= 4;
		
		for (int iPage = 0 ; iPage < page ; ++iPage) {
			for (int row = 0 ; row < rows ; ++row) {
				for (int col = 0 ; col < cols ; ++col) {
					GameObject item			= Instantiate(reference.stageItem) as GameObject;
					
					// Names run on across pages from 01, e.g. the first item of page two is
					// "25.StageItem".
					item.name				= string.Format("{0:D2}.StageItem", listStageItem.Count + 1);
					item.transform.parent	= scrollWindow.transform;
					
					Vector3 position;
					// Centers the 4 columns: (col - 2 + 0.5) * 7.2 gives -10.8, -3.6, 3.6, 10.8,
					// then shifts by whole pages.
					position.x = (col - cols / 2f + 0.5f) * 7.2f + pageRange * iPage;
					// Row 0 sits at (3 - 0.7) * 7.1 + 0.8 = 17.13 and row 5 at -18.37.
					position.y = (rows / 2f - row - 0.7f) * 7.1f + 0.8f;
					position.z = 0;
					item.transform.localPosition = position;
					
					StageItem		stage	= item.GetComponent<StageItem>();
					// List index equals iPage * 24 + row * 4 + col, which Load matches to the
					// city's stage index.
					listStageItem.Add(stage);
				}
			}
			GameObject comingSoon		= Instantiate(reference.comingSoon) as GameObject;
			comingSoon.name					= string.Format("page{0:D2}.comingSoon", iPage + 1);
			comingSoon.transform.parent		= scrollWindow.transform;
			
			Vector3 comingSoonPosition;
			comingSoonPosition.x = pageRange * iPage;
			comingSoonPosition.y = 0;
			// z of -2 puts the placeholder in front of the page's items.
			comingSoonPosition.z = -2;
			comingSoon.transform.localPosition	= comingSoonPosition;
			listComingSoon.Add(comingSoon);
		}

		if (null != scrollWindow) {
			float	pageX					= (page - 1) * pageRange;
			// The scroll range starts pageX to the left and is pageX wide; 2 pages of 13.875 give
			// x from -13.875 to 0, one cell per page.
			scrollWindow.scrollRange		= new Rect(-pageX, 0, pageX, 0f);
			scrollWindow.cellSize.x			= pageRange;
		}
		
	}
	
	/// <summary>
	/// Item i gets stage i of the city and its record looked up by stage number; items beyond the
	/// city's stage count get null for both. Setting record redraws the item.
	/// </summary>
	public void Load(StageInfo cityInfo)
	{	
		_current = cityInfo;
		
		RecordInfo	info				= Singleton<RecordContainer>.Instance.Info;
		Records		records				= info.GetCityInfo(cityInfo.name);
		
		for (int i = 0 ; i < listStageItem.Count ; ++i) {
			StageItem	item			= listStageItem[i];
			
			if (cityInfo.listStage.Count <= i) {
				item.userData			= null;
				item.record				= null;
			} else {
				Stage	stage			= cityInfo.listStage[i];
				Record	record			= records.GetRecordInfoByTagNum(stage.number);
				
				item.userData			= stage;
				item.record				= record;
			}
		}
	}
	
	void Refresh()
	{
		for (int i = 0 ; i < listStageItem.Count ; ++i) {
			StageItem	item			= listStageItem[i];
			item.Refresh();
			
			// Only at each page's first index (0, 24, ...): the placeholder hides if the city has
			// a stage there; e.g. with 20 stages page two's placeholder shows.
			if (i % 24 == 0 && _current != null) {
				listComingSoon[i / 24].active	= _current.listStage.Count > i ? false : true;
			}
		}
	}
	
	/// <summary>
	/// Taps on the grid are acted on here, after the scroll window stops, and only while it is
	/// margin-locked and no popup is under the pointer.
	/// </summary>
	void OnMsgScrollEnd(GameObject obj) {
		if (null == obj)	return;
		if (scrollWindow.gameObject != obj) return;
		
		NotificationCenter.SendMessage(gameObject, "OnMsgScrollEnd");

		Debug.Log("test2");
		if (!scrollWindow.marginLock)	{
			return;
		}
		
		if (PopupView.HitTestAll(Input.mousePosition)) {
			return;
		}
		
		Vector3 origin		= viewCamera.ScreenToWorldPoint(Input.mousePosition);
		// The ray starts one unit in front of the scroll window and points along +z into the
		// buttons.
		origin.z			= scrollWindow.transform.position.z - 1;
		Ray		ray			= new Ray(origin, Vector3.forward);
		
		// Replays what the hit button would do: its press sound if sound effects are on, then its
		// message to its target.
		tk2dButton	button	= tk2dButton.HitTest(ray);
		if (null != button) {
			if (null != button.buttonDownSound &&
				null != button.audio &&
				Singleton<AppDocument>.Instance.config.sfx) {
				button.audio.PlayOneShot(button.buttonDownSound);
			}
			if (button.enabled && null != button.targetObject && button.messageName != string.Empty) {
				button.targetObject.SendMessage(button.messageName, button.gameObject);
			}
		}
	}
	
	void OnBtnStage (GameObject obj) {
		if (null == obj)	return;
		
		StageItem		stage			= obj.GetComponent<StageItem>();
		if (null == stage)				return;
		
		Stage			data			= stage.userData;
		if (null == data)				return;
		
		// Stage numbers are 1-based and the document's stage index is 0-based.
		Singleton<AppDocument>.Instance.stage			= data.number - 1;
		Singleton<AppDocument>.Instance.Normalize();
		Singleton<AppDocument>.Instance.hintIndex				= 0;
		Singleton<AppDocument>.Instance.moveCount				= 0;
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeStage");
		
		const float		kTime			= 0.8f;
		const float		kDelay			= 0.5f;
		
		btnPrev.targetObject	= SingletonMonoBehaviour<PuzzleController>.Instance.gameObject;
		
		GameObject		puzzleContainer	= SingletonMonoBehaviour<PuzzleController>.Instance.container;
		SingletonMonoBehaviour<PuzzleController>.Instance.gameObject.SetActiveRecursively(true);
		Debug.Log(Singleton<AppDocument>.Instance.currentRecord.state);
		
		RecordInfo info = Singleton<RecordContainer>.Instance.Info;
		Records cityInfo = info.GetCityInfo(data.name);
		Record record = cityInfo.GetRecordInfoByTagNum(data.number);
		
		// The puzzle opens if the gauge covers the stage's hint count, the record's state is above
		// zero, or the gauge equals the document's infinite value; otherwise an alert shows, the
		// puzzle is switched off and the back button points here again.
		if (SingletonMonoBehaviour<CoinController>.Instance.gaugeCount() >= data.listHint.Count ||  record.state > 0 || SingletonMonoBehaviour<CoinController>.Instance.gaugeCount() == Singleton<AppDocument>.Instance.infiniteGauge) {
			SingletonMonoBehaviour<PuzzleController>.Instance.LoadStage(data);
			
			// Cancels running tweens on the container so the shrink starts from its current state.
			iTween.Stop(container, true);
			iTween.ScaleTo(container, Vector3.zero, kTime);
			container.GetComponent<tk2dChildFadeInOut>().FadeOut(kTime / 4, 0);
			
			// The puzzle container slides to its local origin after the delay; on completion this
			// view deactivates.
			iTween.MoveTo(puzzleContainer, iTween.Hash(
				"position", Vector3.zero,
				"time", kTime,
				"delay", kDelay,
				"islocal", true,
				"oncomplete", 		"OnMsgPostBtnStage",
				"oncompletetarget", 	gameObject));
			NotificationCenter.SendMessage(gameObject, "OnMsgSwitchPuzzleView");
			
		}
		else{
			Debug.Log("no gauge");
			btnPrev.targetObject	= gameObject;
			SingletonMonoBehaviour<PuzzleController>.Instance.gameObject.SetActiveRecursively(false);
			PriveLio.Platform.SystemAlert(Locale.GetString("btn_next_title_nothavegauge"), Locale.GetString("btn_next_context_nothavegauge"), Locale.GetString("btn_useHint_btn_nothave"), null, null);
		}
		
	}
	void OnMsgPostBtnStage() {
		DelayedDeactivate();
	}
	
	/// <summary>
	/// Mirrors OnBtnStage toward the city view: shrink and fade this container, grow and fade in
	/// the city's, reload the city, then deactivate this view when the tween ends.
	/// </summary>
	void OnBtnViewPrev() {
		const float	kTime						= 0.8f;
		const float	kDelay						= 0.5f;
		
		btnPrev.targetObject					= SingletonMonoBehaviour<CityController>.Instance.gameObject;
		
		GameObject	cityContainer				= SingletonMonoBehaviour<CityController>.Instance.container;
		SingletonMonoBehaviour<CityController>.Instance.SetActiveRecursively(true);
		
		iTween.ScaleTo(container, Vector3.zero, kTime);
		container.GetComponent<tk2dChildFadeInOut>().FadeOut(kTime / 4, 0);
		
		iTween.ScaleTo(cityContainer, iTween.Hash(
			"scale", Vector3.one,
			"time", kTime,
			"delay", kDelay,
			"oncomplete", 		"OnMsgPostViewPrev",
			"oncompletetarget", 	gameObject));
		cityContainer.GetComponent<tk2dChildFadeInOut>().FadeIn(0.2f, kDelay);
		
		SingletonMonoBehaviour<CityController>.Instance.Load();
		
		NotificationCenter.SendMessage(gameObject, "OnMsgSwitchCityView");
		
	}
	void OnMsgPostViewPrev() {
		DelayedDeactivate();
	}
	void DelayedDeactivate() {
		// Goes through the singleton instance rather than this object.
		SingletonMonoBehaviour<StageController>.Instance.SetActiveRecursively(false);
	}
	void OnMsgChangeCity () {
	}
	void OnMsgChangeStage () {
		RecalcScrollIndex();
	}
	void OnMsgSwitchStageView () {
		Refresh();
		RecalcScrollIndex();
	}

	void RecalcScrollIndex () {
		// Page holding the current stage, clamped to [0, page - 1]; e.g. stage index 30 gives page
		// 1. It is passed negated because the scroll range lies at negative x.
		int	index			= Singleton<AppDocument>.Instance.stage / 24;
		if (index < 0)			index = 0;
		if (index >= page)		index = page - 1;
		
		scrollWindow.SetScrollIndex(-index, 0f);
	}
	
	void OnMsgEascpe () {
		// Escape does nothing while the view is hidden at zero scale.
		if (Vector3.zero == container.transform.lossyScale)	return;
		
		OnBtnViewPrev();
	}
}
