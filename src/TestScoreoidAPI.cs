/*
 * Seeds a Scoreoid test backend with random players and scores when the component starts.
 * CreatePlayers creates players with random names and, once each creation succeeds, posts scores
 * for that player. CreateScores authenticates, reports scores through the Social API and then
 * loads one leaderboard.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using PriveLio;
using UnityEngine.SocialPlatforms.Scoreoid;

public class TestScoreoidAPI : MonoBehaviour {
	void CreateScores(string user, int count) {
		Platform.InitSocialPlatform(false, delegate(bool auth) {
			if (auth) {
				Debug.Log ("Authenticate success");
				for (int i = 0; i < count; ++i) {
					// i % 3 + 1 spreads the scores over leaderboard ids "1", "2" and "3".
					Social.ReportScore(Random.Range(10, 100000), ((i%3)+1).ToString(), delegate(bool success) {
						Debug.Log ("ReportScore : " + success);
					});
				}

				Social.LoadScores("1", null);

				var lb = Social.CreateLeaderboard();
				lb.id = "3";
				lb.userScope = UserScope.Global;
				// Global all-time scores, ranks 1 to 1000.
				lb.range = new Range(1, 1000);
				lb.timeScope = TimeScope.AllTime;
				lb.LoadScores(delegate(bool success) {
					if (success) {
						Debug.Log(lb.scores.Length);
					}
				});
			} else {
				Debug.Log ("Authenticate fail");
			}
		});
	}
	
	void CreatePlayers(int user, int scoresPerUser) {
		for (int i = 0; i < user; ++i) {
			var name = "TestUser" + Random.Range(0, 1000000);
			API.createPlayer(name, 
				SystemInfo.operatingSystem, 
				string.Empty,
				delegate(bool success) {
					if (success) {
						for (int j = 0; j < scoresPerUser; ++j) {
							// Integer Random.Range excludes its upper bound, so a value from 0 to
							// 99 modulo the leaderboard count picks a board; for example, 47 % 3 =
							// 1.
							API.createScore(name, 
							                Platform.leaderboards[Random.Range(0,100)%Platform.leaderboards.Count].id, 
							                Random.Range(100, 100000), 
							                SystemInfo.operatingSystem, 
							                null);
						}	
					}
				});
		}
	}

	void Start () {
		Debug.Log (SystemInfo.deviceUniqueIdentifier);
		Debug.Log (SystemInfo.deviceName);
		// Creates 100 players with 2 scores each.
		CreatePlayers(100, 2);
	}

	void Update () {
		
	}
	
}
