// The prefabs the code loads or instantiates: the platform config, the store/leaderboard UI with its grid
// list, and the city item, stage item, coming-soon overlay, block and star particle. Art is blank placeholders.
using System;
using UnityEngine;
using PriveLio;

/// <summary>
/// Registers a factory for each resource path, so loading that path builds the object in code.
/// </summary>
static class Prefabs
{
	public static void Register()
	{
		// PlatformInfo carries the app's names, its leaderboards and achievements, and its
		// inventory and shop items; the helper components go on the same object.
		Engine.RegisterPrefab("PlatformConfig/PriveLioPlatform", PriveLioPlatform);	// Platform.PlatformAsset (naming it would start the platform)
		Engine.RegisterPrefab("PlatformUI", PlatformUIPrefab.Build);
		Engine.RegisterPrefab("gridList", GridList);
		Engine.RegisterPrefab("Prefabs/cityItem", CityItem);
		Engine.RegisterPrefab("Prefabs/stageItem", StageItem);
		// The coming-soon overlay is built inline as a single sprite with no parent.
		Engine.RegisterPrefab("Prefabs/comingSoon", () => B.Sprite("comingSoon", null, 0, 0, "coming_soon").gameObject);
		Engine.RegisterPrefab("Prefabs/block", Block);
		Engine.RegisterPrefab("Prefabs/starParticle", StarParticle);
	}

	/// <summary>
	/// The cast throws if the asset is not a GameObject, and a null result stays null.
	/// </summary>
	public static GameObject Get(string path) => (GameObject)Resources.Load(path);

	static GameObject PriveLioPlatform()
	{
		var g = new GameObject("PriveLioPlatform");
		var info = g.Add<PlatformInfo>();
		info.appName = B.L("Puzzle Trip");
		info.currency = B.L("Coins");
		info.showMediaRating = true;
		// An unset variable leaves an empty string. USE_TSTORE enables only when it is exactly
		// "1".
		info.scoreoidGAME_ID = Environment.GetEnvironmentVariable("SCOREOID_GAME_ID") ?? "";
		info.scoreoidURL = Environment.GetEnvironmentVariable("SCOREOID_URL") ?? "";
		info.useTstore = Environment.GetEnvironmentVariable("USE_TSTORE") == "1";
		// Leaderboard ids are "0" and "1"; PlatformExample reports to the first entry.
		info.leaderboards = new[] { Board("0", "Total Stars"), Board("1", "Cleared Stages") };
		info.achievements = new[] {
			Achievement("1", "First Clear", "Clear a stage.", "You cleared a stage."),
			Achievement("2", "Star Collector", "Get three stars on ten stages.", "Ten stages with three stars."),
		};
		// Item arguments run id, name, text, consumable, count, hidden. "money" is consumable,
		// starts at 0 and is hidden; Hints start at 3, Refrigerants at 20; AdFree is the only one
		// that is not consumable.
		info.inventoryItems = new[] {
			Item("money", "Coins", "Coins buy items in the store.", true, 0, true),
			Item("Hints", "Hints", "A hint shows the solution of a stage.", true, 3, false),
			Item("Refrigerants", "Refrigerants", "Opening a new stage uses some.", true, 20, false),
			Item("AdFree", "No Ads", "Removes the ad banner.", false, 0, false),
		};
		// gainID names an inventory id: hints5 adds 5 "Hints", coins30 adds 30 "money", and review
		// adds 5 "money". For Coin items the price name is the amount, e.g. "10".
		info.shopItems = new[] {
			Shop("hints5", "5 Hints", "Five hints, each shows a stage's solution.", PriceType.Coin, "10", "hints5", "Hints", 5, true),
			Shop("refrigerants10", "10 Refrigerants", "Ten more to open new stages with.", PriceType.Coin, "5", "refrigerants10", "Refrigerants", 10, true),
			Shop("coins30", "30 Coins", "Thirty coins to spend in the store.", PriceType.Cash, "$0.99", "coins_30", "money", 30, true),
			Shop("adfree", "No Ads", "Removes the ad banner for good.", PriceType.Cash, "$1.99", "ad_free", "AdFree", 1, false),
			Shop("review", "Review the game: 5 coins", "Rate the game once and get 5 coins.", PriceType.Action, "Free", "review_reward", "money", 5, false),
		};
		// Index 4 is the "review" entry, so reordering the array changes which item gets this
		// action; UIController is the name of the Puzzle scene's HUD root.
		info.shopItems[4].actionTarget = "UIController";
		info.shopItems[4].actionMethod = "reviewCallBack";
		g.Add<TaskManager>();
		g.Add<EtceteraHelper>();
		g.Add<AdBannerHelper>();
		g.Add<TapjoyHelper>();
		return g;
	}

