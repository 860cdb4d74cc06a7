// Stand-in for Unity's UnityEngine.SocialPlatforms.Impl classes: plain holders with their Set* methods.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
	public class UserProfile : IUserProfile
	{
		public string userName { get; private set; } = "Uninitialized";
		public string id { get; private set; } = "0";
		public void SetUserName(string name) => userName = name;
		public void SetUserID(string id) => this.id = id;
	}

	public class LocalUser : UserProfile, ILocalUser
	{
		public bool authenticated { get; private set; }
		public bool underage { get; private set; }
		public void Authenticate(Action<bool> callback) => Social.Active.Authenticate(this, callback);
		public void SetAuthenticated(bool value) => authenticated = value;
		public void SetUnderage(bool value) => underage = value;
	}

	public class Score : IScore
	{
		public string leaderboardID { get; set; }
		public long value { get; set; }
		public string userID { get; private set; }
		public DateTime date { get; private set; }
		public string formattedValue { get; private set; }
		public int rank { get; private set; }

		public Score() : this("unknown_score", -1) { }
		// formattedValue stays null here: ScoreList reads a set formattedValue on its text rows as a click message.
		public Score(string leaderboardID, long value) : this(leaderboardID, value, "0", DateTime.Now, null, -1) { }
		public Score(string leaderboardID, long value, string userID, DateTime date, string formattedValue, int rank)
		{
			this.leaderboardID = leaderboardID; this.value = value; this.userID = userID;
			this.date = date; this.formattedValue = formattedValue; this.rank = rank;
		}
		public void SetUserID(string userID) => this.userID = userID;
		public void SetFormattedValue(string value) => formattedValue = value;
		public void SetRank(int rank) => this.rank = rank;
	}

	public class Leaderboard : ILeaderboard
	{
		public string id { get; set; } = "Invalid";
		public UserScope userScope { get; set; } = UserScope.Global;
		public Range range { get; set; } = new Range(1, 10);
		public TimeScope timeScope { get; set; } = TimeScope.AllTime;
		public IScore localUserScore { get; private set; } = new Score();
		public uint maxRange { get; private set; }
		public IScore[] scores { get; private set; } = new Score[0];
		public string title { get; private set; } = "";
		/// <summary>
		/// loading is a flag kept here, set by LoadScores and cleared only when the platform calls
		/// back, whereas Unity's Leaderboard asks the active platform's GetLoading.
		/// </summary>
		public bool loading { get; private set; }

		public void LoadScores(Action<bool> callback)
		{
			loading = true;
			Social.Active.LoadScores(this, ok => { loading = false; callback?.Invoke(ok); });
		}
		public void SetLocalUserScore(IScore score) => localUserScore = score;
		public void SetMaxRange(uint maxRange) => this.maxRange = maxRange;
		public void SetScores(IScore[] scores) => this.scores = scores;
		public void SetTitle(string title) => this.title = title;
	}

	public class Achievement : IAchievement
	{
		public string id { get; set; } = "unknown";
		public double percentCompleted { get; set; }
		public bool completed { get; private set; }
		public bool hidden { get; private set; }
		public DateTime lastReportedDate { get; private set; } = DateTime.MinValue;
		public void SetCompleted(bool value) => completed = value;
		public void SetHidden(bool value) => hidden = value;
		public void SetLastReportedDate(DateTime date) => lastReportedDate = date;
	}

	public class AchievementDescription : IAchievementDescription
	{
		public string id { get; set; }
		public string title { get; }
		public Texture2D image { get; }
		public string achievedDescription { get; }
		public string unachievedDescription { get; }
		public bool hidden { get; }
		public int points { get; }

		public AchievementDescription(string id, string title, Texture2D image, string achievedDescription, string unachievedDescription, bool hidden, int points)
		{
			this.id = id; this.title = title; this.image = image; this.achievedDescription = achievedDescription;
			this.unachievedDescription = unachievedDescription; this.hidden = hidden; this.points = points;
		}
	}
}
