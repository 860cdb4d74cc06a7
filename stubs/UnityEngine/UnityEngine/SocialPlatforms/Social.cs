// Stand-in for Unity's UnityEngine.Social: every call is handed on to Social.Active (by default a platform with no user).
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Social also offers LoadAchievementDescriptions and CreateAchievement, which have no
	/// wrapper here and are reached through Social.Active.
	/// </summary>
	public static class Social
	{
		static ISocialPlatform active;
		/// <summary>
		/// With no native service Unity falls back to its Local platform, where Authenticate
		/// succeeds and reported scores and achievements are kept in memory, unlike this default.
		/// </summary>
		public static ISocialPlatform Active { get => active ??= new NoSocialPlatform(); set => active = value; }
		public static ILocalUser localUser => Active.localUser;
		public static ILeaderboard CreateLeaderboard() => Active.CreateLeaderboard();
		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) => Active.LoadScores(leaderboardID, callback);
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}

namespace UnityEngine.SocialPlatforms
{
	// The platform in use before anything sets Social.Active: no user, every request fails or is empty.
	class NoSocialPlatform : ISocialPlatform
	{
		readonly LocalUser user = new LocalUser();
		public ILocalUser localUser => user;
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => callback?.Invoke(new IUserProfile[0]);
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => callback?.Invoke(new IAchievementDescription[0]);
		public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
		public IAchievement CreateAchievement() => new Achievement();
		public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) => callback?.Invoke(new IScore[0]);
		public ILeaderboard CreateLeaderboard() => new Leaderboard();
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
		public void Authenticate(ILocalUser user, Action<bool> callback) => callback?.Invoke(false);
		public void LoadFriends(ILocalUser user, Action<bool> callback) => callback?.Invoke(false);
		public void LoadScores(ILeaderboard board, Action<bool> callback) => callback?.Invoke(false);
		public bool GetLoading(ILeaderboard board) => false;
	}
}
