// The "Puzzle" scene: cameras, backgrounds, the city, stage and puzzle views, the HUD with coins and gauge,
// the hint popup and the scene controller, wired as the scene file did. World units: the screen is 90 x 60.
using UnityEngine;

/// <summary>
/// Builds the Puzzle scene and wires every reference its controllers read.
/// </summary>
static class PuzzleScene
{
	const float Size = 30;	// orthographic half-height: the 7 x 8 board (y -23.2 to 22) and the HUD fit; a cell is 60 px

	public static void Build()
	{
		// An AppController exists already when the game came through Intro; one is made here only
		// when Puzzle is loaded first, e.g. as args[0].
		if (SingletonMonoBehaviour<AppController>.Instance == null) IntroScene.AddAppController();

		// The main camera's mask of 1 draws only layer 0. The HUD camera draws layer 8 and, at
		// depth 1, on top of it.
		var main = B.Cam("Main Camera", null, Size, 1, 0, -50);
		main.gameObject.tag = "MainCamera";
		var hud = B.Cam("HUD Camera", null, Size, 1 << B.HUD, 1, -50);

		var cityGo = B.Go("CityController", null);
		var stageGo = B.Go("StageController", null);
		var puzzleGo = B.Go("PuzzleController", null);
		var ui = B.Go("UIController", null);
		// The layer is set before children are made so every HUD element inherits layer 8; the
		// three view roots stay on layer 0.
		ui.layer = B.HUD;

		// mainBack2 shows the current city; mainBack (the one before) fades out over it on a city change.
		var back = B.Go("Background", null, 0, 0, 40);
		// At local z 10 inside the Background at z 40, the plane sits at 50, behind both back
		// images. It starts inactive and is handed to UIController.
		var plane = B.Go("plane", back, 0, 0, 10);
		plane.Add<MeshFilter>();
		plane.Add<MeshRenderer>();
		var mesh = plane.Add<PlaneMeshObject>();
		mesh.scale = new Vector3(46, 31, 1);
		Color dark = new Color(0.1f, 0.2f, 0.4f, 1), light = new Color(0.5f, 0.7f, 0.9f, 1);
		// Corner colours alternate dark and light.
		mesh.colors = new[] { dark, light, dark, light };
		plane.active = false;
		GameObject mainBack, mainBack2;
		// mainBack2 is at z 0 and mainBack at -1, in front of it; mainBack and its sprites start
		// inactive.
		var listBack2 = Backs("mainBack2", back, 0, out mainBack2);
		var listBack = Backs("mainBack", back, -1, out mainBack);
		mainBack.SetActiveRecursively(false);

		// HUD: each element slides off screen by its SimpleAnimation offset (set by UIController) when its view is not shown.
		var btnPrev = B.Anchor(B.Anim(B.Button("btnPrev", ui, -40, 26, "play_btn_back", cityGo, "OnBtnViewPrev")), hud, true);
		var btnPuzzlePrev = B.Anchor(B.Anim(B.Button("btnPuzzlePrev", ui, -40, 26, "play_btn_back", puzzleGo, "OnBtnViewPrev")), hud, true);
		var textRegion = B.Anim(B.Sprite("textRegion", ui, 0, 26, "title_region"));
		textRegion.gameObject.Add<tk2dSpriteShadow>();
		var textCity = B.Anim(B.Sprite("textCity", ui, 0, 26, "stage_title_alps_02"));
		var textStage = B.Anim(B.Text("textStage", ui, 0, 26, "1"));
		var textCount = B.Anim(B.Text("textCountLite", ui, -28, 26, "x0"));
		var pageGo = B.Go("textPageStageLite", ui, 0, -26);
		pageGo.Add<SimpleAnimation>();
		var pages = new[] { B.Sprite("page1", pageGo, -2, 0, "page_dot").gameObject, B.Sprite("page2", pageGo, 2, 0, "page_dot").gameObject };
		// The coin count is pinned to the right side, and ClearCoin is its child 5 units to its
		// left.
		var coinCount = B.Anchor(B.Anim(B.Text("textCoinCNT", ui, 42, 19, "x0")), hud, false);
		var clearCoin = B.Sprite("ClearCoin", coinCount.gameObject, -5, 0, "coin").gameObject;
		var btnUndo = B.Anchor(B.Anim(B.Button("btnUndo", ui, -41, 8, "play_btn_undo", puzzleGo, "OnBtnUndoPrev")), hud, true);
		var btnHint = B.Anim(B.Button("btnHint", ui, 22, 26, "play_btn_hint", puzzleGo, "OnBtnHint"));
		var btnConfig = B.Anchor(B.Anim(B.Button("btnConfig", ui, -41, -26, "play_btn_config", ui, "OnBtnConfig")), hud, true);
		var btnBgm = B.Anchor(B.Anim(B.Button("btnBgm", ui, -41, -19, "play_btn_bgm_on", ui, "OnBtnConfigBgm")), hud, true);
		var btnSfx = B.Anchor(B.Anim(B.Button("btnSfx", ui, -41, -12, "play_btn_sfx_on", ui, "OnBtnConfigSfx")), hud, true);
		var btnTip = B.Anchor(B.Anim(B.Button("btnTip", ui, -41, -5, "play_btn_tip_on", ui, "OnBtnConfigTip")), hud, true);
		// Only the store button has no SimpleAnimation, so it does not slide away with its view.
		B.Anchor(B.Button("btnStore", ui, 40, -26, "btn_store", ui, "OnBtnStore", 8, 5), hud, false);

		// Gauge and coins.
		var coinGo = B.Go("CoinController", ui);
		var gauge = B.Go("gauge", coinGo, 32, 26);
		// Anchor is given the gauge's Transform, which pins the whole gauge group to the right.
		B.Anchor(gauge.transform, hud, false);
		B.Sprite("gaugeIcon", gauge, -3, 0, "gauge_icon");
		var gaugeBar = B.Sprite("gaugeBar", gauge, 2, 0, "gauge_bar");
		var textGauge = B.Anim(B.Text("textGauge", gauge, 9, 0, ""));
		var gaugeInfinite = B.Sprite("gaugeInfinite", gauge, 9, 0, "gauge_infinite");
		var slash = B.Text("textGaugeSlash", gauge, 0, -4, "");
		var hour = B.Text("textGaugeHour", gauge, 2, -4, "");
		var unit = B.Text("textGaugeTimeUnit", gauge, 4, -4, "");
		var min = B.Text("textGaugeMin", gauge, 6, -4, "");
		var textCoin = B.Text("textCoin", coinGo, 40, -21, "");

		// The hint popup, hidden at scale zero; PuzzleController shows it.
		var hintGo = B.Go("HintPopup", ui, 0, 0, -20);
		// Zero scale hides the popup and all its children without deactivating them.
		hintGo.transform.localScale = Vector3.zero;
		B.Sprite("hintBack", hintGo, 0, 0, "popup_hint_bg", 1);
		// The use and delete buttons share one spot and both target the popup, which carries
		// HintPopup.
		var useHint = B.Button("btnUseHint", hintGo, -6, -6, "popup_btn_use", hintGo, "OnBtnUseHint", 10, 5);
		var deleteHint = B.Button("btnDeleteHint", hintGo, -6, -6, "popup_btn_delete", hintGo, "OnBtnDeleteHint", 10, 5);
		B.Button("btnHintClose", hintGo, 12, 8, "popup_btn_close", puzzleGo, "OnBtnHintPopupClose");
		var textHint = B.Text("textHint", hintGo, 8, -6, "");

		// The puzzle view rests off screen to the right and slides in to local zero.
		puzzleGo.Add<AudioSource>();
		// x 100 is beyond the screen's half-width of 45, so the board starts out of view.
		var container = B.Go("container", puzzleGo, 100, 0, 0);
		container.Add<tk2dChildFadeInOut>();
		B.Sprite("board", container, 0, -0.6f, "board_bg", 5);
		var marks = new[] { B.Sprite("hintStart", container, 0, 0, "hint_start", -1).gameObject, B.Sprite("hintDest", container, 0, 0, "hint_dest", -1).gameObject };
		var btnStagePrev = B.Button("btnStagePrev", container, 27, -2, "play_btn_prev", puzzleGo, "OnBtnStagePrev");
		var btnRestart = B.Button("btnRestart", container, 34, -2, "play_btn_restart", puzzleGo, "OnBtnStageRestart");
		var btnStageNext = B.Button("btnStageNext", container, 41, -2, "play_btn_next", puzzleGo, "OnBtnStageNext");
		var starBest = new GameObject[3];
		var starClear = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			starBest[i] = B.Sprite("starBest" + (i + 1), container, 28 + 6 * i, 8, "star_best").gameObject;
			// The middle clear star stands higher (12 against 10). At z -12 the stars sit in front
			// of the board, and they start inactive.
			starClear[i] = B.Sprite("starClear" + (i + 1), container, -9 + 9 * i, i == 1 ? 12 : 10, "star_clear", -12).gameObject;
			starClear[i].Add<tk2dChildFadeInOut>();
			starClear[i].active = false;
		}

