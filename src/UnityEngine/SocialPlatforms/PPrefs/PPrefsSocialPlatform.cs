/*
 * Implements ISocialPlatform on the device alone: a fixed local user, always authenticated, and no
 * friends. Definitions come from Platform.achievements and Platform.leaderboards; ReportScore
 * reads Platform.Info.leaderboards at the position found in Platform.leaderboards, so both lists
 * must keep the same order. Each report rewrites the whole stored array and, while this object is
 * Social.Active, sets the persistent sync flag. Loads filter stored scores by time scope, keep
 * each player's best and rank them from 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using PriveLio;

namespace UnityEngine.SocialPlatforms.PPrefs
{
	/// <summary>
	/// Offline boards and achievements in PlayerPrefs: "scores_" + board (Score[], best first), "achieve_" + id.
	/// What is reported while this platform is active waits for ScoreoidSocialPlatform.SyncLocalData.
	/// </summary>
	public class PPrefsSocialPlatform : Singleton<PPrefsSocialPlatform>, ISocialPlatform
	{
		LocalUser _localUser;

		public bool NeedsOnlineSync
		{
			// A missing key reads as 0, so the flag starts false and survives restarts.
			get { return PlayerPrefs.GetInt("pprefs_needsOnlineSync") == 1; }
			set { PlayerPrefs.SetInt("pprefs_needsOnlineSync", value ? 1 : 0); }
		}

		public ILocalUser localUser
		{
			get
			{
				if (_localUser == null)
				{
					// The id "local" is what scores are saved under and matched against in
					// LoadUsers and LoadScores.
					_localUser = new LocalUser();
					_localUser.SetUserID("local");
					_localUser.SetUserName("Player");
				}
				return _localUser;
			}
		}

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			((LocalUser)localUser).SetAuthenticated(true);
			Platform.SafeCallback(callback, true);
		}

		public void LoadFriends(ILocalUser user, Action<bool> callback)
		{
			Platform.SafeCallback(callback, false);
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			List<IUserProfile> users = new List<IUserProfile>();
			foreach (string id in userIDs)
			{
				// Only the local id resolves, so the result can be shorter than userIDs.
				if (id == localUser.id)
					users.Add(localUser);
			}
			Platform.SafeCallback(callback, users.ToArray());
		}

		public IAchievement CreateAchievement()
		{
			return new Achievement();
		}

		public ILeaderboard CreateLeaderboard()
		{
			return new Leaderboard();
		}

		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			Platform.SafeCallback(callback, Platform.achievements.ToArray());
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			List<IAchievement> result = new List<IAchievement>();
			foreach (AchievementDescription d in Platform.achievements)
				result.Add(LoadAchievement(d));
			Platform.SafeCallback(callback, result.ToArray());
		}

		// progress is 0..1; only a higher value is kept.
		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			AchievementDescription d = Platform.achievements.Find(a => a.id == id);
			if (d == null)
			{
				Platform.SafeCallback(callback, false);
				return;
			}
			Achievement ach = LoadAchievement(d);
			// A lower or equal report saves nothing but still answers true: stored 0.5, reported
			// 0.3, callback true.
			if (progress > ach.percentCompleted)
			{
				ach.percentCompleted = progress;
				ach.SetCompleted(progress >= 1.0);
				ach.SetLastReportedDate(DateTime.Now);
				PlayerPrefsSerializer.handleNonSerializable = true;
				PlayerPrefsSerializer.Save("achieve_" + id, ach);
				MarkOffline();
			}
			Platform.SafeCallback(callback, true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			int index = Platform.leaderboards.FindIndex(l => l.id == board);
			if (index < 0)
			{
				Platform.SafeCallback(callback, false);
				return;
			}
			PlatformInfo.SeLeaderboard info = Platform.Info.leaderboards[index];
			// Only scores above 1 take the plural: 1 gives "1 " plus the singular, 2500 gives
			// "2,500 " plus the plural.
			string suffix = score > 1 ? (string)info.scoreSuffix_plural : (string)info.scoreSuffix_single;
			List<Score> scores = LoadBoard(board);
			scores.Add(new Score(board, score, localUser.id, DateTime.Now, string.Format("{0:N0} ", score) + suffix, 0));
			// Best first, which Best relies on to keep each player's first entry as that player's
			// best.
			scores.Sort((a, b) => b.value.CompareTo(a.value));
			PlayerPrefsSerializer.handleNonSerializable = true;
			PlayerPrefsSerializer.Save("scores_" + board, scores.ToArray());
			MarkOffline();
			Platform.SafeCallback(callback, true);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			Platform.SafeCallback(callback, Best(leaderboardID, TimeScope.AllTime).ToArray());
		}

		// Fills the board's range of its time scope, ranked 1..n, with the player's best score.
		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			Leaderboard lb = (Leaderboard)board;
			List<Score> scores = Best(lb.id, lb.timeScope);
			List<IScore> page = new List<IScore>();
			// range.from is 1-based: from 1, count 10, with 4 scores takes indices 0 to 3; from 11
			// gives an empty page.
			for (int i = lb.range.from - 1; i < scores.Count && i < lb.range.from - 1 + lb.range.count; ++i)
				page.Add(scores[i]);
			Score mine = scores.Find(s => s.userID == localUser.id);
			if (mine != null)
				lb.SetLocalUserScore(mine);
			// The maximum is the number of ranked players in the scope, not of stored entries.
			lb.SetMaxRange((uint)scores.Count);
			lb.SetScores(page.ToArray());
			// The board id must be in Platform.leaderboards, or Find returns null here.
			lb.SetTitle(Platform.leaderboards.Find(l => l.id == lb.id).title);
			Platform.SafeCallback(callback, true);
		}

		public bool GetLoading(ILeaderboard board)
		{
			return false;
		}

		public void ShowAchievementsUI()
		{
			PlatformUI.Instance.ShowAchievementUI(null);
		}

		public void ShowLeaderboardUI()
		{
			PlatformUI.Instance.ShowLeaderboardUI(null);
		}

		// The best score of each player within the time scope, ranked 1..n.
		List<Score> Best(string board, TimeScope scope)
		{
			DateTime now = DateTime.Now;
			HashSet<string> players = new HashSet<string>();
			// The scope test runs before players.Add, so an out-of-scope score does not claim its
			// player; Week means within seven days of now, any other scope the same calendar date.
			List<Score> scores = LoadBoard(board).FindAll(s =>
				(scope == TimeScope.AllTime || (scope == TimeScope.Week ? now - s.date < TimeSpan.FromDays(7) : s.date.Date == now.Date))
				&& players.Add(s.userID));
			for (int i = 0; i < scores.Count; ++i)
				scores[i].SetRank(i + 1);
			return scores;
		}

		List<Score> LoadBoard(string board)
		{
			PlayerPrefsSerializer.handleNonSerializable = true;
			// A board never reported loads as empty.
			if (!PlayerPrefs.HasKey("scores_" + board))
				return new List<Score>();
			return new List<Score>(PlayerPrefsSerializer.Load<Score[]>("scores_" + board));
		}

		Achievement LoadAchievement(AchievementDescription d)
		{
			PlayerPrefsSerializer.handleNonSerializable = true;
			// Without a stored entry, a new achievement with the description's hidden flag stands
			// in, unsaved until progress is reported.
			if (PlayerPrefs.HasKey("achieve_" + d.id))
				return PlayerPrefsSerializer.Load<Achievement>("achieve_" + d.id);
			Achievement ach = new Achievement();
			ach.id = d.id;
			ach.SetHidden(d.hidden);
			return ach;
		}

		// Reports made while offline have to go online later.
		void MarkOffline()
		{
			// Reports made through this object while another platform is active leave the flag
			// unchanged.
			if (Social.Active == (ISocialPlatform)this)
				NeedsOnlineSync = true;
		}
	}
}
