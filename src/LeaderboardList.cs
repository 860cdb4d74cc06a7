/*
 * Builds a list of leaderboard rows. Each row gets a title, a player count, an icon and an arrow,
 * and the title and count are filled in when that board's scores finish loading. Tapping a row
 * sends OnLeaderboardOpen to the PlatformUI object. The indexer and GetIndexByID look rows up by
 * board id. RefreshScoreCount reloads every board and rewrites its count label, which it finds by
 * the "count" name set at layout.
 */
using System;
using PriveLio;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardList : GridContainer<ILeaderboard>
{
    public LeaderboardList(GameObject parent):base(parent,500,120)
    {
        SetLayoutFunc(LayoutLeaderboardItem);
        _grid.sorted = true;
    }

    private void LayoutLeaderboardItem(ILeaderboard lb, GameObject item, out bool clickable)
    {
        // The row is named by its zero-padded index at layout time (row 7 is "007"), so with the grid
        // sorted by name, rows keep insertion order and the tap handler can tell rows apart by name.
        item.name = string.Format("{0:000}", _itemList.Count);

        // Shows the "loading" text until the score load succeeds; if it fails, the text stays.
        UISysFontLabel label = PlatformUI.AddSysLabel(item, Locale.GetString("loading"), 30, UIWidget.Pivot.Left);
        label.gameObject.name = "title";
        label.transform.SetLocalPositionXY(-130, 30);
        label.MakePixelPerfect();

        UISysFontLabel countLabel = PlatformUI.AddSysLabel(item, null, 25, UIWidget.Pivot.Left);
        countLabel.gameObject.name = "count";
        countLabel.color = new Color32(0xC8, 0xC8, 0xC8, 0xFF);
        countLabel.transform.SetLocalPositionXY(-130, -15);
        countLabel.MakePixelPerfect();

        //add user face
        var face = NGUITools.AddWidget<UISprite>(item);
        face.atlas = PlatformUI.Instance.userAtlas;
        // The icon sprite is picked from the user atlas by the board's id.
        face.spriteName = lb.id;
        face.transform.localPosition = new Vector3(-200f, 0f, -1f);
        face.gameObject.name = "icon";
        face.MakePixelPerfect();

        //add right arrow button
        var arrow = NGUITools.AddWidget<UISprite>(item);
        arrow.atlas = PlatformUI.Instance.platformAtlas;
        arrow.spriteName = "btn_right";
        arrow.transform.localPosition = new Vector3(220f, 0f, 0f);
        arrow.gameObject.name = "right";
        arrow.MakePixelPerfect();

        // Only one score is requested, since the callback reads just lb.maxRange as the player
        // total.
        lb.range = new Range(1, 1);

        // The callback runs later and updates the labels it captured; on failure the count label
        // stays empty.
        TaskManager.SerialLoadScore(lb, (success) =>
        {
            Debug.Log("load result:" + success + "  scoreCount:" + lb.maxRange);
            if (success)
            {
                label.text = lb.title;
                countLabel.text = string.Format(Locale.GetString("totalNplayers"), lb.maxRange);
            }
            else
                Debug.LogError("leaderboard not found : "+lb.id);
        });

        AddHorizontalSeparator(item);
       
        // When the row is tapped, NGUI calls OnLeaderboardOpen on the PlatformUI object.
        var btnMsg = item.AddComponent<UIButtonMessage>();
        btnMsg.target = PlatformUI.Instance.gameObject;
        btnMsg.functionName = "OnLeaderboardOpen";
        clickable = true;
    }

    public ILeaderboard this[string id]
    {
        get { return _itemList.Find(item => item.model.id == id).model; }
    }

    public int GetIndexByID(string id)
    {
        // Returns -1 when no row has this id.
        return _itemList.FindIndex(item => item.model.id == id);
    }

    public void RefreshScoreCount()
    {
        _itemList.ForEach(entry=>{
            ILeaderboard board = entry.model;
            // Depends on the "count" name set in LayoutLeaderboardItem.
            UISysFontLabel count = entry.view.transform.Find("count").GetComponent<UISysFontLabel>();

            board.range =new Range(1, 1);
            // The time scope is set to AllTime so the count covers every score period.
            board.timeScope = TimeScope.AllTime;

            board.LoadScores(success =>
            {
                count.text = string.Format(Locale.GetString("totalNplayers"), board.maxRange);
            });

        });
    }
}
