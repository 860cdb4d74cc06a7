/*
 * Builds a scrolling list with one row per achievement description, then restyles each row from
 * the player's achievement progress. LayoutAchievementItem lays out a row when a description is
 * added through the base class. Each row holds named children ("icon", "iconBG", "percent",
 * "description") that Load later finds by name. Load asks the social platform for progress
 * asynchronously, looks up each row by achievement id, then resizes the grid and scrolls to the
 * top. A row must already exist for every achievement returned before Load's callback runs.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using PriveLio;

public class AchievementList : GridContainer<IAchievementDescription>
{
	IAchievement[] achieveList;

	public AchievementList (GameObject parent) : base(parent, 500, 140) {
		// Sorting orders rows by GameObject name, which the layout sets to a zero-padded index, so
		// the grid keeps insertion order.
		_grid.sorted = true;
		SetLayoutFunc(this.LayoutAchievementItem);
	}

	void LayoutAchievementItem(IAchievementDescription desc, GameObject item, out bool clickable) {
		// The count is read before Add appends the entry, so the first row is named "000" and the
		// second "001"; padding keeps alphabetical and numeric order equal up to 999.
		item.name = string.Format ("{0:000}", _itemList.Count);

		// Hidden achievements show a placeholder title and no description.
		var labelMain = PlatformUI.AddSysLabel (item, desc.hidden ? "?????" : desc.title, 30, UIWidget.Pivot.Left);
		labelMain.transform.SetLocalPositionXY (-130, 15);

		var labelDesc = PlatformUI.AddSysLabel (item, desc.hidden ? string.Empty : desc.unachievedDescription, 25, UIWidget.Pivot.Left);
		labelDesc.transform.SetLocalPositionXY (-130, -15);
		labelDesc.gameObject.name = "description";
		labelDesc.color = new Color32 (200, 200, 200, 255);
		
		var countLabel = PlatformUI.AddLabel (item, string.Empty, 1.0f, UIWidget.Pivot.Center);
		countLabel.depth = 11;
		countLabel.transform.SetLocalPositionXY (-190, 0);
		countLabel.gameObject.name = "percent";
		
		var iconSprite = NGUITools.AddWidget<UIFilledSprite>(item);
		iconSprite.fillDirection = UIFilledSprite.FillDirection.Vertical;
		iconSprite.atlas = PlatformUI.Instance.platformAtlas;
		iconSprite.spriteName = "achievement_undefined";
		iconSprite.transform.SetLocalPositionXY (-190, 0);
		iconSprite.fillAmount = 1;
		iconSprite.gameObject.name = "icon";
		iconSprite.MakePixelPerfect ();

		var iconBase = NGUITools.AddWidget<UISprite>(item);
		iconBase.atlas = PlatformUI.Instance.platformAtlas;
		iconBase.spriteName = "achievement_blank";
		iconBase.transform.SetLocalPositionXY (-190, 0);
		iconBase.gameObject.name = "iconBG";
		iconBase.MakePixelPerfect ();
		// One depth below the fill sprite, so the base is drawn behind it at the same position.
		iconBase.depth = iconSprite.depth-1;
		
		AddHorizontalSeparator (item);

		// Rows are display only, so Add attaches no UIButton.
		clickable = false;
	}

	GridContainer<IAchievementDescription>.Entry this[string id] {
		// Linear search over the entries by description id.
		get { return _itemList.Find (item => item.model.id == id); }			
	}

	public void Load() {
		Social.LoadAchievements (achArray => {
			achieveList = achArray;
			foreach (var ach in achieveList) {
				var entry = this[ach.id];
				var view = entry.view.transform;
				var model = entry.model;

				// Completed rows switch to the user-atlas sprite named after the achievement id,
				// hide the percent label and show the achieved description.
				if (ach.completed) {		// complete
					var iconBG = view.Find("iconBG").GetComponent<UISprite>(); 
					iconBG.spriteName = "achievement_base";
					
					var iconSprite = view.Find("icon").GetComponent<UIFilledSprite>();
					iconSprite.atlas = PlatformUI.Instance.userAtlas;
					iconSprite.spriteName = ach.id;
					iconSprite.MakePixelPerfect ();
					iconSprite.color = Color.white;
					iconSprite.fillAmount = 1;
					iconSprite.transform.SetLocalPositionZ(-1.0f);
					
					view.Find("percent").gameObject.SetActiveRecursively (false);
					view.Find("description").GetComponent<UISysFontLabel> ().text = model.achievedDescription;
				}
				else if (ach.percentCompleted > 0) {		// incomplete
					var iconSprite = view.Find("icon").GetComponent<UIFilledSprite>();
					iconSprite.color = new Color32(245, 131, 35, 255);
					iconSprite.spriteName = "achievement_blank";
					var countLabel = view.Find("percent").GetComponent<UILabel>();
					// The value is used as a 0 to 1 fraction: 0.25 fills a quarter of the icon and
					// the label reads "25%". Rows that are neither completed nor started keep the
					// layout's undefined icon and empty label.
					iconSprite.fillAmount = (float)ach.percentCompleted;
					countLabel.text = ((float)ach.percentCompleted*100) + "%";
					countLabel.color = new Color32 (245, 131, 35, 255);
				}
			}
			// Relayout and the scroll reset happen once, after every row has been updated.
			UpdateGrid ();
			SetToTop ();
		});
	}
}