		var cityContainer = B.Go("container", cityGo);
		cityContainer.Add<tk2dChildFadeInOut>();
		// The city window's box is 40 x 50, centred at (0, -1).
		var cityWindow = Scroll(cityContainer, cityGo, main, 0, -1, 40, 50);
		var stageContainer = B.Go("container", stageGo);
		stageContainer.Add<tk2dChildFadeInOut>();
		// At a 960 x 640 screen the aspect is 1.5, so pageRange = 30 * 1.5 * 1.85 = 83.25. The box
		// centred at 41.625 with width 249.75 spans x -83.25 to 166.5, three pages' worth.
		float pageRange = Size * main.aspect * 1.85f;	// as StageController.Init: the box covers every page at any scroll
		var stageWindow = Scroll(stageContainer, stageGo, main, pageRange / 2, -0.5f, pageRange * 3, 50);

		// The controllers, in the order their Awake needs: views first, then the HUD, then the scene controller.
		var city = cityGo.Add<CityController>();
		city.container = cityContainer;
		city.btnPrev = btnPrev;
		city.scrollWindow = cityWindow;
		city.mainBack = mainBack;
		city.mainBack2 = mainBack2;
		city.listBack = listBack;
		city.listBack2 = listBack2;
		city.reference.cityItem = Prefabs.Get("Prefabs/cityItem");

