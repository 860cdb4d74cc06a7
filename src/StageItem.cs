/*
 * One cell of the stage grid: shows its stage's two-digit number, chooses a button sprite from
 * lock and hint state, lights stars for the record's state and sends taps to the controller's
 * OnBtnStage. Awake caches components and Start wires the button; setting userData relabels the
 * cell and setting record redraws everything else through Refresh.
 */
using UnityEngine;

public class StageItem : MonoBehaviour {
	tk2dTextMesh		_text;
	tk2dButton			_button;
	tk2dSprite			_sprite;

	Stage				_userData;
	Record				_record;
	public GameObject[]			listStar;
	
	Color colorTrans = new Color (1f, 1f, 1f, 0.5f);
	
	void Awake () {
		// Requires a child named "text" carrying a text mesh.
		_text				= gameObject.transform.FindChild("text").gameObject.GetComponent<tk2dTextMesh>();
		_button				= gameObject.GetComponent<tk2dButton>();
		_sprite				= gameObject.GetComponent<tk2dSprite>();
	}
	
	// Use this for initialization
	void Start () {
		_button.targetObject			= SingletonMonoBehaviour<StageController>.Instance.gameObject;
		_button.messageName				= "OnBtnStage";
	}
	
	public Stage userData {
		get {
			return _userData;
		}
		set {
			_userData					= value;
			
			if (null != _userData) {
				// Two-digit label, e.g. stage 7 shows "07".
				_text.text				= string.Format("{0:D2}", _userData.number);
			} else {
				_text.text				= string.Empty;
			}
			_text.Commit();
		}
	}
	
	public Record record {
		get {
			return _record;
		}
		set {
			_record						= value;
				
				Refresh();
		}
	}
	
	public void Refresh() {
		
		// The default sprite shows the hint count of this item's own stage; an item without a stage
		// uses the stage currently chosen in the document.
		string		spriteName					= "locked_" + (null != _userData ? _userData : Singleton<StageContainer>.Instance[Singleton<AppDocument>.Instance.city].listStage[Singleton<AppDocument>.Instance.stage]).listHint.Count;
		if (null != _record) {
			if (!_record.locked) {
				_text.gameObject.active			= true;
				
				StageInfo	stageInfo			= Singleton<StageContainer>.Instance[Singleton<AppDocument>.Instance.city];
				
					// Unlocked cells use a city-specific sprite, e.g. city "Forest" with a hint
					// gives "level_btn_forest_hint".
					spriteName					= string.Format("level_btn_{0}_{1}", stageInfo.name.ToLower(), _record.hint ? "hint" : "opened");
				
				// The record's state is the number of stars lit.
				SetAchievementCount(_record.state);
			} else {
				_text.gameObject.active			= false;
				
				SetAchievementCount(0);
			}
		}
		else {
			SetAchievementCount(0);
		}
		
		gameObject.GetComponent<tk2dButton>().spriteName				= spriteName;
		
		if (null != _button && null != _record) {
			// A null record leaves the button's enabled flag as it was.
			_button.enabled				= _record.locked ? false : true;
		}
		
		// Cells without a record are drawn half transparent.
		_sprite.color					= null != _record ? Color.white : colorTrans;	

	}
	
	public void SetAchievementCount (int count) {
		// Lights the first count stars; e.g. count 2 of 3 gives on, on, off, and counts above the
		// array length light all.
		for (int i = 0 ; i < listStar.Length ; ++i) {
			listStar[i].active			= i < count ? true : false;
		}
	}
}
