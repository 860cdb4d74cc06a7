/*
 * Implements Unity's social-platform interface over a remote score service reached through API,
 * and keeps a PlayerPrefs-backed platform as an offline mirror. Authenticate loads or creates a
 * remote player and fills the shared local user. It copies remote achievement progress into a list
 * built from Platform.achievements, and SyncLocalData then pushes offline achievements and scores
 * once. Most public calls check VerifyUser first and return without calling back when not
 * authenticated. Remote achievement progress is one JSON table of id to percent, and remote scores
 * are keyed by the board's index in Platform.leaderboards.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using UnityEngine.SocialPlatforms.Impl;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using PriveLio;
using UnityEngine.SocialPlatforms.PPrefs;
namespace UnityEngine.SocialPlatforms.Scoreoid{
public class ScoreoidSocialPlatform : Singleton<ScoreoidSocialPlatform>,ISocialPlatform{
	/// <summary>
	/// Caches profiles parsed from loaded score pages, and LoadUsers answers only from this cache
	/// and the local user.
	/// </summary>
	private List<UserProfile> _users = new List<UserProfile>();
	public List<Achievement> _achievements=new List<Achievement>();
	/// <summary>
	/// Static, so every instance shares one local user. The localUser getter creates it lazily,
	/// while Authenticate's callbacks write to this field directly.
	/// </summary>
	private static ScoreoidLocalUser _localUser;
	public Texture2D _defaultTexture;

	
	
	#region Priavte Method	
	/// <summary>
	/// The PlayerPrefs platform is authenticated first with no callback, and the achievement list
	/// is reset to zero progress before remote data is applied. A saved key reuses the stored
	/// player id. If there is no key or the lookup returns null, a name such as Player542 is tried
	/// instead, because Random.Range with int bounds gives 100 to 998.
	/// </summary>
	void ISocialPlatform.Authenticate(ILocalUser user, Action<bool> callback) {
		((ISocialPlatform)Singleton<PPrefsSocialPlatform>.Instance).Authenticate(user,null);
		
		buildAchievementFromDescription();
		
		if(PlayerPrefs.HasKey("ScoreoidAuthentication")){
			string authstr = PlayerPrefs.GetString("ScoreoidAuthentication");
			API.getPlayer(authstr,(Hashtable userData)=>{
				if(userData == null){
					DecideUserName("Player"+UnityEngine.Random.Range(100,999) , callback);
				}
				else{
					_localUser.setData(userData);
					applyFromHashtable(_localUser["achievements"] as string);
					Platform.SafeCallback(callback,true);
					SyncLocalData();
				}
			});
		}
		else{
			DecideUserName("Player"+UnityEngine.Random.Range(100,999) , callback);
		}
		
	}
	
	bool ISocialPlatform.GetLoading(ILeaderboard board) {
		if(!VerifyUser()){

			return false;
		}

		return ((Leaderboard)board).loading;
	}
	
	void ISocialPlatform.LoadFriends(ILocalUser user, Action<bool> callback) {
		Debug.LogWarning("Friends is not implemented");
	}
	
	void ISocialPlatform.LoadScores(ILeaderboard board, Action<bool> callback) {
		if(!VerifyUser()){
			return;
		}
		InternalLoadScores(board,callback);
	}
	
	public ILocalUser localUser{
		get{
			if(_localUser == null){
				_localUser =new ScoreoidLocalUser();
			}
			return _localUser;
		}
	}
	
	public IAchievement CreateAchievement() {
		return new Achievement();
	}
	
	public ILeaderboard CreateLeaderboard() {
		
		return new Leaderboard();
	}
	
	public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback){
		if(!VerifyUser()){
			return;
		}
		Platform.SafeCallback(callback,Platform.achievements.ToArray());
	}
	#endregion
	/*------------------------------------------------------------------------*/
	#region ACHIEVMENTS	
	//Create Achievment 
	//jsonstring
	private string achievementToJson(){
		// Builds the remote achievements value. For example, ids a1 at 0.5 and a2 at 1 give a
		// two-entry table.
		Hashtable table = new Hashtable();		
		foreach(Achievement a in _achievements){
			table[a.id] = a.percentCompleted;
		}
		return table.toJson();
	}
	
	private void buildAchievementFromDescription(){
		// Clearing first makes a repeated Authenticate rebuild the list rather than append
		// duplicates.
		_achievements.Clear();
		foreach(AchievementDescription d in Platform.achievements){
			Achievement a =new Achievement();
			a.id = d.id;
			a.percentCompleted = 0;
			a.SetHidden(d.hidden);
			_achievements.Add(a);
		}
	}
	
	//from JsonString
	private void applyFromHashtable(string jsonStr){
		// A null or non-object string leaves progress unchanged. Stored values are cast to Double,
		// and 1.0 or more also marks the achievement completed.
		Hashtable table = MiniJSON.jsonDecode(jsonStr) as Hashtable;
		if(table == null){
			return;
		}
		foreach(Achievement a in _achievements){
			if(table.ContainsKey(a.id)){
				a.percentCompleted =(Double)table[a.id];
				if(a.percentCompleted >= 1.0){
					a.SetCompleted(true);
				}
			}
			else{
				Debug.LogWarning("AchievementID Not Found : "+a.id);
			}
		}
	}
	
	public void ReportProgress(string id, double progress, Action<bool> callback) {
		
		// The PlayerPrefs platform also gets the write while no online sync is pending. Progress
		// never goes backwards. If 0.8 is stored and 0.5 is reported, the call succeeds at once
		// with no request. If 1.0 is reported, the achievement is marked completed and the whole
		// achievements JSON is uploaded.
		if(!Singleton<PPrefsSocialPlatform>.Instance.NeedsOnlineSync){
			Singleton<PPrefsSocialPlatform>.Instance.ReportProgress(id,progress,null);
		}
		if(!VerifyUser()){
			return;
		}
		foreach(Achievement a in _achievements){
			if(a.id == id && a.percentCompleted > progress){
				Platform.SafeCallback(callback,true);
				return;
			}
			if(a.id == id && a.percentCompleted <= progress)
			{
				if(progress >=1.0){
					a.SetCompleted(true);
				}
				a.SetLastReportedDate(DateTime.Now);
				a.percentCompleted = progress;
				
				API.updatePlayerField(localUser.id,"achievements",achievementToJson(),callback);
				return;
			}
		}
		Debug.LogError("Achievement ID not found :"+id);
		Platform.SafeCallback(callback,false);
	}
	
	public void ReportScore(long score, string board, Action<bool> callback) {
		if(!Singleton<PPrefsSocialPlatform>.Instance.NeedsOnlineSync){
			Singleton<PPrefsSocialPlatform>.Instance.ReportScore(score,board,null);
		}
		if(!VerifyUser()){
			return;
		}
		if(GetBoardByID(board) == null){
			Debug.LogWarning("Leaderboard("+board+") Not Found In PlatformInfo");
			Platform.SafeCallback(callback,false);
			return;
		}
		// The score is sent under the board's index as a string, together with the device
		// operating system. The check above ensures the id exists, so the index points at that
		// board.
		API.createScore(localUser.id,GetBoardIndexByID(board).ToString(),score, UnityEngine.SystemInfo.operatingSystem,callback);
	}
	
	public void LoadAchievements (Action<IAchievement[]> callback){
		if(!VerifyUser()){
			return;
		}
		Platform.SafeCallback(callback,_achievements.ToArray());
	}
	


	/// <summary>
	/// Queries the top 25 all-time global scores, and the callback gets null on failure.
	/// </summary>
	public void LoadScores (string leaderboardID, Action<IScore[]> callback){
		if(!VerifyUser()){
			return;
		}
		Leaderboard lb = new Leaderboard();
		lb.id = leaderboardID;
		lb.userScope = UserScope.Global;
		lb.range = new Range(1,25);
		lb.timeScope = TimeScope.AllTime;
		InternalLoadScores(lb,(bool success)=>{
			if(success){
				Platform.SafeCallback(callback,lb.scores);
			}
			else{
				Platform.SafeCallback(callback,null);
			}
		});
	}
	#endregion
	/*------------------------------------------------------------------------*/

	
	
	
	
	//Load User Profile 
	//
	#region USER
	private void DecideUserName(string newUsername,Action<bool> callback){
		// Finds a usable name recursively. An unknown name is created with the current achievement
		// JSON and then fetched again. A known name is accepted only when its unique_id equals
		// this device's identifier; otherwise a digit from 0 to 8 is appended and the lookup
		// repeats, so Player542 may become Player5427. Saving the id to PlayerPrefs lets the next
		// Authenticate skip this step.
		API.getPlayer(newUsername,delegate(Hashtable userData){
			if(userData == null){
				API.createPlayer(newUsername , UnityEngine.SystemInfo.operatingSystem, achievementToJson(),(bool success)=>{
					if(success){
						API.getPlayer(newUsername,delegate(Hashtable userData2){
							_localUser.setData(userData2);
							applyFromHashtable(_localUser["achievements"] as string);
							Platform.SafeCallback(callback,true);
							SyncLocalData();
							PlayerPrefs.SetString("ScoreoidAuthentication",localUser.id);
						});
					}
					else{
						Platform.SafeCallback(callback,false);
						return;
					}
				});
				return;
			}
			else{//OK
				Debug.Log("check unique_id : Received("+userData["unique_id"]+")  System("+UnityEngine.SystemInfo.deviceUniqueIdentifier+")");
				if(userData["unique_id"].Equals(UnityEngine.SystemInfo.deviceUniqueIdentifier)){
					_localUser.setData(userData);
					applyFromHashtable(_localUser["achievements"] as string);
					Platform.SafeCallback(callback,true);	
					PlayerPrefs.SetString("ScoreoidAuthentication",localUser.id);
					SyncLocalData();
				}					
				else{
					System.Random _rng = new System.Random();
					DecideUserName(newUsername+_rng.Next(0,9),callback);
					return;
				}
			
			}
			
		});
		
		
		
	}
	
	//Parse UserProfile from JSON
	private UserProfile ParseUser(Hashtable userHash){
		
		UserProfile up = new UserProfile();
		// first_name holds the display name Base64-encoded in UTF-16 (Encoding.Unicode), and
		// username becomes the profile id.
		string name = (string)userHash["first_name"];
		name = name.Base64Decode(Encoding.Unicode);
		up.SetUserName(name);
		up.SetUserID((string)userHash["username"]);
		return up;
	}
	#endregion
	/*------------------------------------------------------------------------*/
	
	
	#region Scores
	//Parse Score
	private Score ParseScore(Hashtable scoreHash,string userID){
		// Score and difficulty stay 0 when their strings do not parse, but DateTime.Parse throws
		// on a bad created date. Difficulty is the leaderboard index, and it picks both the suffix
		// and the board id.
		long value = 0;
		int difficulty = 0;
		long.TryParse((string)scoreHash["score"],out value);
		
		DateTime date = DateTime.Parse((string)scoreHash["created"]);
		
		int.TryParse((string)scoreHash["difficulty"],out difficulty);
		
 		
		string formattedValue = string.Format("{0:N0} ",value);
		// Only values above 1 take the plural suffix. For example, 1500 formats as "1,500 " plus
		// the plural suffix, while 0 and 1 use the single suffix.
		if(value > 1){
			formattedValue+= (string)Platform.Info.leaderboards[difficulty].scoreSuffix_plural;
		}else{
			formattedValue+= (string)Platform.Info.leaderboards[difficulty].scoreSuffix_single;
		}			
		
		return new Score(GetBoardByIndex(difficulty).id, value, userID, date, formattedValue, 1);
	}
	
	//LoadScore(내부 처리용)
	private void InternalLoadScores (ILeaderboard board,Action<bool> callback){
		Leaderboard cbAsInternalBoard = (Leaderboard)board;
		Leaderboard currentBoard = GetBoardByID(cbAsInternalBoard.id);
		if(currentBoard == null){
			Debug.LogWarning("Leaderboard("+board.id+") Not Found In PlatformInfo");
			Platform.SafeCallback(callback,false);
			return;
		}
		// Runs as a coroutine on TaskManager, because loading chains several asynchronous
		// requests.
		TaskManager.Instance.StartCoroutine(coInternalLoadScores(cbAsInternalBoard,currentBoard,callback));
		
	}
	
	private IEnumerator coInternalLoadScores(Leaderboard current,Leaderboard template,Action<bool> callback){
		//Set Date Range for query String
		string start_date=null,end_date=null;
		// Dates are UTC days. Today queries one day, Week runs from seven days ago to today, and
		// AllTime leaves both dates null.
		DateTime time =DateTime.UtcNow;
		switch(current.timeScope){
			case TimeScope.Today:
				start_date = time.ToString("yyyy-MM-dd");
				end_date = time.ToString("yyyy-MM-dd");
				break;
			case TimeScope.Week:
				end_date = time.ToString("yyyy-MM-dd");
				TimeSpan timespan = new TimeSpan(7,0,0,0);
				time = time.Subtract(timespan);
				start_date = time.ToString("yyyy-MM-dd");
				break;
			case TimeScope.AllTime:
			default:
				break;
		}
		
		bool result = true;
		bool done = false;
		
		//get ranking count (paging)
		API.countBestScores(GetBoardIndexByID(current.id).ToString(),start_date,end_date,(uint count)=>{
			current.SetMaxRange(count);
			done = true;
		});
		while(!done){
			yield return true;
		}
		
		//get BestScores		
		if(current.range.count != 0){
			done = false;
			API.getBestScores(GetBoardIndexByID(current.id).ToString(),current.range.from - 1, current.range.count,start_date,end_date,(ArrayList obj)=>{
				done = true;
				if(obj == null){
					result = false;
				}
				else{
					List<Score> scores = new List<Score>();
					foreach(Hashtable r in obj){
						Hashtable u = r["Player"] as Hashtable;
						UserProfile tmpUser = ParseUser(u);
						_users.RemoveAll(x => x.id == tmpUser.id);
						_users.Add(tmpUser);
						Hashtable s = r["Score"] as Hashtable;
						Score tmpScore = ParseScore(s,tmpUser.id);
						
						scores.Add (tmpScore);
					}
					
					for(int i=0; i<scores.Count; ++i){
						scores[i].SetRank(i + current.range.from);
					}
					current.SetScores(scores.ToArray());					
				}
			});
			while(!done){
				yield return true;
			}
		}
		//get My Scores
		if(!SetLocalPlayerScore(current)){
			done = false;
			// 없으면 강제로 새로 조회
			// getPlayerScore
			API.getPlayerScores(localUser.id,GetBoardIndexByID(current.id).ToString(),start_date,end_date,(ArrayList obj)=>{
				if(obj != null){
					//Parsing
					Hashtable s = obj[0] as Hashtable;
					Hashtable sc = s["Score"] as Hashtable;
					Score tmpScore = ParseScore(sc,localUser.id);
					tmpScore.SetRank(-1); //Ranking is Unknown.
					current.SetLocalUserScore(tmpScore);
					
				}
				else{
					
					current.localUserScore.leaderboardID = current.id;
				}
				done = true;
			});	
			
			while(!done){
				yield return true;
			}
		}
		current.SetTitle( template.title );
		
		Platform.SafeCallback(callback,result);
	}
	
	
	#endregion
	/*------------------------------------------------------------------------*/
	
	#region UTIL
	
	private bool VerifyUser () {
		
		if(!localUser.authenticated){
			Debug.LogError("Must authenticated First");
			return false;
		}
		return true;
	}
	
	
	public void SyncLocalData(){
		// Runs only while a sync is pending. Every saved achievement and score list is re-reported
		// online with no callbacks, and then the flag is cleared. While the flag is still set,
		// ReportProgress and ReportScore skip their PlayerPrefs write, so offline data is not
		// written back.
		if(Singleton<PPrefsSocialPlatform>.Instance.NeedsOnlineSync){
			Debug.Log("SyncLocalData - sync start");
			PlayerPrefsSerializer.handleNonSerializable = true;
			foreach(AchievementDescription d in Platform.achievements){
				if(PlayerPrefs.HasKey("achieve_"+d.id)){
					Achievement ach = PlayerPrefsSerializer.Load<Achievement>("achieve_"+d.id);
					ReportProgress(ach.id,ach.percentCompleted,null);
				}
			}
			
			foreach(Leaderboard l in Platform.leaderboards){
				if(PlayerPrefs.HasKey("scores_"+l.id)){
					Score[] arrScore = PlayerPrefsSerializer.Load<UnityEngine.SocialPlatforms.Impl.Score[]>("scores_"+l.id);
					foreach(Score s in arrScore){
						ReportScore(s.value,s.leaderboardID,null);
					}
				}
			}
			Singleton<PPrefsSocialPlatform>.Instance.NeedsOnlineSync=false;
			Debug.Log("SyncLocalData - sync Done!");
			
		}
	}
	
	private Texture2D CreateDummyTexture (int width, int height) {
		Texture2D tex = new Texture2D(width,height);
		for(int j=0; j<height; ++j) {
			for(int i=0; i<width; ++i) {
				// i & j is never negative, so a pixel is gray when its coordinates share no set
				// bit: (1,2) is gray and (3,1) is white.
				Color col = ((i & j) <=0) ? Color.gray : Color.white;
				tex.SetPixel(i,j,col);
			}
		}
		tex.Apply();
		return tex;
	}
	
	private void SortScores (Leaderboard board) {
		List<Score> scores = new List<Score>((Score[])board.scores);
		// Sorts by value from highest to lowest and renumbers ranks from 1.
		scores.Sort((Score s1, Score s2)=>{ return s2.value.CompareTo(s1.value); });
		for(int i=0; i<scores.Count; ++i){
			scores[i].SetRank(i+1);
		}
		board.SetScores(scores.ToArray());
	}
	
	private bool SetLocalPlayerScore(Leaderboard board){
		IScore[] scores = board.scores;
		
		
		for(int i=0; i<scores.Length; ++i) {
			var s = (Score)scores[i];
			// Matches only scores already on the loaded page. Returning true tells the loader it
			// need not fetch the player's own score.
			if(s.userID == localUser.id) {
				board.SetLocalUserScore(s);
				return true;
			}
		}
		return false;
	}
	
	private Leaderboard GetBoardByID(string lbid){
		for(int i =0; i<Platform.leaderboards.Count;++i){
			if(Platform.leaderboards[i].id == lbid){
				return Platform.leaderboards[i];
			}
		}
		return null;
	}
	
	private int GetBoardIndexByID(string lbid){
		for(int i =0; i<Platform.leaderboards.Count;++i){
			if(Platform.leaderboards[i].id == lbid){
				return i;
			}
		}
		// An unknown id yields 0, which is the first board's index. ReportScore and
		// InternalLoadScores check the id with GetBoardByID before using this.
		return 0;
	}
	
	private Leaderboard GetBoardByIndex(int index){
		
		if(index < 0 || index >= Platform.leaderboards.Count){
			return null;
		}
		return Platform.leaderboards[index];
	}
	
	#endregion
	
	
	
	
	public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) {
		List<UserProfile> validUsers = new List<UserProfile>();
		if(!VerifyUser()){
			return;
		}
		
		// One requested id can match both a cached profile and the local user, and each match is
		// added, so the result can hold more entries than userIDs.
		for(int i=0; i<userIDs.Length; ++i) {
			string userID = userIDs[i];
			foreach(var u in _users) {
				if(u.id == userID) {
					validUsers.Add(u);
				}
			}
			
			if(localUser.id == userID) {
				validUsers.Add((UserProfile)localUser);
			}
		}
		Platform.SafeCallback(callback,validUsers.ToArray());
	}
	
	
	public void ShowAchievementsUI (){
		PlatformUI.Instance.ShowAchievementUI(null);
	}
	
	public void ShowLeaderboardUI (){
		PlatformUI.Instance.ShowLeaderboardUI(null);
	}
}
}
