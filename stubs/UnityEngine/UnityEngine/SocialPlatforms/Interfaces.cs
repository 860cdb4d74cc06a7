// Stand-in for Unity's UnityEngine.SocialPlatforms interfaces, Range, TimeScope and UserScope.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		IAchievement CreateAchievement();
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		ILeaderboard CreateLeaderboard();
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
		void Authenticate(ILocalUser user, Action<bool> callback);
		void LoadFriends(ILocalUser user, Action<bool> callback);
		void LoadScores(ILeaderboard board, Action<bool> callback);
		bool GetLoading(ILeaderboard board);
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ILeaderboard
	{
		void LoadScores(Action<bool> callback);
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		IScore[] scores { get; }
		string title { get; }
	}

	/// <summary>
	/// Unlike Unity's IScore, this one has no value, date or ReportScore, so reading a score's
	/// value needs a cast to Score.
	/// </summary>
	public interface IScore
	{
		string leaderboardID { get; set; }
		string userID { get; }
		string formattedValue { get; }
		int rank { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
	}

	public struct Range
	{
		public int from;
		public int count;
		public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
	}

	public enum TimeScope { Today, Week, AllTime }

	/// <summary>
	/// Unity's UserScope also has FriendsOnly; only Global exists here.
	/// </summary>
	public enum UserScope { Global }
}