		var stage = stageGo.Add<StageController>();
		stage.container = stageContainer;
		stage.btnPrev = btnPrev;
		stage.scrollWindow = stageWindow;
		// The stage controller is set to 2 pages, matching the two page dots.
		stage.page = 2;
		stage.reference.stageItem = Prefabs.Get("Prefabs/stageItem");
		stage.reference.comingSoon = Prefabs.Get("Prefabs/comingSoon");

		var popupView = hintGo.Add<PopupView>();
		popupView.viewCamera = hud;
		// PopupView is told the HUD camera draws the popup and is asked to make its collider.
		popupView.genCollider = true;
		var hintPopup = hintGo.Add<HintPopup>();
		hintPopup.btnUseHint = useHint;
		hintPopup.btnDeleteHint = deleteHint;
		hintPopup.textHint = textHint;

		var puzzle = puzzleGo.Add<PuzzleController>();
		puzzle.container = container;
		puzzle.soundDown = B.Clip("down");
		puzzle.getStars = B.Clip("getStars");
		puzzle.blockPrefab = Prefabs.Get("Prefabs/block");
		puzzle.hintPopup = hintPopup;
		puzzle.hintMark = marks;

		var coins = coinGo.Add<CoinController>();
		coins._textGauge = textGauge;
		coins._textCoin = textCoin;
		coins._textCoinCNT = coinCount;
		coins._textGaugeMin = min;
		coins._textGaugeHour = hour;
		coins._textGaugeSlash = slash;
		coins._textGuageTimeUnit = unit;
		coins._gaugeBar = gaugeBar;
		coins._gaugeInfinite = gaugeInfinite;

		var uic = ui.Add<UIController>();
		// UIController gets both cameras, main first, then the HUD camera.
		uic.listCamera = new[] { main, hud };
		uic.textRegion = textRegion;
		uic.textCity = textCity;
		uic.textStage = textStage;
		uic.textCountLite = textCount;
		uic.textCoinCNT = coinCount;
		uic.textPageStageLite = pageGo;
		uic.stagePage = pages;
		uic.ClearCoin = clearCoin;
		uic.soundPurchase = B.Clip("purchase");
		uic.btnStagePrev = btnStagePrev;
		uic.btnStageRestart = btnRestart;
		uic.btnStageNext = btnStageNext;
		uic.btnViewStagePrev = btnPrev;
		uic.btnViewPuzzlePrev = btnPuzzlePrev;
		uic.btnUndoPrev = btnUndo;
		uic.btnHint = btnHint;
		uic.btnConfig = btnConfig;
		uic.btnConfigBgm = btnBgm;
		uic.btnConfigSfx = btnSfx;
		uic.btnConfigTip = btnTip;
		uic.plane = plane;
		uic.listStarClear = starClear;
		uic.listStarBest = starBest;
		uic.particleStar = Prefabs.Get("Prefabs/starParticle");

		var scene = B.Go("PuzzleSceneController", null);
		// The scene controller gets the four roots in order: city, stage, puzzle, then the HUD.
		scene.Add<PuzzleSceneController>().listRootObject = new[] { cityGo, stageGo, puzzleGo, ui };
		scene.Add<ResourceCacher>();
	}

	static tk2dSprite[] Backs(string name, GameObject parent, float z, out GameObject root)
	{
		root = B.Go(name, parent, 0, 0, z);
		// Each back root can fade its children, and its GUIProperty has scale set.
		root.Add<tk2dChildFadeInOut>();
		root.Add<GUIProperty>().scale = true;
		// The two halves use the same art on both backs, 15 units above and below the centre.
		return new[] { B.Sprite(name + "_top", root, 0, 15, "alps_top"), B.Sprite(name + "_bottom", root, 0, -15, "alps_bottom") };
	}

	// The list's scroll window: its box lies in front of the items, so a tap reaches them through the
	// scroll-end message (CityController/StageController.OnMsgScrollEnd), not through their own buttons.
	static ScrollWindow Scroll(GameObject parent, GameObject target, Camera cam, float cx, float cy, float w, float h)
	{
		var g = B.Go("scrollWindow", parent);
		// The box sits at z -2, nearer the camera than the list items, so the window takes the
		// hit.
		B.Box(g, w, h, cx, cy, -2);
		var s = g.Add<ScrollWindow>();
		s.viewCamera = cam;
		s.targetObject = target;
		s.messageScrollEnd = "OnMsgScrollEnd";
		// The window keeps the target, the message name and a margin of 1.
		s.margin = 1;
		return s;
	}
}