	static PlatformInfo.SeLeaderboard Board(string id, string title) =>
		new PlatformInfo.SeLeaderboard { id = id, title = B.L(title), scoreSuffix_single = B.L("point"), scoreSuffix_plural = B.L("points") };

	/// <summary>
	/// Every achievement is worth 10 points.
	/// </summary>
	static PlatformInfo.SeAchievementDescription Achievement(string id, string title, string todo, string done) =>
		new PlatformInfo.SeAchievementDescription { id = id, title = B.L(title), unAchievedDesc = B.L(todo), achievedDesc = B.L(done), points = 10 };

	static InventoryItem Item(string id, string name, string text, bool consumable, int count, bool hidden) =>
		new InventoryItem { id = id, name = B.L(name), description = B.L(text), consumable = consumable, count = count, hidden = hidden };

	static ShopItem Shop(string id, string name, string text, PriceType type, string price, string sku, string gain, int count, bool consumable) =>
		new ShopItem { id = id, name = B.L(name), description = B.L(text), priceType = type, price = new Price { name = price, priceID = sku },
			gainID = gain, gainCount = count, consumable = consumable };

	// GridContainer's list: "grid" lays the rows out (vertical unless the list says otherwise), "inner"/"outer" frame them.
	static GameObject GridList()
	{
		// On layer 31 like the PlatformUI widgets. The frames sit at z 1 and 2, behind the grid at
		// 0, with "outer" furthest back; both start at scale 1 x 1.
		var g = new GameObject("gridList");
		g.layer = B.UI;
		B.Go("grid", g).Add<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
		B.W<UISlicedSprite>("inner", g, 0, 0, 1, 1, 1).spriteName = "bg_inner";
		B.W<UISlicedSprite>("outer", g, 0, 0, 1, 1, 2).spriteName = "bg_outer";
		return g;
	}

	// CityItem reads its children "stage" (state sprite) and "stage/text" (star count); "title" is its _stageName.
	static GameObject CityItem()
	{
		// The city button's collider is 26 x 8.
		var g = ItemButton("CityItem", "stage_btn_alps_02", 26, 8);
		var state = B.Sprite("stage", g, 9, 0, "stage_star", -0.5f);
		var item = g.Add<CityItem>();
		item._stageName = B.Sprite("title", g, -4, 0, "stage_title_alps_02", -0.5f);
		// The star-count text is a child of the state sprite, so its local x of 3 lands 12 units
		// from the item's centre.
		item._text = B.Text("text", state.gameObject, 3, 0, "", -0.1f);
		return g;
	}

	// StageItem reads its child "text" (stage number) and its own tk2dButton and tk2dSprite; listStar are its stars.
	static GameObject StageItem()
	{
		// The stage button's collider is a 6.5-unit square.
		var g = ItemButton("StageItem", "locked_1", 6.5f, 6.5f);
		B.Text("text", g, 0, 0.5f, "", -0.5f);
		var item = g.Add<StageItem>();
		item.listStar = new GameObject[3];
		for (int i = 0; i < 3; i++)
			item.listStar[i] = B.Sprite("star" + (i + 1), g, -2 + 2 * i, -2.3f, "stage_star_small", -0.5f).gameObject;
		return g;
	}

	static GameObject ItemButton(string name, string sprite, float w, float h)
	{
		// With no parent, target or message, the button gets an empty message and a null target.
		var b = B.Button(name, null, 0, 0, sprite, null, null, w, h);
		return b.gameObject;
	}

	static GameObject Block()
	{
		var g = B.Sprite("block", null, 0, 0, "block_1").gameObject;
		g.Add<AudioSource>();
		g.Add<Moving>();
		return g;
	}

	// The burst shown where a star or the coin lands; its mesh is copied from the hidden child "star".
	static GameObject StarParticle()
	{
		var g = new GameObject("starParticle");
		var emitter = g.Add<ParticleEmitter>();
		// With emit off, the emitter does not spray on its own; each particle lives 0.5 to 1
		// second.
		emitter.emit = false;
		emitter.minEnergy = 0.5f;
		emitter.maxEnergy = 1f;
		// autodestruct lets the ParticleAnimator remove the object once its particles are gone.
		g.Add<ParticleAnimator>().autodestruct = true;
		g.Add<MeshFilter>();
		g.Add<MeshRenderer>();
		var star = B.Sprite("star", g, 0, 0, "particle_star");
		// The child's mesh is replaced with a 2 x 2 quad.
		star.GetComponent<MeshFilter>().mesh = B.Quad(2, 2);
		// Deactivated after its mesh is set, so the child is not drawn itself.
		star.gameObject.active = false;
		g.Add<tk2dSpriteMeshParticle>()._gameObject = star.gameObject;
		g.Add<StarParticle>();
		return g;
	}
}
