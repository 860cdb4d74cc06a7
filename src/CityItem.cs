/*
 * Shows one city button: a progress count, title and button sprites whose names depend on the city
 * name and the lock state, and a lock or star icon; Start routes its taps to
 * CityController.OnBtnCity.
 */
using UnityEngine;

public class CityItem : MonoBehaviour
{
	public tk2dTextMesh _text = null;
	public tk2dButton _button = null;
	public tk2dSprite _stageName = null;
	private StageInfo _userData = null;
	private Records _record = null;
	private tk2dSprite _state = null;
	
	public StageInfo userData
	{
		get
		{
			return _userData;
		}
		set
		{
			_userData = value;
		}
	}
	
	public Records record
	{
		get
		{
			return _record;
		}
		set
		{
			// Refresh reads userData, so userData must already be set when record is assigned.
			_record = value;
			Refresh();
		}
	}
	
	public void Refresh()
	{
		if (null == _record)
		{
			return;
		}
		
		string spriteName = "stage_btn_alps_02";
		bool locked = _record.IsLocked();
		
		// Each record counts for three, so 10 records show, for example, "7 / 30".
		_text.text = string.Format("{0} / {1}", _record.AchievementCount(), _record.records.Length * 3);
		_text.Commit();

		// Suffix 01 is used when the city is locked and 02 when it is open.
		_stageName.spriteName = string.Format("stage_title_{0}_{1}", _userData.name.ToLower(), locked ? "01" : "02");

		spriteName = string.Format("stage_btn_{0}_{1}", _userData.name.ToLower(), locked ? "01" : "02");
		
		_button.spriteName = spriteName;
		_state.spriteName = (locked) ? "stage_lock" : "stage_star";
		
		_text.gameObject.active = (false == locked);
	}
	
	void Awake()
	{
		_button = gameObject.GetComponent<tk2dButton>();
		// Replaces any _text set in the inspector with the text mesh found under the "stage"
		// child.
		_state = transform.FindChild("stage").gameObject.GetComponent<tk2dSprite>();
		_text = _state.transform.FindChild("text").gameObject.GetComponent<tk2dTextMesh>();
	}
	
	void Start()
	{
		_button.targetObject = SingletonMonoBehaviour<CityController>.Instance.gameObject;
		_button.messageName = "OnBtnCity";
	}
	
	void Update()
	{
		
	}
}
