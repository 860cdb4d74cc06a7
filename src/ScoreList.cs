/*
 * Shows leaderboard scores in a sorted grid, 25 at a time. SetBoard and SetTimeScope reset the
 * board's range and clear the grid, then call LoadScores. LoadNextPage moves the range forward and
 * appends. Each reply adds score rows, then a total-players row and a load-more row, built as
 * "__stringEntry__" scores that LayoutScoreItem draws as text. Rows for unknown users get a "..."
 * placeholder, and their IDs go to _reqUsers so that one Social.LoadUsers call can fill in the
 * names.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using System.Collections.Generic;
using System;
using System.Linq;
using PriveLio;

/// <summary>
/// 점수리스트
/// </summary>
public class ScoreList : GridContainer<IScore>
{
	bool _loading=false;
	int _request=0;
	ILeaderboard _board = null;
	/// <summary>
	/// IDs of users whose names are unknown, gathered during layout and cleared once they are sent
	/// to Social.LoadUsers.
	/// </summary>
	HashSet<string> _reqUsers = new HashSet<string>();
	
	public ScoreList(GameObject parent) : base(parent, 500, 80)
	{
		SetLayoutFunc(LayoutScoreItem);
		_grid.sorted = true;
	}
	
	/// <summary>
	/// Static, so loaded profiles are shared by every ScoreList and kept across board changes.
	/// </summary>
	static Dictionary<string, IUserProfile> userDic = new Dictionary<string, IUserProfile>();
	
	// 보드getter
	public ILeaderboard board{ get { return _board; } }

	GameObject _totalCount = null;
	GameObject _loadMore = null;

	Action _onLoadingDone = null;
	
	// 로딩 완료 콜백
	public void SetLoadingDoneCallback(Action done)
	{
		_onLoadingDone = done;
	}

	// 스코어 하나 그리드에 삽입
	void LayoutScoreItem (IScore score, GameObject item, out bool clickable) {
		// Rank padded to five digits, e.g. 7 becomes "00007", so item names compare in rank order.
		item.name = string.Format("{0:00000}", score.rank);
		AddHorizontalSeparator(item);
		// Marker for text rows built by LoadScores: userID holds the text, and formattedValue, if
		// set, is the method that a click sends to PlatformUI.
		if(score.leaderboardID == "__stringEntry__")
		{
			UISysFontLabel label = PlatformUI.AddSysLabel(item, score.userID, 25, UIWidget.Pivot.Center);
			label.gameObject.name = "__stringEntry__";
			if(score.formattedValue != null)
			{
				var btn = item.AddComponent<UIButtonMessage>();
				btn.target = PlatformUI.Instance.gameObject;
				btn.functionName = score.formattedValue;
			}
			clickable = false;
		}
		else
		{
			UILabel rankText = PlatformUI.AddLabel(item, score.rank > 0 ? score.rank.ToString() : string.Empty, 0.7f, UIWidget.Pivot.Right);
			rankText.transform.SetLocalPositionXY(-210f, 0);
			UISysFontLabel scoreText = PlatformUI.AddSysLabel(item, score.formattedValue, 25, UIWidget.Pivot.Right);
			scoreText.color = new Color32(127, 64, 0, 255);
			scoreText.transform.SetLocalPositionXY(240f, 0);
			
			// Name comes from the cached profile, then the local user, else a placeholder named
			// "uname" that LoadScores may fill in later.
			if(userDic.ContainsKey(score.userID))
			{
				UISysFontLabel userName = PlatformUI.AddSysLabel(item, userDic[score.userID].userName, 25, UIWidget.Pivot.Left);
				userName.transform.SetLocalPositionXY(-180f, 0);
			}
			else if(score.userID == Social.localUser.id)
			{
				UISysFontLabel userName = PlatformUI.AddSysLabel(item, Social.localUser.userName, 25, UIWidget.Pivot.Left);
				userName.color = new Color32(127, 64, 0, 255);
				userName.transform.SetLocalPositionXY(-180f, 0);
			}
			else
			{
				_reqUsers.Add(score.userID);
				UISysFontLabel userName = PlatformUI.AddSysLabel(item, "...", 25, UIWidget.Pivot.Left);
				userName.gameObject.name = "uname";
				userName.transform.SetLocalPositionXY(-180f, 0);
			}
			
			clickable = false;
		}
	}

	// 점수 불러오기
	void LoadScores(bool append)
	{
		// Only one load runs at a time, and calls made while one is pending are dropped. SetBoard
		// and SetTimeScope reset the flag, so their load replaces the pending one.
		if(_loading) return;
		_loading = true;
		int request = ++_request;

		TaskManager.ClearSerial();
		
		TaskManager.SerialLoadScore(this._board, (bool success)=> {
			// The reply to a replaced load is dropped.
			if(request != _request) return;
			// A reply for a board PlatformUI no longer shows is ignored, but the flag is cleared
			// so later loads can run.
			if(PlatformUI.Instance.currentScoreID != this._board.id)
			{
				_loading = false;
				Debug.Log("skipping response, board not active : " + this._board.id + "   curr:" + PlatformUI.Instance.currentScoreID);
				return;
			}
			if(success)
			{
				AddItemArray(this._board.scores);
				
				Debug.Log("LoadUsers : " + _reqUsers.Count );
				if(_reqUsers.Count > 0)
				{
					Social.LoadUsers(_reqUsers.ToArray(), (IUserProfile[] users)=>{
						// A null, empty or null-first result leaves placeholders as "...".
						if(users == null || users.Length == 0 || users[0]==null)
						{
							Debug.Log("user not found ");
						}
						else
						{
							foreach(var user in users)
							{
								userDic[user.id] = user;
							}
							
							foreach(Entry e in _itemList)
							{
								var item = e.view.transform.Find("uname");
								if(item == null)
									continue;
								
								var label = item.GetComponent<UISysFontLabel>();
								if(label == null)
									continue;
								
								// Only placeholders are replaced.
								if(label.text == "..." && userDic.ContainsKey(e.model.userID))
								{
									label.text = userDic[e.model.userID].userName;
								}
							}
						}
					});
					// Cleared when the request starts, so IDs from later pages form a new request.
					_reqUsers.Clear();
				}
			}
			else
			{
				// A failed load shows one row with the empty-list message.
				var unranked = new Score("__stringEntry__", 0);
				unranked.SetUserID(Locale.GetString("listEmpty"));
				Add (unranked);
			}
			if(!append)
			{
				Score total = new Score("__stringEntry__", 0);
				// Rank 0 names this row "00000", below any ranked score.
				total.SetRank(0);
				total.SetUserID(string.Format(Locale.GetString("totalNplayers"), _board.maxRange));
				_totalCount = Add(total);
				UISysFontLabel totalLabel = _totalCount.transform.Find("__stringEntry__").GetComponent<UISysFontLabel>();
				totalLabel.color = new Color32(122, 96, 16, 255);
			}
			
			if(NextPageAvailable())
			{
				if(_loadMore == null)
				{
					Score lmore = new Score("__stringEntry__", 0);
					lmore.SetUserID(Locale.GetString("loadNextPage"));
					lmore.SetFormattedValue("OnLoadNextPage");
					
					// A rank far above maxRange names this row after every real score, e.g.
					// maxRange 120 gives "01120".
					lmore.SetRank((int)_board.maxRange + 1000);
					_loadMore = Add(lmore);
				}
			}
			else if(!NextPageAvailable() && _loadMore != null)
			{
				RemoveByView(_loadMore);
				_loadMore = null;
			}

			UpdateGrid();
			if(!append)
				SetToTop();

			if(_onLoadingDone != null)
				_onLoadingDone();
			_loading = false;
		});
	}

	// 시간 구간 설정
	public void SetTimeScope(TimeScope scope)
	{
		if(_board.timeScope != scope)
		{
			_board.timeScope = scope;
			// A new scope restarts at the first page of 25.
			_board.range = new Range(1, 25);
			Clear();
			_loadMore = null;
			_loading = false;
			LoadScores(false);
		}
	}

	// 다음 페이지 있나?
	bool NextPageAvailable()
	{
		int n = _itemList.Count + 1;
		n += (_loadMore != null)? 1 : 1;
		return n < _board.maxRange;
	}

	// 다음 페이지 부르기
	public void LoadNextPage()
	{
		if(!NextPageAvailable())
			return;
		Debug.Log("loadNextPage");
		// Shifts the window one page, e.g. from 1 to 26, keeping the count.
		_board.range = new Range(_board.range.from+25, _board.range.count);
		LoadScores(true);
	}

	public void SetBoard(ILeaderboard newBoard)
	{
		// The previous board's time scope carries over.
		if(_board != null)
			newBoard.timeScope = _board.timeScope;
		newBoard.range = new Range(1, 25);
		_board = newBoard;
		Clear ();
		_loadMore = null;
		// Clearing the flag lets this load start while an older one is pending.
		_loading = false;
		LoadScores(false);
	}
}
