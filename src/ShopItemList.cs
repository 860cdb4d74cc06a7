using UnityEngine;
using System.Collections.Generic;
using PriveLio;

/// <summary>
/// The store's item rows, one price type at a time. A row is named by the item id and holds an
/// icon that opens the tooltip and a buy button (or "owned" once a non-consumable is held).
/// </summary>
public class ShopItemList : GridContainer<ShopItem>
{
	List<ShopItem> _all;
	PriceType _filter;

	public ShopItemList (GameObject parent) : base(parent, 500, 110) {
		SetLayoutFunc(LayoutShopItem);
	}

	void LayoutShopItem (ShopItem model, GameObject item, out bool clickable) {
		item.name = model.id;

		var icon = NGUITools.AddWidget<UISprite>(item);
		icon.atlas = PlatformUI.Instance.userAtlas;
		icon.spriteName = model.id;
		icon.gameObject.name = "tooltip";
		icon.transform.localPosition = new Vector3(-200, 0, -2);
		icon.MakePixelPerfect ();
		AddButton(icon.gameObject, "OnShopItemTooltip");

		var label = PlatformUI.AddSysLabel(item, model.name, 25, UIWidget.Pivot.Left);
		label.transform.SetLocalPositionXY(-140, 0);

		string priceText = Locale.GetString("owned");
		if (model.IsSellable) {
			var buy = NGUITools.AddWidget<UISprite>(item);
			buy.atlas = PlatformUI.Instance.platformAtlas;
			buy.spriteName = "btn_buy";
			buy.gameObject.name = "buy";
			buy.transform.localPosition = new Vector3(180, 0, -2);
			buy.MakePixelPerfect ();
			AddButton(buy.gameObject, "OnBuyItem");
			priceText = model.GetPrice();
		}
		var price = PlatformUI.AddSysLabel(item, priceText, 25, UIWidget.Pivot.Center);
		price.transform.localPosition = new Vector3(180, 0, -3);

		AddHorizontalSeparator(item);
		clickable = false;
	}

	void AddButton (GameObject go, string functionName) {
		NGUITools.AddWidgetCollider(go);
		var bm = go.AddComponent<UIButtonMessage>();
		bm.target = PlatformUI.Instance.gameObject;
		bm.functionName = functionName;
	}

	// Shows only the items of one price type; refresh lays the rows out again even when the type
	// is already shown.
	public void SetItemFilter (PriceType type, bool refresh) {
		if (_all == null) {
			_all = new List<ShopItem>();
			_itemList.ForEach(e => _all.Add(e.model));
		}
		else if (type == _filter && !refresh) {
			return;
		}
		_filter = type;
		// Old rows leave the grid at once, so its layout does not count them before they are destroyed.
		_itemList.ForEach(e => e.view.transform.parent = null);
		Clear();
		AddItemArray(_all.FindAll(m => m.priceType == type).ToArray());
	}

	public ShopItem this[string id] {
		get { return _itemList.Find(e => e.model.id == id).model; }
	}
}
