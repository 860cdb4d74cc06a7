// The "PlatformExample" scene: a short example of the PriveLio library. It starts the platform, signs in to
// the social platform (Scoreoid, or PlayerPrefs offline), reports a score and an achievement's progress, and
// opens the leaderboard, achievement and store screens on the keys L, A and S.
using UnityEngine;
using PriveLio;

public class PlatformExample : MonoBehaviour
{
	public static void Build()
	{
		B.Cam("Main Camera", null, 30, -1, 0, -50).gameObject.tag = "MainCamera";
		new GameObject("PlatformExample").Add<PlatformExample>();
	}

	void Start()
	{
		Platform.Init();
		Platform.InitSocialPlatform(false, signedIn => {
			Debug.Log("PlatformExample: signed in " + signedIn + " as " + Social.localUser.userName);
			Social.ReportScore(1200, Platform.leaderboards[0].id, ok => Debug.Log("PlatformExample: score reported " + ok));
			Social.ReportProgress(Platform.achievements[0].id, 0.5, ok => Debug.Log("PlatformExample: progress reported " + ok));
		});
		Debug.Log("PlatformExample: press L for leaderboards, A for achievements, S for the store");
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.L)) Platform.ShowLeaderboardUI();
		if (Input.GetKeyDown(KeyCode.A)) Platform.ShowAchievementUI();
		if (Input.GetKeyDown(KeyCode.S)) Platform.ShowStoreUI(() => Debug.Log("PlatformExample: store closed"));
	}
}
