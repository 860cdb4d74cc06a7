// The "PlatformUI" prefab: the leaderboard, achievement and store screens of PriveLio in NGUI widgets, on
// their own layer with their own camera (UICamera, 1 unit = 1 pixel). Buttons send to PlatformUI by UIButtonMessage.
using UnityEngine;

/// <summary>
/// Builds the PlatformUI hierarchy and hands its widgets to the PlatformUI component on the root.
/// Every button targets the root, so each function name has to match a method that PlatformUI
/// receives.
/// </summary>
static class PlatformUIPrefab
{
	public static GameObject Build()
	{
		var root = new GameObject("PlatformUI");
		// The layer is set before any child is made, so Go copies layer 31 to every widget below.
		root.layer = B.UI;
		// Half-height 320 over a 640-pixel-high screen makes one unit one pixel. Mask int.MinValue
		// draws only layer 31, and depth 10 puts this camera above the Puzzle scene's cameras at
		// depth 0 and 1.
		var cam = B.Cam("PlatformUICamera", root, 320, int.MinValue, 10, -500);
		cam.gameObject.Add<UICamera>();

		// z 20 puts the background behind widgets at z 0 and labels at -1 and -2.
		B.USprite("background", root, 0, 0, 960, 640, "bg_platform", 20);
		var top = B.Go("titleBar", root, 0, 320);
		// Labels start empty; Program.Screen skips empty text, so they stay out of its listing
		// until something fills them.
		var title = B.Label("title", top, 0, -30, "", 36);
		var titleIcon = B.USprite("titleIcon", top, -60, -30, 40, 40, "icon_title");
		B.UButton<UISprite>("btnClose", root, 430, 285, 60, 60, "btn_close", root, "OnClose");

		// Leaderboards and achievements.
		var ach = B.Go("achLeaderRoot", root);
		var gameIcon = B.USprite("gameIcon", ach, -400, 215, 80, 80, "appIcon");
		var gameName = B.Label("gameName", ach, -340, 230, "", 30);
		var gameNameSub = B.Label("gameNameSub", ach, -340, 200, "", 20);
		var playerName = B.Label("playerName", ach, 150, 220, "", 30);
		var nameEdit = B.UButton<UISprite>("btnEditName", ach, 300, 220, 40, 40, "btn_edit", root, "OnEditPlayerName");
		var tabBoards = B.UButton<UISprite>("tabLeaderboard", ach, -120, 150, 220, 50, "white", root, "OnOpenLeaderboard");
		// Tab labels sit at z -2, in front of their tab sprite at z 0, at the same x and y.
		var tabBoardsText = B.Label("tabLeaderboardText", ach, -120, 150, "", 28, -2);
		var tabAch = B.UButton<UISprite>("tabAchievement", ach, 120, 150, 220, 50, "white", root, "OnOpenAchievement");
		var tabAchText = B.Label("tabAchievementText", ach, 120, 150, "", 28, -2);
		var message = B.Label("lbMessage", ach, 0, 95, "", 25);
		var menu = B.Go("topMenu", ach, 0, 95);
		var ranges = new UISysFontLabel[3];
		// All three scope buttons send the same OnLeaderboardRange and differ only in name; they
		// sit at x -150, 0 and 150.
		string[] scopes = { "Today", "Week", "AllTime" };
		for (int i = 0; i < 3; i++)
		{
			B.UButton<UISlicedSprite>(scopes[i], menu, -150 + 150 * i, 0, 140, 40, "white", root, "OnLeaderboardRange");
			ranges[i] = B.Label(scopes[i] + "Text", menu, -150 + 150 * i, 0, "", 22, -2);
		}
		var back = B.UButton<UISprite>("btnBack", ach, -400, 95, 80, 40, "btn_back", root, "OnLeaderboardBack");
		var scrollPanel = B.Go("scrollPanel", ach, 0, 40);
		// The panel is at y 40, so the clip centre is at -122.5 with half-height 197.5, spanning y
		// 75 down to -320. That top edge is the lower edge of the 40-high menu at y 95 (75 to
		// 115), and -320 is the bottom of the screen.
		scrollPanel.Add<UIPanel>().clipRange = new Vector4(0, -162.5f, 550, 395);	// the lists' width, from under the top menu to the screen's bottom
		scrollPanel.Add<UIDraggablePanel>();
		var scrollRoot = B.Go("scrollRoot", scrollPanel);

		// The store: inventory on the left, shop items by price type on the right, the tooltip popup.
		var store = B.Go("storeRoot", root);
		store.Add<UIPanel>();
		var storeIcon = B.USprite("storeGameIcon", store, -400, 215, 80, 80, "appIcon");
		var storeName = B.Label("storeGameName", store, -330, 215, "", 30);
		var moneyIcon = B.USprite("moneyIcon", store, 200, 215, 40, 40, "currencyIcon");
		// A UILabel made with scale 1 x 1 at z -1; the stored money text goes here.
		var money = B.W<UILabel>("money", store, 240, 215, 1, 1, -1);
		var panels = B.Go("panels", store);
		// Empty markers near the screen's edges, at ±470 of a 960-wide screen.
		B.Go("topLeft", panels, -470, 200);
		B.Go("topRight", panels, 470, 200);
		var left = B.Go("left", panels, -400, 0);
		var inventoryText = B.Label("inventoryText", left, 0, 150, "", 28);
		// The inventory and the shop each get their own UIPanel with a UIDraggablePanel, so the
		// two lists scroll separately.
		var invenPanel = B.Go("invenPanel", left, 0, 50).Add<UIPanel>();
		invenPanel.gameObject.Add<UIDraggablePanel>();
		var right = B.Go("right", panels, 200, 0);
		var tabItem = B.UButton<UISprite>("tabItem", right, -150, 150, 140, 44, "white", root, "OnShopItem");
		var itemText = B.Label("tabItemText", right, -150, 150, "", 24, -2);
		var tabMoney = B.UButton<UISprite>("tabMoney", right, 0, 150, 140, 44, "white", root, "OnShopMoney");
		var moneyText = B.Label("tabMoneyText", right, 0, 150, "", 24, -2);
		var tabReward = B.UButton<UISprite>("tabReward", right, 150, 150, 140, 44, "white", root, "OnShopReward");
		var rewardText = B.Label("tabRewardText", right, 150, 150, "", 24, -2);
		var shopText = B.Label("shopItemText", right, 0, 105, "", 26);
		var shopPanel = B.Go("shopPanel", right, 0, 50).Add<UIPanel>();
		shopPanel.gameObject.Add<UIDraggablePanel>();
		B.UButton<UISprite>("btnRestore", store, -380, -280, 160, 44, "btn_restore", root, "OnRestoreAllPurchases");
		// z -20 lifts the popup in front of the store. Its clickable background sits under a
		// "flip" child, and tapping it sends OnCloseStorePopup.
		var popup = B.Go("storePopup", store, 0, 0, -20);
		B.UButton<UISprite>("popup", B.Go("flip", popup), 120, 115, 260, 160, "popup_bg", root, "OnCloseStorePopup");
		B.Label("name", popup, 120, 150, "", 26, -2);
		B.Label("desc", popup, 120, 110, "", 20, -2);

		// Covers the screen while a purchase or restore is pending.
		var block = B.Go("MessageBlock", root, 0, 0, -100);
		B.USprite("blocker", block, 0, 0, 960, 640, "white").gameObject.Add<BoxCollider>();
		B.Label("msg", block, 0, 0, "", 30, -1);

		// PlatformUI is added only after every widget exists, then its fields are filled from the
		// locals above.
		var ui = root.Add<PlatformUI>();
		ui.lb_message = message;
		ui.lb_today = ranges[0];
		ui.lb_thisWeek = ranges[1];
		ui.lb_allTime = ranges[2];
		ui.lb_topMenu = menu.transform;
		ui.store_gameName = storeName;
		ui.store_gameIcon = storeIcon;
		ui.store_inventoryTxt = inventoryText;
		ui.store_shopItemTxt = shopText;
		ui.store_inventoryMoney = money;
		ui.store_inventoryMoneyIcon = moneyIcon;
		ui.store_itemTxt = itemText;
		ui.store_moneyTxt = moneyText;
		ui.store_rewardTxt = rewardText;
		ui.store_invenPanel = invenPanel;
		ui.store_shopItemPanel = shopPanel;
		ui.store_Popup = popup;
		ui.store_left = left;
		ui.store_right = right;
		ui.store_tab_item = tabItem;
		ui.store_tab_money = tabMoney;
		ui.store_tab_reward = tabReward;
		// The atlas and font are loaded by resource name; a missing one leaves the field null.
		ui.platformAtlas = (UIAtlas)Resources.Load("PlatformCommon", typeof(UIAtlas));
		ui.platformFont = (UIFont)Resources.Load("PlatformFont", typeof(UIFont));
		ui.gameIcon = gameIcon;
		ui.storeRoot = store;
		ui.achLeaderRoot = ach;
		ui.titleIcon = titleIcon;
		ui.title = title;
		ui.gameName = gameName;
		ui.gameNameSub = gameNameSub;
		ui.playerName = playerName;
		// These fields take the UIButton that UButton added, not the sprite that UButton returned.
		ui.playerNameEdit = nameEdit.GetComponent<UIButton>();
		ui.btnBack = back.GetComponent<UIButton>();
		// The btnAchieve and btnLeaderboard fields take the tab labels, and their "Back" fields
		// take the tab sprites.
		ui.btnAchieve = tabAchText;
		ui.btnLeaderboard = tabBoardsText;
		ui.btnAchieveBack = tabAch;
		ui.btnLeaderboardBack = tabBoards;
		ui.scrollPanel = scrollPanel.GetComponent<UIPanel>();
		ui.scrollRoot = scrollRoot;
		ui.MessageBlock = block;
		return root;
	}
}
