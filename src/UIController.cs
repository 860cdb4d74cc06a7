/*
 * Drives the heads-up layer of a puzzle game: titles, stage number, remaining-move count, coin
 * count, page markers, view buttons and settings buttons. It reacts to named messages registered
 * in Awake, reading the current city, stage and move count from AppDocument and stage data from
 * StageContainer. Each view switch plays the animation of the elements that belong to that view,
 * reverses the rest and folds the settings buttons away. It also runs the star and coin effects
 * after a clear, opens the store and review prompts, and toggles the sound and tip settings.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIController : SingletonMonoBehaviour<UIController>
{
	public Camera[] listCamera;

	public tk2dSprite textRegion;
	public tk2dSprite textCity;
	public tk2dTextMesh textStage;
	public tk2dTextMesh textCountLite;
	public tk2dTextMesh textCoinCNT;
	public GameObject textPageStageLite;
	public GameObject[] stagePage;
	public GameObject ClearCoin;
	public AudioClip soundPurchase;

	public tk2dButton btnStagePrev;
	public tk2dButton btnStageRestart;
	public tk2dButton btnStageNext;
	public tk2dButton btnViewStagePrev;
	public tk2dButton btnViewPuzzlePrev;
	public tk2dButton btnUndoPrev;
	public tk2dButton btnHint;
	
	public tk2dButton btnConfig;
	public tk2dButton btnConfigBgm;
	public tk2dButton btnConfigSfx;
	public tk2dButton btnConfigTip;
	
	public GameObject plane; 

	/// <summary>
	/// Whether the three settings buttons are unfolded. Every view switch resets it to false, so
	/// the next tap on the settings button unfolds them.
	/// </summary>
	bool _bShowConfig;
	
	/// <summary>
	/// Delay before reversing (0.1 s) or playing (0.4 s) an element's animation, and the animation
	/// length (0.5 s). The settings sub-buttons use half that length.
	/// </summary>
	float _reverse_time = 0.1f;
	float _play_time = 0.4f;
	float _animation = 0.5f;
	
	/// <summary>
	/// Set by reviewCallBack and called by the three review reply handlers, so it must be set
	/// before any reply arrives.
	/// </summary>
	Action<bool> actionCallback;
	
	protected override void Awake()
	{
		base.Awake();
		// A duplicate instance returns here without registering observers or setting any offsets.
		if (this != SingletonMonoBehaviour<UIController>.Instance) return;
		
		NotificationCenter.AddObserver(gameObject, "OnMsgChangeCity");
		NotificationCenter.AddObserver(gameObject, "OnMsgChangeStage");
		NotificationCenter.AddObserver(gameObject, "OnMsgChangeCount");
		NotificationCenter.AddObserver(gameObject, "OnMsgSwitchCityView");
		NotificationCenter.AddObserver(gameObject, "OnMsgSwitchStageView" );
		NotificationCenter.AddObserver(gameObject, "OnMsgSwitchPuzzleView" );
		NotificationCenter.AddObserver(gameObject, "OnMsgScrollEnd" );
		
		// Offsets are multiples of 7: the move count moves 14 up, the page text 17.5 down and the
		// coin count 4.2 left. Every other element moves 7 up or left.
		float distance = 7f;
		textRegion.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.up * distance;
		textCity.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.up * distance;
		textStage.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.up * distance;
		textCountLite.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.up * distance*2f;
		textPageStageLite.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.down * distance*2.5f;
		textCoinCNT.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.left * distance*0.6f;
		btnViewStagePrev.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.up * distance;
		btnViewPuzzlePrev.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.up * distance;
		btnUndoPrev.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.left * distance;
		btnHint.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.up * distance;
		btnConfigBgm.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.left * distance;
		btnConfigSfx.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.left * distance;
		btnConfigTip.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.left * distance;
		btnConfig.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.left * distance;
	}
	// Use this for initialization
	void Start () {
		// Posts the messages that Awake registered for, so the city title, stage number and move
		// count are filled in and the city view is set up. It then sets the settings sprites from
		// the current config.
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeCity");
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeStage");
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeCount");
		NotificationCenter.SendMessage(gameObject, "OnMsgSwitchCityView");
		plane.active = true;
		RecalcLayout();
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeConfig");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Picks the on or off sprite of each settings button from the current config. Every toggle
	/// handler calls it after flipping its flag.
	/// </summary>
	void RecalcLayout()
	{
		btnConfigBgm.spriteName = Singleton<AppDocument>.Instance.config.bgm ? "play_btn_bgm_on" : "play_btn_bgm_off";
		btnConfigSfx.spriteName = Singleton<AppDocument>.Instance.config.sfx ? "play_btn_sfx_on" : "play_btn_sfx_off";
		btnConfigTip.spriteName = Singleton<AppDocument>.Instance.config.tip ? "play_btn_tip_on" : "play_btn_tip_off";
	}
	
	void OnMsgChangeCity()
	{
		StageInfo stageInfo = Singleton<StageContainer>.Instance[Singleton<AppDocument>.Instance.city];
		// The sprite name comes from the lower-cased city name: a city named Rome needs a sprite
		// called stage_title_rome_02.
		textCity.spriteName = string.Format("stage_title_{0}_02", stageInfo.name.ToLower());
	}
	void OnMsgChangeStage()
	{
		Stage stage = Singleton<StageContainer>.Instance[Singleton<AppDocument>.Instance.city].listStage[Singleton<AppDocument>.Instance.stage];
		textStage.text = string.Format("{0}", stage.number);
		textStage.Commit();
	}
	
	void OnMsgChangeCount()
	{
		Stage stage = Singleton<StageContainer>.Instance[Singleton<AppDocument>.Instance.city].listStage[Singleton<AppDocument>.Instance.stage];
		Debug.Log("Move Count " + Singleton<AppDocument>.Instance.moveCount);
		// Remaining moves are the stage's hint count plus two, minus the moves made. With 3 hints
		// and 1 move the label shows x4.
		textCountLite.text = string.Format("x{0}", stage.listHint.Count + 2 - Singleton<AppDocument>.Instance.moveCount);
		textCountLite.Commit();
		
		// While the puzzle has blocks, the undo button plays in once moveCount is above zero and
		// reverses when moveCount is zero.
		if(SingletonMonoBehaviour<PuzzleController>.Instance.GetBlockCount()!=0)
		{
			if(Singleton<AppDocument>.Instance.moveCount >0)
				btnUndoPrev.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
			else
				btnUndoPrev.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);		
		}
	}
        
        void OnMsgScrollEnd()
        {
                ScrollWindow window = SingletonMonoBehaviour<StageController>.Instance.scrollWindow;
                // The scroll index is negated to get the page, so -2 gives page 2. The result is
                // clamped to the page range; that page marker is drawn full size and the others at
                // half size.
                int index = window.GetScrollIndex() * -1;
                if (index < 0) {
                        index = 0;
                } else if (index >= stagePage.Length) {
                        index = stagePage.Length - 1;
                }
                for (int i = 0; i < stagePage.Length; i++) {
                        stagePage[i].transform.localScale = Vector3.one * ((i == index) ? 1f : 0.5f);
                }
        }
	
	void OnBtnConfig()
	{	
		// Unfolds the buttons in the order bgm, sfx, tip in 0.1 s steps, and folds them in the
		// opposite order so tip goes first.
		if(!_bShowConfig) 
		{
			btnConfigBgm.gameObject.GetComponent<SimpleAnimation>().Play( 0f,_animation*0.5f,false);
			btnConfigSfx.gameObject.GetComponent<SimpleAnimation>().Play( 0.1f,_animation*0.5f,false);
			btnConfigTip.gameObject.GetComponent<SimpleAnimation>().Play( 0.2f,_animation*0.5f,false);
		}
		else
		{
			btnConfigBgm.gameObject.GetComponent<SimpleAnimation>().Reverse( 0.3f,_animation*0.5f,false);
			btnConfigSfx.gameObject.GetComponent<SimpleAnimation>().Reverse( 0.2f,_animation*0.5f,false);
			btnConfigTip.gameObject.GetComponent<SimpleAnimation>().Reverse( 0.1f,_animation*0.5f,false);
		}
		
		_bShowConfig = !_bShowConfig;
	}
	void OnBtnConfigBgm()
	{
		Singleton<AppDocument>.Instance.config.bgm = !Singleton<AppDocument>.Instance.config.bgm;
		// The app's audio source is muted while bgm is off; the record file is then saved and the
		// sprites refreshed.
		SingletonMonoBehaviour<AppController>.Instance.audio.mute = !Singleton<AppDocument>.Instance.config.bgm;
		Singleton<RecordContainer>.Instance.Save();
		
		RecalcLayout();
	}
	void OnBtnConfigSfx()
	{
		Singleton<AppDocument>.Instance.config.sfx = !Singleton<AppDocument>.Instance.config.sfx;
		// Sound effects are not muted here; code that plays them checks config.sfx first, as
		// ImpactStar does.
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeConfig");
		Singleton<RecordContainer>.Instance.Save();
		
		RecalcLayout();
	}
	
	void OnBtnConfigTip()
	{
		Singleton<AppDocument>.Instance.config.tip = !Singleton<AppDocument>.Instance.config.tip;
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeTip");
		Singleton<RecordContainer>.Instance.Save();
		
		RecalcLayout();
		
		Singleton<AppDocument>.Instance.FreeHintsNotificaton();
	}
	/// <summary>
	/// Covers the navigation and undo buttons only; the hint and settings buttons stay enabled.
	/// </summary>
	void DisableButton()
	{
		btnStagePrev.enabled = false;
		btnStageRestart.enabled = false;
		btnStageNext.enabled = false;
		btnViewStagePrev.enabled = false;
		btnViewPuzzlePrev.enabled = false;
		btnUndoPrev.enabled = false;
	}
	
	void EnableButton()
	{
		btnStagePrev.enabled = true;
		btnStageRestart.enabled = true;
		btnStageNext.enabled = true;
		btnViewStagePrev.enabled = true;
		btnViewPuzzlePrev.enabled = true;
		btnUndoPrev.enabled = true;
	}

	
	/// <summary>
	/// City view plays the region title and the settings button, and reverses every other element,
	/// including the undo and hint buttons.
	/// </summary>
	void OnMsgSwitchCityView()
	{	
		textRegion.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		textCity.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textStage.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textCountLite.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textCoinCNT.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textPageStageLite.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnViewStagePrev.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnViewPuzzlePrev.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnUndoPrev.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnHint.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);	
		
		_bShowConfig = false;
		btnConfig.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		btnConfigBgm.gameObject.GetComponent<SimpleAnimation>().Reverse( 0f,_animation*0.5f,false);
		btnConfigSfx.gameObject.GetComponent<SimpleAnimation>().Reverse( 0.1f,_animation*0.5f,false);
		btnConfigTip.gameObject.GetComponent<SimpleAnimation>().Reverse( 0.2f,_animation*0.5f,false);
                // Resizes the page markers to match the current scroll position.
                OnMsgScrollEnd();
	}
	
	/// <summary>
	/// Stage view plays the city title, the page text and the stage back button; the settings
	/// button is reversed here.
	/// </summary>
	void OnMsgSwitchStageView()
	{	
		textRegion.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textCity.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		textStage.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textCountLite.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textCoinCNT.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textPageStageLite.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		btnViewStagePrev.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		btnViewPuzzlePrev.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnUndoPrev.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnHint.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnConfig.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		
		_bShowConfig = false;
		btnConfigBgm.gameObject.GetComponent<SimpleAnimation>().Reverse( 0f,_animation*0.5f,false);
		btnConfigSfx.gameObject.GetComponent<SimpleAnimation>().Reverse( 0.1f,_animation*0.5f,false);
		btnConfigTip.gameObject.GetComponent<SimpleAnimation>().Reverse( 0.2f,_animation*0.5f,false);
                OnMsgScrollEnd();
	}
	
	/// <summary>
	/// Puzzle view plays the stage number, move count, coin count, puzzle back button and hint
	/// button. Navigation is disabled and then re-enabled by Invoke after one second, about when
	/// the 0.4 s delay plus the 0.5 s animation has passed.
	/// </summary>
	void OnMsgSwitchPuzzleView()
	{
		textRegion.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textCity.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		textStage.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		textCountLite.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		textCoinCNT.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		textPageStageLite.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnViewStagePrev.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnViewPuzzlePrev.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		btnUndoPrev.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		btnHint.gameObject.GetComponent<SimpleAnimation>().Play( _play_time,_animation,false);
		btnConfig.gameObject.GetComponent<SimpleAnimation>().Reverse( _reverse_time,_animation,false);
		
		_bShowConfig = false;
		btnConfigBgm.gameObject.GetComponent<SimpleAnimation>().Reverse( 0f,_animation*0.5f,false);
		btnConfigSfx.gameObject.GetComponent<SimpleAnimation>().Reverse( 0.1f,_animation*0.5f,false);
		btnConfigTip.gameObject.GetComponent<SimpleAnimation>().Reverse( 0.2f,_animation*0.5f,false);
		
		DisableButton();
		Invoke("EnableButton",1);
	}
	/// <summary>
	/// Star i in either array shows only when the count or saved state is greater than i.
	/// </summary>
	public GameObject[] listStarClear;
	public GameObject[] listStarBest;
	public GameObject particleStar;
	StoreTable currentStoretable;
   
	/// <summary>
	/// Activates the first count stars and animates each one in. Star i starts 20 units per step
	/// from the middle star's slot (star 0 from 20 left, star 2 from 20 right) and shrinks from ten
	/// times scale over 0.6 s after a delay of 0.8 + 0.2i s. For example, star 1 starts at 1.0 s,
	/// its sound plays at 1.5 s through ImpactStar, and particles spawn on arrival through
	/// ImpactStar2.
	/// </summary>
	public void ChangeAchievement(int count)
	{
		for(int i=0;i<listStarClear.Length;i++)
		{
			listStarClear[i].active = (count <= i ? false : true);
			if(!listStarClear[i].active)
				continue;
			
			float dur = 0.6f;
			float del = 0.8f + i *0.2f;
			
			Vector3 pos = listStarClear[i].transform.localPosition + Vector3.right*20*(i-1);
			iTween.MoveFrom (listStarClear[i], iTween.Hash("position", pos, "time", dur, "delay", del, "islocal", true, "easetype", "easeInQuart", "oncomplete","ImpactStar2","oncompletetarget",gameObject, "oncompleteparams", listStarClear[i]));
			
			iTween.ScaleFrom(listStarClear[i],iTween.Hash("scale",Vector3.one*10,"time",dur, "delay", del, "islocal", true, "easetype", "easeInQuart"));
			Invoke("ImpactStar", dur + del -0.1f);
			
			// The fade starts 0.3 s after the move delay and lasts 0.8 s, 0.2 s longer than the
			// move.
			listStarClear[i].GetComponent<tk2dChildFadeInOut>().RestoreList();
			listStarClear[i].GetComponent<tk2dChildFadeInOut>().FadeIn(dur + 0.2f,del + 0.3f);
		}
	}
	
   	/// <summary>
   	/// iTween calls this with the star as its parameter; the particle is placed one unit along
   	/// negative z from the star.
   	/// </summary>
   	private void ImpactStar2(GameObject star)
	{
		GameObject o = Instantiate(particleStar, star.transform.position + Vector3.back, Quaternion.identity) as GameObject;
		o.particleEmitter.emit = true;
	}
	
	/// <summary>
	/// Spawns the coin effect and adds one coin after 1.4 s (0.5 + 1 - 0.1).
	/// </summary>
	public void ImpactCoin()
	{
		float dur = 0.5f;
		float del = 1;
		Invoke("ImpactCoinEffect", dur + del -0.1f);
	}
	
	private void ImpactStar()
	{
		if(Singleton<AppDocument>.Instance.config.sfx)
			SingletonMonoBehaviour<PuzzleController>.Instance.audio.PlayOneShot(SingletonMonoBehaviour<PuzzleController>.Instance.getStars);
	}
	
	private void ImpactCoinEffect()
	{
		GameObject o = Instantiate(particleStar, ClearCoin.transform.position  + Vector3.back, Quaternion.identity) as GameObject;
		o.particleEmitter.emit = true;
		SingletonMonoBehaviour<CoinController>.Instance.coinAdd(1);
	}
	
	/// <summary>
	/// Shows as many best stars as the saved state of the current stage. Returns without change if
	/// no city record matches stage.name or the stage number is past that city's stages.
	/// </summary>
	public void UpdateBestRecord(int count)
	{
		Stage stage = Singleton<StageContainer>.Instance[Singleton<AppDocument>.Instance.city].listStage[Singleton<AppDocument>.Instance.stage];
		RecordInfo info = Singleton<RecordContainer>.Instance.Info;
		Records records = info.GetCityInfo(stage.name);
		if (records == null) return;
		 
		Record r = records.GetRecordInfoByTagNum(stage.number);
		if (r == null) return;
		
		for(int i=0;i<listStarBest.Length;i++)
		{
			listStarBest[i].renderer.enabled = (r.state <= i ? false : true);
		}
	}

	/// <summary>
	/// Must be started as a coroutine for the wait to apply. After waitTime seconds it adds hints
	/// through CoinController, saves the record file and, when notify is set, posts
	/// OnMsgChangeHint.
	/// </summary>
	public IEnumerator AddHintsCountProcess(float waitTime, int hints, bool notify)
	{	
		Debug.Log("AddHintsCountProcess");
		yield return new WaitForSeconds(waitTime);
		SingletonMonoBehaviour<CoinController>.Instance.hintsAdd(5);
		Singleton<RecordContainer>.Instance.Save();
		if (notify)
			NotificationCenter.SendMessage(gameObject, "OnMsgChangeHint");
	}
	
	/// <summary>
	/// Any pending banner creation is cancelled and the banner is removed while the store is open.
	/// The close callback creates the banner again unless CoinController reports ad-free.
	/// </summary>
	void OnBtnStore()
	{   //Store open..
		AutoActivatorSingleton<AdBannerHelper>.Instance.CancelInvoke("createBanner");
		PriveLio.Platform.ShowStoreUI( ()=>{
			msgStoreClose();
		});
		AutoActivatorSingleton<AdBannerHelper>.Instance.destroyBanner();
	}
	void msgStoreClose()
	{
		if(!SingletonMonoBehaviour<CoinController>.Instance.isAdFree())
			AutoActivatorSingleton<AdBannerHelper>.Instance.createBanner();
	}

	/// <summary>
	/// Stores the callback and opens the review prompt with a localised title and text. Of the
	/// three reply handlers below, only the open-market reply passes true; the other two pass
	/// false.
	/// </summary>
	void reviewCallBack(Action<bool> callback)
	{
		actionCallback = callback;
		
		AutoActivatorSingleton<EtceteraHelper>.Instance.InitAskForReview(this.gameObject);
		AutoActivatorSingleton<EtceteraHelper>.Instance.AskForReview(Locale.GetString("popup_askforreview_title"),Locale.GetString("popup_askforreview_context"));
	}
	
	void OnMsgAskForReviewWillOpenMarket()
	{
		actionCallback(true);
	}
	void OnMsgAskForReviewRemindMeLate()
	{
		actionCallback(false);
	}
	void OnMsgAskForReviewDontAskAgain()
	{
		actionCallback(false);
	}
}
