/*
 * Shows the wallet's inventory as a horizontal strip of clickable 150-unit square cells, each of
 * which requests a tooltip when clicked. It turns off the base class's default sizer and destroys
 * its background sprites. Each cell's box sprite becomes the target of the press tint. Update
 * rebuilds the whole strip from Wallet.inventory and then moves it back to the start.
 */
using UnityEngine;
using PriveLio;

public class InventoryItemList : GridContainer<InventoryItem>
{
	public InventoryItemList (GameObject parent) : base(parent, 150, 150) {
		useCustomSizer = true;
		_grid.arrangement = UIGrid.Arrangement.Horizontal;
		SetLayoutFunc(LayoutInventoryItem);

		// Destroyed and set to null, so UpdateGrid skips them.
		Object.Destroy (_inner);
		Object.Destroy (_outer);
		_inner = null;
		_outer = null;
	}

	void LayoutInventoryItem (InventoryItem model, GameObject item, out bool clickable) {
		item.name = model.id;

		var back = NGUITools.AddWidget<UISprite>(item);
		back.atlas = PlatformUI.Instance.platformAtlas;
		back.spriteName = "bg_box_inventory";
		back.gameObject.name = "rect";
		back.MakePixelPerfect ();

		// Becomes the press tint target, because Add attaches the button after the layout returns.
		_sizer = back;

		var sprite = NGUITools.AddWidget<UISprite>(item);
		sprite.atlas = PlatformUI.Instance.userAtlas;
		sprite.spriteName = model.id;
		sprite.gameObject.name = "icon";
		sprite.transform.SetLocalPositionZ(-1);
		sprite.MakePixelPerfect ();

		// For consumables the icon is raised by 10, with "unlimited" or the count shown beneath
		// it.
		if (model.consumable) {
			sprite.transform.SetLocalPositionXY(0, +10);
			if (model.IsInfinite) {
				var bottom = PlatformUI.AddSysLabel(item, Locale.GetString("unlimited"), 25, UIWidget.Pivot.Center);
				bottom.transform.SetLocalPositionXY(0, -40);
			}
			else {			
				var bottom = PlatformUI.AddLabel(item, model.count.ToString (), 0.7f, UIWidget.Pivot.Center);
				bottom.transform.SetLocalPositionXY(0, -40);
			}
		}
		else {
			sprite.transform.SetLocalPositionXY(0, 0);
		}

		if (model.name != null) {
			var label = PlatformUI.AddSysLabel (item, model.name, 25, UIWidget.Pivot.Center);
			label.color = Color.black;
			label.transform.SetLocalPositionXY(0, -90);
		} else {
			// Items without a name are hidden, but they stay in the list and still count toward
			// the strip width.
			model.hidden = true;
		}

		// A click sends "OnInvenItemTooltip" to the PlatformUI object.
		var bm = item.AddComponent<UIButtonMessage>();
		bm.target = PlatformUI.Instance.gameObject;
		bm.functionName = "OnInvenItemTooltip";

		clickable = true;

		if (model.hidden) {
			Debug.Log ("item " + model.id + " is hidden"); 
			item.SetActiveRecursively (false);
		}
	}

	public InventoryItem this[string id] {
		get { return _itemList.Find (item => item.model.id == id).model; }		
	}

	public void Update() {
		Clear();
		AddItemArray(Wallet.inventory.ToArray());

		// SetToTop runs through TaskManager.DoNextFrame rather than directly; the old cells that
		// Clear destroyed remain until the end of this frame.
		TaskManager.DoNextFrame (() => {
			SetToTop ();
		}, 1);
	}
}
