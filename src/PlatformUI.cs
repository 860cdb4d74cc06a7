/*
 * Drives one overlay that shows leaderboards, scores, achievements and a store, and blocks input
 * to the game's own cameras while it is up. The ShowLeaderboardUI, ShowAchievementUI and
 * ShowStoreUI methods each fill the header through SetupCommon, build their section, and switch
 * the overlay camera on a frame later through Show(true). Leaderboard, score and achievement lists
 * are side by side under scrollRoot, and ScrollToUI slides scrollRoot so the chosen one is in
 * view. The store lists, wallet label and popup tooltip are refreshed after every purchase path.
 * OnClose hides everything, saves the wallet and fires the stored close callback once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Scoreoid;
using PriveLio;
using PriveLio.Store;
using Holoville.HOTween;


/// <summary>
/// Instances come from the static Instance getter, which loads the "PlatformUI" prefab on first
/// use; Awake records the first instance and builds the list objects, so every other method expects
/// Awake to have run.
/// </summary>
public class PlatformUI : SingletonMonoBehaviour<PlatformUI>
{
	
	#region fields_for_leaderboard
	public UISysFontLabel lb_message;
	public UISysFontLabel lb_today;
	public UISysFontLabel lb_thisWeek;
	public UISysFontLabel lb_allTime;	
	public Transform lb_topMenu;
	/// <summary>
	/// Holds the id of the leaderboard whose scores are on screen; it is set in ShowScoreList and
	/// reset to empty when the leaderboard or achievement list is set up again.
	/// </summary>
	public string currentScoreID;
	
	#endregion

	//--..
	#region fields_for_store
	public UISysFontLabel store_gameName;
	public UISprite store_gameIcon;
	
	
	public UISysFontLabel store_inventoryTxt;


	public UISysFontLabel store_shopItemTxt;
	public UILabel store_inventoryMoney;
	public UISprite store_inventoryMoneyIcon;
	public UISysFontLabel store_itemTxt;
	public UISysFontLabel store_moneyTxt;
	public UISysFontLabel store_rewardTxt;
	
	
	public UIPanel store_invenPanel;
	public UIPanel store_shopItemPanel;
	/// <summary>
	/// Built in SetupStore only while this field is null, so the item list is taken from
	/// Platform.Info.shopItems once and kept for later openings.
	/// </summary>
	public ShopItemList shopItemGrid;
	public InventoryItemList myItemGrid;
	public GameObject store_Popup;
	public GameObject store_left;
	public GameObject store_right;
	
	public UISprite store_tab_item;
	public UISprite store_tab_money;
	public UISprite store_tab_reward;
	
	#endregion
	
	//-----------------------------
	//Common
	
	private UIType currentUI;
	
	/// <summary>
	/// The member values are used as indexes into uiRootArray, so the order here must match the
	/// four slots filled in Awake.
	/// </summary>
	enum UIType
	{
		Leaderboard,
		Score,
		Achievement,
		Store,		
	}

	
	UICamera uiCamera;
	
	/// <summary>
	/// Replaced only when a Show method gets a non-null action; OnClose calls it and then clears
	/// it, so each callback fires at most once.
	/// </summary>
	internal Action closeCallback;
	
	
	public UIAtlas platformAtlas;
	public UIAtlas userAtlas;
	
	public UIFont platformFont;
	
	
	public UISprite gameIcon;	
	public GameObject storeRoot;
	public GameObject achLeaderRoot;
	
	
	
	
	LeaderboardList LBgrid;
	ScoreList SCgrid;	
	ScoreList MySCgrid;
	AchievementList ACgrid;
	
	/// <summary>
	/// Maps each UIType to the parent transform of its list; the Store slot is null because the
	/// store has no panel under scrollRoot.
	/// </summary>
	Transform[] uiRootArray;
	
	static PlatformUI _instance;
	
	#region fields_for_prefab
	
	public UISprite titleIcon;
	public UISysFontLabel title;
	public UISysFontLabel gameName;
	public UISysFontLabel gameNameSub;
	
	public UISysFontLabel playerName;
	public UIButton playerNameEdit;
	
	
	public UIButton btnBack;
	
	public UISysFontLabel btnAchieve;
	public UISysFontLabel btnLeaderboard;

	public UISprite btnAchieveBack;
	public UISprite btnLeaderboardBack;
	
	public UIPanel scrollPanel;
	
	public GameObject scrollRoot;
	public GameObject MessageBlock;
	#endregion
	
	
	
	
	
	void OnOpenAchievement (GameObject sender)
	{
		btnAchieveBack.color = Color.black;
		btnLeaderboardBack.color = Color.clear;
		ShowAchievementUI(null);
	}
	
	
	/// <summary>
	/// Passing null to ShowAchievementUI keeps whatever close callback is already stored.
	/// </summary>
	public void SetupAchievementList()
	{
		currentScoreID = string.Empty;
		
		SCgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
		MySCgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
		
		LBgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
		
		lb_message.text = string.Format(Locale.GetString("Nachievements"), Platform.achievements.Count);
		lb_topMenu.gameObject.SetActiveRecursively(false);
		lb_message.gameObject.SetActiveRecursively(true);
		btnBack.gameObject.SetActiveRecursively(false);
		
		// The achievements are added only while the grid is empty, so a later change in
		// Platform.achievements does not show up here.
		if(ACgrid.Count == 0)
		{
			ACgrid.AddItemArray(Platform.achievements.ToArray());
		}
		
		ACgrid.Load ();
		ScrollToUI(UIType.Achievement, false);
		MySCgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
	}
	
	void OnOpenLeaderboard(GameObject sender)
	{
		btnAchieveBack.color = Color.clear;
		btnLeaderboardBack.color = Color.black;
		ShowLeaderboardUI(null);
		
	}
	
	/// <summary>
	/// The first call builds one ILeaderboard per entry of Platform.leaderboards, copying only its
	/// id; later calls keep those objects and only refresh their score counts.
	/// </summary>
	public void SetupLeaderboardList(bool animate)
	{
		
		
		
		currentScoreID = string.Empty;
		
		SCgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
		MySCgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
		ACgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
		
		TaskManager.ClearSerial();
	
		lb_message.text = string.Format(Locale.GetString("Nleaderboards"), Platform.leaderboards.Count);
		lb_topMenu.gameObject.SetActiveRecursively(false);
		lb_message.gameObject.SetActiveRecursively(true);
		btnBack.gameObject.SetActiveRecursively(false);
		
		
		
		if(LBgrid.Count == 0)
		{
			List<ILeaderboard> lbs = new List<ILeaderboard>();
			Platform.leaderboards.ForEach(
				item => {
					
					ILeaderboard lb = Social.CreateLeaderboard();
					lb.id	= item.id;
					lbs.Add(lb);
					
				}
			);
			LBgrid.AddItemArray(lbs.ToArray());
		}
		else
		{
			LBgrid.RefreshScoreCount();
		}
		
		
		ScrollToUI(UIType.Leaderboard, animate);
		MySCgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
		// This runs after the scroll, so the list is put back at its top even when the leaderboard
		// panel was already current.
		LBgrid.SetToTop();
		
	}
	
	
	/// <summary>
	/// Each leaderboard row's GameObject name must be its index as a number; int.Parse throws on
	/// any other name.
	/// </summary>
	void OnLeaderboardOpen(GameObject sender)
	{
		int index = int.Parse(sender.name);
		ILeaderboard lb = LBgrid.GetModelAt(index);
		if(lb !=null)
		{
			ShowScoreList(lb.id);
		}
	}
	
	
	void OnLeaderboardBack(GameObject sender)
	{
		SetupLeaderboardList(false);
	}
	
	
	
	/// <summary>
	/// Fills the centre of the one button that matches the score grid's current time scope and
	/// hollows the other two; the buttons are found by the child names Today, Week and AllTime.
	/// </summary>
	void updateTimeScope()
	{
		
		TimeScope timeScope = SCgrid.board.timeScope;		
		var _today = lb_today.transform.parent.GetChildComponentNamed<UISlicedSprite>("Today");
		var _thisWeek = lb_thisWeek.transform.parent.GetChildComponentNamed<UISlicedSprite>("Week");
		var _allTime = lb_allTime.transform.parent.GetChildComponentNamed<UISlicedSprite>("AllTime");
		
		switch(timeScope)
		{
		case TimeScope.Today:
			_today.fillCenter = true;
			_thisWeek.fillCenter = false;
			_allTime.fillCenter = false;
			break;
		case TimeScope.Week:
			_today.fillCenter = false;
			_thisWeek.fillCenter = true;
			_allTime.fillCenter = false;
			break;
		case TimeScope.AllTime:
			_today.fillCenter = false;
			_thisWeek.fillCenter = false;
			_allTime.fillCenter = true;
			break;
			
		}
		
		
	}
	
	/// <summary>
	/// The button's name must be a TimeScope member name (Today, Week or AllTime), or Enum.Parse
	/// throws.
	/// </summary>
	void OnLeaderboardRange(GameObject sender)
	{		
		TimeScope scope  = (TimeScope)Enum.Parse(typeof(TimeScope), sender.name);
		SCgrid.SetTimeScope(scope);
		updateTimeScope();
		
	}
	
	void OnLoadNextPage(GameObject sender)
	{
		SCgrid.LoadNextPage();	
	}
	
	
	
	
	
	/// <summary>
	/// The player's own score row stays hidden until the score grid reports that loading is done.
	/// The callback then places it 80 units below the bottom of the score list: with bounds.min.y
	/// at -500, its panel goes to y = -580. It also hides the separator on its first row.
	/// </summary>
	void ShowScoreList(string id)
	{
		
		lb_topMenu.gameObject.SetActiveRecursively(true);
		lb_message.gameObject.SetActiveRecursively(false);
		btnBack.gameObject.SetActiveRecursively(true);
		
		SCgrid.SetLoadingDoneCallback(()=>{
			if(MySCgrid.Count > 0)
			{
				MySCgrid.grid.transform.parent.gameObject.SetActiveRecursively(true);
				MySCgrid.grid.transform.parent.SetLocalPositionXY(SCgrid.grid.transform.parent.localPosition.x, SCgrid.bounds.min.y - 80);
				MySCgrid.grid.transform.parent.gameObject.SetActiveRecursively(true);
				MySCgrid.GetViewAt(0).transform.Find("separator").gameObject.SetActiveRecursively(false);			
			}
			else
				MySCgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
		});
		
		// The id must already be in LBgrid, which is filled by SetupLeaderboardList.
		var lb = LBgrid[id];
		
		
		currentScoreID = lb.id;
		
		SCgrid.SetBoard(lb);
		
		updateTimeScope();		
		
		ScrollToUI(UIType.Score, false);
		
		MySCgrid.Clear();		
	
		// A local score whose userID is "0" gets no row, so MySCgrid stays empty and the done
		// callback keeps its panel hidden.
		if(lb.localUserScore.userID =="0")
		{
			//NO PLAY YET
		}
		else
		{
			MySCgrid.Add(lb.localUserScore);
		}
		
		MySCgrid.grid.transform.parent.gameObject.SetActiveRecursively(false);
		MySCgrid.UpdateGrid();
		
		
	}
	
	
	
	
	
	//Store
	
	
	
	
	
	public void SetupStore()
	{
		// The loading block stays up until the PrepareToOpen callback arrives, whether that call
		// succeeds or fails.
		Block("loading");
		UncleBill.PrepareToOpen(success=>{
			UnBlock();	
		});
			
		store_inventoryTxt.text = Locale.GetString("inventory");
		store_itemTxt.text = Locale.GetString("item");
		store_moneyTxt.text = Locale.GetString("money");
		store_rewardTxt.text = Locale.GetString("reward");
		
		
		store_inventoryMoney.text = Wallet.balanceString;
		store_inventoryMoneyIcon.atlas = Instance.userAtlas;
		store_inventoryMoneyIcon.spriteName = "currencyIcon";
		
		
		store_Popup.SetActiveRecursively(false);
		
		if(shopItemGrid == null)
		{
			shopItemGrid = new ShopItemList(store_shopItemPanel.gameObject);
			shopItemGrid.AddItemArray(Platform.Info.shopItems);
		}
			
		// Each opening starts on the coin (item) tab.
		OnShopItem(null);	
		
		if(myItemGrid == null)
		{
			
			myItemGrid = new InventoryItemList(store_invenPanel.gameObject);
			myItemGrid.AddItemArray(Wallet.inventory.ToArray());
		}
		else
			myItemGrid.Update();
		
		
		
		// The side panels are checked a frame later against the topLeft and topRight markers under
		// store_left's parent. A left panel past the left marker is pulled to marker + 15, and a
		// right panel past the right marker to marker - 5; with topLeft at -400, store_left moves
		// to x = -385.
		TaskManager.DoNextFrame(()=>{
			
			float left = store_left.transform.parent.Find("topLeft").localPosition.x;
			float right = store_left.transform.parent.Find("topRight").localPosition.x;
				
			if(store_left.transform.localPosition.x < left)
			{
				store_left.transform.SetLocalPositionXY(left + 15, store_left.transform.localPosition.y);
			}
			if(store_right.transform.localPosition.x > right)
			{
				store_right.transform.SetLocalPositionXY(right - 5, store_right.transform.localPosition.y);
			}
			
			shopItemGrid.SetToTop();
			myItemGrid.SetToTop();
			
		}
		,1);
			
	
		
	}
	
	/// <summary>
	/// The three tab handlers all mark the chosen tab black and the others clear, set the heading,
	/// and filter the shop grid by one PriceType.
	/// </summary>
	public void OnShopItem(GameObject sender)
	{
		store_tab_item.color = Color.black;
		store_tab_money.color = Color.clear;
		store_tab_reward.color = Color.clear;
		
		store_shopItemTxt.text = Locale.GetString("item");
		shopItemGrid.SetItemFilter(PriceType.Coin, true);
		
		
	}	
	public void OnShopMoney(GameObject sender)
	{
		store_tab_item.color = Color.clear;
		store_tab_money.color = Color.black;
		store_tab_reward.color = Color.clear;
		
		store_shopItemTxt.text = Locale.GetString("money");
		shopItemGrid.SetItemFilter(PriceType.Cash, false);
	}	
	public void OnShopReward(GameObject sender)
	{
		store_tab_item.color = Color.clear;
		store_tab_money.color = Color.clear;
		store_tab_reward.color = Color.black;
		
		store_shopItemTxt.text = Locale.GetString("reward");
		shopItemGrid.SetItemFilter(PriceType.Action, false);
	}	
	
	
	/// <summary>
	/// The popup is placed at the sender's world position, then judged by its local x. Past 50, the
	/// arrow is mirrored, the inner popup goes to x = -120, and the whole popup shifts 280 left, so
	/// a local x of 200 becomes -80. Otherwise the popup sits at +120 and is not mirrored. The name
	/// and description texts are filled one frame after the popup animation starts.
	/// </summary>
	void SetTooltipAt(Vector3 pos,  string name, string desc )
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(store_Popup);
		
		store_Popup.transform.position = pos;
		pos = store_Popup.transform.localPosition;
		Transform flipM = store_Popup.transform.Find("flip");
		Transform popup = flipM.Find("popup");
		Debug.Log(pos);
		if(pos.x > 50)
		{
			popup.localPosition = new Vector3(-120,115,-1);
			flipM.SetLocalScaleXY(-1,1);
			pos.x = pos.x  - 280;
			store_Popup.transform.localPosition = pos;
		}
		else
		{
			popup.localPosition = new Vector3(120,115,-1);
			
		flipM.SetLocalScaleXY(1,1);
		}
		
		store_Popup.transform.SetLocalPositionZ(-10);
		panel.Refresh();
		
		store_Popup.transform.localScale = Vector3.zero;
		store_Popup.Popup(0.3f);
		
		
		TaskManager.DoNextFrame(()=>
		{
			UISysFontLabel name_lb = store_Popup.transform.Find("name").GetComponent<UISysFontLabel>();
			UISysFontLabel desc_lb = store_Popup.transform.Find("desc").GetComponent<UISysFontLabel>();
			
			name_lb.text = name;
			desc_lb.text =desc;
			
		},1);
	}
	
	/// <summary>
	/// Inventory rows are looked up by the sender's own name, but shop rows by its parent's name,
	/// because the tooltip button sits one level below the shop row.
	/// </summary>
	public void OnInvenItemTooltip(GameObject sender)
	{
		InventoryItem item = myItemGrid[sender.name];
		if(item == null)
			return;
		SetTooltipAt(sender.transform.position, item.name, item.description);
	}
	public void OnShopItemTooltip(GameObject sender)
	{
		Debug.Log("OnShopItemTooltip" + sender.transform.parent.name);
		
		ShopItem item = shopItemGrid[sender.transform.parent.name];
		if(item == null)
			return;
		SetTooltipAt(sender.transform.position, item.name, item.description);
	}
	
	public void OnRestoreAllPurchases(GameObject sender)
	{
		Platform.SystemAlert("store",Locale.GetString("restore_message"),"ok","cancel",ok=>{
			if(ok)
			{
				Block("loading");			
				UncleBill.RestoreAllPurchases((success)=>{
					UnBlock();	
				});
			}
		});
	
	}
	
	public void OnCloseStorePopup(GameObject sender)
	{
		store_Popup.Popout(0.3f,false);	
	}
	
	/// <summary>
	/// Coin items are paid at once from the wallet, cash items go through the platform purchase
	/// call behind the loading block, and action items hand a callback to a scene object. The shop
	/// filter is refreshed at the end in every case, and again in the asynchronous callbacks once
	/// they finish.
	/// </summary>
	public void OnBuyItem(GameObject sender)
	{
		Debug.Log("OnBuyItem "+sender.transform.parent.name);
		
		ShopItem item = shopItemGrid[sender.transform.parent.name];
		if(item == null || !item.IsSellable)
			return;	
		
		if(item.IsCoinPrice())
		{
			// GetPrice must return a whole number for coin items, or int.Parse throws.
			int price = int.Parse(item.GetPrice());
			
			// With a balance of 100 and a price of 30, GainGameMoney(-30) is called and the item
			// is added; with a price of 120 the alert is shown and nothing changes.
			if(Wallet.balance >= price)
			{
				Wallet.GainGameMoney(-price);
				Wallet.Gain(item);
				store_inventoryMoney.text = Wallet.balanceString;
				myItemGrid.Update();
				shopItemGrid.SetItemFilter(item.GetPriceType(), true);
			}
			else
			{
				Platform.SystemAlert("store", "purchase_fail_nogamemoney" , "ok");
			}
				
		}
		else if(item.IsCashPrice())
		{		
			Block("loading");			
			UncleBill.AskForBuy(item.GetPriceID(),item.consumable,(success)=>{
				UnBlock();	
				if(success)
				{
					Wallet.Gain(item);
					store_inventoryMoney.text = Wallet.balanceString;
					myItemGrid.Update();
					shopItemGrid.SetItemFilter(item.GetPriceType(), true);
				}
				else
					Debug.LogError("purchase_fail");
			});
			
		}
		else	// ACTION
		{
			// The action target is found by GameObject name, and the method named by
			// GetActionMethod receives an Action<bool>. The loading block opened below is removed
			// only when that target calls the callback.
			GameObject target = GameObject.Find(item.GetActionTarget());
				
			if(target ==  null)
			{
				Debug.LogError("Action Item \""+ item.id+"\" Target GameObject " + item.GetActionTarget() + " is not Found");
				return;
			}
			
			Block("loading");
			
			Action<bool> callback = (success)=>{
				if(success)
				{
					// The item credited is looked up again by price id, so it can be a different
					// shop entry from the button that was pressed.
					var gained = Platform.Info.GetShopItemByPriceID(item.GetPriceID());
					if(gained == null)
					{
						Debug.LogWarning("Purchase success from unknown Item :" + item.GetPriceID());
						return;
					}
					Wallet.Gain(gained);
					store_inventoryMoney.text = Wallet.balanceString;
					myItemGrid.Update();
					shopItemGrid.SetItemFilter(gained.GetPriceType(), true);
				}
				else
					Debug.LogError("purchase_fail");
				UnBlock();	
			};
			target.SendMessage(item.GetActionMethod(),callback);
			
		}
		
		
		shopItemGrid.SetItemFilter(item.GetPriceType(), true);
		
	}
	
	public void UpdateInventory()
	{
		myItemGrid.Update();
		
	}
	public void UpdateShop()
	{
		shopItemGrid.SetItemFilter(PriceType.Coin, true);
	}
	
	
	#region ui_actions
	/// <summary>
	/// The first read loads the PlatformCommon atlas and instantiates the "PlatformUI" prefab, then
	/// parents it under Platform.Holder. Its Awake runs during Instantiate, so the instance is
	/// ready on return.
	/// </summary>
	public static PlatformUI Instance
	{
		get 
		{
						
			if (_instance == null) 
			{
				Resources.Load("PlatformCommon",typeof(UIAtlas));
				_instance = LoadPrefab("PlatformUI",true).GetComponent<PlatformUI>();
				
				//Hide UI Object
				_instance.transform.position = new Vector3(10000,10000,0);
				
				
				_instance.transform.parent = PriveLio.Platform.Holder.transform;
			}
			return _instance;
		}
	}

	
	
	/// <summary>
	/// A component that is not the first instance still runs the full setup, but _instance keeps
	/// pointing at the first one.
	/// </summary>
	protected override void Awake ()
	{
		if (_instance == null) 
		{
			_instance = this;
		}
		
		if(uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer).GetComponent<UICamera>();
			
		}
			
		
		
		// Starting hidden turns the overlay camera off and re-enables the game's own cameras.
		Show(false);			
			
		MessageBlock.SetActiveRecursively(false);
		
		
				
		userAtlas = Resources.Load("platformConfig/platformGameAtlas",typeof(UIAtlas)) as UIAtlas;
		


		
		lb_today.text = Locale.GetString("today");
		lb_thisWeek.text = Locale.GetString("thisWeek");
		lb_allTime.text = Locale.GetString("allTime");
		
		

		btnAchieve.text = Locale.GetString("achievement"); 
		btnLeaderboard.text = Locale.GetString("leaderboard"); 	
		
		
		


		// All three list objects share scrollRoot. The score lists start at x = 800 and
		// achievements at x = -800, so ScrollToUI can reach each one by moving scrollRoot to the
		// negative of that x.
		LBgrid = new LeaderboardList(scrollRoot);
		SCgrid = new ScoreList(scrollRoot);
		MySCgrid = new ScoreList(scrollRoot);
				
		//hide
		MySCgrid.grid.transform.parent.SetLocalPositionXY(800,-400);
		SCgrid.grid.transform.parent.SetLocalPositionXY(800,0);
		
		
		ACgrid = new AchievementList(scrollRoot);
		ACgrid.grid.transform.parent.SetLocalPositionXY(-800,0);
		
		
		uiRootArray = new Transform[4];
		uiRootArray[(int)UIType.Leaderboard] = LBgrid.grid.transform.parent;
		uiRootArray[(int)UIType.Score] = SCgrid.grid.transform.parent;
		uiRootArray[(int)UIType.Achievement] = ACgrid.grid.transform.parent;
		uiRootArray[(int)UIType.Store] = null;
		
		
		
		// NGUI sends events that hit no widget to the fallThrough object, so presses on empty
		// space reach OnPress here.
		UICamera.fallThrough = this.gameObject;
		base.Awake ();
	}

	public void ShowLeaderboardUI(Action onClose)
	{
		// A null onClose keeps the callback from an earlier call; this is how the tab buttons
		// switch sections without losing the caller's callback.
		if(onClose != null)			closeCallback = onClose;
		
		SetupCommon("leaderboard");
		SetupLeaderboardList(false);
		
		// Showing is deferred so the camera comes on only after the list and header set up in this
		// frame.
		TaskManager.DoNextFrame(()=>{
			btnAchieveBack.color = Color.clear;
			btnLeaderboardBack.color = Color.black;
			Show(true);			
		},1);
		
	}
	
	
	public void ShowAchievementUI(Action onClose)
	{
		if(onClose != null)			closeCallback = onClose;
		
		SetupCommon("achievement");		
		SetupAchievementList();
		
		TaskManager.DoNextFrame(()=>{
			btnAchieveBack.color = Color.black;
			btnLeaderboardBack.color = Color.clear;
			Show(true);
		},1);
		
		
	}
	
	public void ShowStoreUI(Action onClose)
	{
		if(onClose != null)			closeCallback = onClose;
		
		SetupCommon("store");		
		SetupStore();
		
		TaskManager.DoNextFrame(()=>{
			
			Show(true);	
			
		},1);
	}
		
	
	/// <summary>
	/// Every active camera has a BoxCollider, added if needed, that is square with a side of 2 ×
	/// orthographicSize and sits at z = 1. Showing enables those colliders and disables the cameras
	/// themselves; hiding reverses both. A camera whose cullingMask is exactly int.MinValue, which
	/// is layer 31 alone, is left untouched.
	/// </summary>
	void Show(bool show)
	{
		{
			var cameras = NGUITools.FindActive<Camera>();		
			int inv = int.MinValue;
			foreach (Camera c in cameras)
			{
				// Ignore new Platform UI
				if(c.cullingMask == inv) continue;
				
				BoxCollider box = c.GetComponent<BoxCollider>();
				if(box == null)
					box = c.gameObject.AddComponent<BoxCollider>();
				box.center = new Vector3(0,0,1);
				box.size = new Vector3(c.orthographicSize * 2, c.orthographicSize * 2, 0.5f);
				box.enabled = show;
				
				c.enabled = !show;
			}
		}
		
		uiCamera.enabled = show;
		uiCamera.camera.enabled = show;
		// Platform._platformUIactivated mirrors the camera state, as IsActive does locally.
		Platform._platformUIactivated = show;
		
	}
	
	public bool IsActive()
	{
		return uiCamera.enabled;	
	}
	
	
	void SetupCommon(string titleString)
	{
		
		
		title.text = Locale.GetString(titleString);

		
		// The title icon is placed a frame later, when the label's scale is known: 10 units left
		// of half the title width, so a width of 200 puts it at x = -110.
		TaskManager.DoNextFrame(()=>
		{
		titleIcon.transform.SetLocalPositionXY(-title.transform.localScale.x/2 - 10,-30);
		}
		,1);
		
		
		
		if(titleString == "store")
		{
			store_gameName.text = Platform.Info.appName;
			store_gameIcon.atlas = userAtlas;
			store_gameIcon.spriteName = "appIcon";
			store_gameIcon.transform.SetLocalScaleXY(90,90);
			achLeaderRoot.SetActiveRecursively(false);
			storeRoot.SetActiveRecursively(true);
		}
		else		
		{
			gameName.text = Platform.Info.appName;
			gameIcon.atlas = userAtlas;
			gameIcon.spriteName = "appIcon";
		
			gameNameSub.text = "Last Played " + Platform.Info.lastPlayed.GetFriendlyRelativeTime();
			
			
			achLeaderRoot.SetActiveRecursively(true);		
			storeRoot.SetActiveRecursively(false);
			
			
			playerName.text = Social.localUser.userName;
			// The name edit button is shown only when the active social platform is the
			// ScoreoidSocialPlatform singleton; OnEditPlayerName casts the local user to that
			// platform's user type.
			if(Social.Active == (Singleton<ScoreoidSocialPlatform>.Instance as ISocialPlatform) )
			{
				playerNameEdit.gameObject.SetActiveRecursively(true);
				
			}
			else
			{
				playerNameEdit.gameObject.SetActiveRecursively(false);
			}
			
			// The edit button goes 10 units to the right of the name's end, using the label's x
			// scale as its width.
			TaskManager.DoNextFrame(()=>{
				
				Vector3 editPosition = playerName.transform.localPosition;
				editPosition.x += playerName.transform.localScale.x + 10;
				playerNameEdit.transform.localPosition = editPosition;
				
			}
			,1);
			
		}
		
		
	}
	
	/// <summary>
	/// The wallet is saved on every close, whatever section was open.
	/// </summary>
	void OnClose(GameObject sender)
	{
		Show(false);
		
		PriveLio.Wallet.Save();
		if(closeCallback != null)
		{
			closeCallback();
			closeCallback = null;
		}
	
	}
	
	
	void OnEditPlayerName(GameObject sender)
	{
		
		Platform.SystemPrompt("editname_title","editname_message",Social.localUser.userName , 
			(string newname) => {
				if (newname != null)
				{
					// Names are cut to at most 16 characters, so a 20-character entry keeps its
					// first 16; a null reply makes no change.
					newname = newname.Substring(0,Mathf.Min(16,newname.Length));
					
					
					if(newname != Social.localUser.userName)
					{				
						ScoreoidLocalUser local = (ScoreoidLocalUser) Social.localUser;												
						// The server field gets the name after the Base64Encode extension with
						// Encoding.Unicode, while the label and local user keep the plain text.
						string newString = newname.Base64Encode(Encoding.Unicode);
						
						API.updatePlayerField(local.id, "first_name", newString , (success)=>{
							
							if(success)
							{
								playerName.text = newname;
								local.SetUserName(newname);
								TaskManager.DoNextFrame(()=>{
									Vector3 editPosition = playerName.transform.localPosition;
									editPosition.x += playerName.transform.localScale.x + 10;
									playerNameEdit.transform.localPosition = editPosition;
									
								}
								,1);
							}
							else
							{
								playerName.text = Social.localUser.userName;
								Platform.SystemAlert("Error","Update PlayerName Failed","ok");
							}							
						});
						
						// The label shows the loading text until the server replies. On failure it
						// shows the old name again.
						playerName.text = Locale.GetString("loading");
					}
				}
			}
		);
				
	
	}
	#endregion
	
	
	#region helper
	/// <summary>
	/// With instantiate false the loaded prefab asset itself is returned, so changes to it affect
	/// the asset rather than a scene copy.
	/// </summary>
	public static GameObject LoadPrefab(string resname, bool instantiate)
	{
		GameObject prefab = Resources.Load(resname,typeof(GameObject)) as GameObject;
		if(instantiate)
		{
			return GameObject.Instantiate(prefab,Vector3.zero,Quaternion.identity) as GameObject;
		}
		else
		{
			return prefab;
		}
	}
	
	/// <summary>
	/// Labels are placed at z = -1 and depth 5, and named after their text with a
	/// "(UISysFontLabel)" suffix.
	/// </summary>
	public static UISysFontLabel AddSysLabel(GameObject parent, string text,int fontSize = 25, UIWidget.Pivot piv = UIWidget.Pivot.Left )
	{
		UISysFontLabel label = NGUITools.AddWidget<UISysFontLabel>(parent);
		label.transform.SetLocalPositionZ(-1);
		label.gameObject.name = text+"(UISysFontLabel)";
		label.text = text;	
		label.FontSize = fontSize;
		label.depth = 5;
		label.pivot = piv;		
		label.MakePixelPerfect();	
		return label;
		
	}
	
	public static UILabel AddLabel(GameObject parent, string text, float scale = 0.7f , UIWidget.Pivot piv = UIWidget.Pivot.Left)
	{
		UILabel label = NGUITools.AddWidget<UILabel>(parent);
		label.gameObject.name = text+"(UILabel)";
		// Reading Instance here can instantiate the whole overlay prefab if it does not exist yet.
		label.font = PlatformUI.Instance.platformFont;
		label.text = text;	
		label.depth = 5;
		label.pivot = piv;
		label.MakePixelPerfect();
		// The scale is applied after MakePixelPerfect, so the default 0.7 shrinks the
		// pixel-perfect size to 70%.
		label.transform.localScale *= scale;
		return label;
	}
	
	
	#endregion
	
	
	/// <summary>
	/// Without animation the target is shown, the old panel is hidden, and scrollRoot jumps at
	/// once. With animation both stay visible during a 0.5 s HOTween move, and the old one is
	/// hidden on completion. Either way the draggable panel is reset once the move is done; going
	/// to Score (x = 800) moves scrollRoot to x = -800.
	/// </summary>
	void ScrollToUI(UIType uiType, bool animate)
	{
		if(currentUI == uiType)
			return;
		
		Transform from = uiRootArray[(int)currentUI];
		Transform to = uiRootArray[(int)uiType];	
		
		currentUI = uiType;
		if(!animate)
		{
			to.gameObject.SetActiveRecursively(true);
			from.gameObject.SetActiveRecursively(false);
			scrollRoot.transform.SetLocalPositionXY(-to.localPosition.x,0);
			
			scrollPanel.GetComponent<UIDraggablePanel>().ResetPosition();
		}
		else
		{
			to.gameObject.SetActiveRecursively(true);
			HOTween.To(scrollRoot.transform,
				0.5f,
				new TweenParms().Prop("localPosition", 
					new Vector3(-to.localPosition.x,0,0))
				.OnComplete((TweenEvent data)=>
				{
					from.gameObject.SetActiveRecursively(false);
					scrollPanel.GetComponent<UIDraggablePanel>().ResetPosition();
				})
				);
		}
		
	}
	
	
	/// <summary>
	/// Block and UnBlock are used in pairs around every asynchronous store call. The block is
	/// activated first so its "msg" label can be found and its colour tweened; UnBlock deactivates
	/// it only when the fade to clear finishes.
	/// </summary>
	void Block(string msg)
	{
		MessageBlock.SetActiveRecursively(true);
		MessageBlock.transform.Find("msg").GetComponent<UISysFontLabel>().text = Locale.GetString(msg);
		TweenColor.Begin(MessageBlock, 0.3f, new Color32(0,0,0,171 ));
	}
	
	void UnBlock()
	{
		TweenColor tw = TweenColor.Begin(MessageBlock, 0.3f, Color.clear );
		tw.onFinished = tween =>
			{
			MessageBlock.SetActiveRecursively(false);
			};
	}
	
	/// <summary>
	/// Reached through UICamera.fallThrough, so a press on empty space closes any open store
	/// tooltip.
	/// </summary>
	protected void OnPress(bool isPressed)
	{
		OnCloseStorePopup(this.gameObject);
	}
}
