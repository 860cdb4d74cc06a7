/*
 * Talks to the remote score service over HTTP. Most public methods fill a Hashtable of parameters
 * and pass it to Call. Call runs coCall as a coroutine on the TaskManager singleton. coCall
 * form-encodes the parameters after the shared key, game and JSON prefix, POSTs them to the
 * service URL plus the method name, and decodes the JSON reply. Each public method turns that
 * reply into a bool, table, list or count. It passes the result through Platform.SafeCallback and
 * falls back to false, null or 0 when the reply is missing or has another shape. Results arrive on
 * later frames, never during the call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.SocialPlatforms.Scoreoid
{
	public static class API
	{
		/// <summary>
		/// This initializer runs before the static constructor body, so the URL is set before any
		/// request is built.
		/// </summary>
		static string apiPrefix = PriveLio.Platform.Info.scoreoidURL;
		static string 	apiKey;
		static string 	gameID;
		static string 	defaultPostData;
		
		static API()
		{
			apiKey = PriveLio.Platform.Info.scoreoidAPI_KEY;
			gameID = PriveLio.Platform.Info.scoreoidGAME_ID;
			// Key and game ID are joined without escaping, and every request body starts with this
			// string.
			defaultPostData = "api_key=" + apiKey + "&game_id="+ gameID + "&response=JSON";
		}


		static IEnumerator coCall(string API, Hashtable parms, Action<object> response)
		{
			Debug.Log("call " + API + " with Params");
			foreach(DictionaryEntry e in parms)
			{
				Debug.Log("  > " + e.Key + "  :  " + e.Value);
			}
		
			
			StringBuilder postdata = new StringBuilder(defaultPostData, 1024);
			foreach(DictionaryEntry entry in parms)
			{
				// Values go through Convert.ToString and are percent-escaped, but keys are not; a
				// score of 1200 adds "&score=1200" and a username "a b" adds "&username=a%20b".
				postdata.AppendFormat("&{0}={1}", entry.Key, Uri.EscapeDataString(Convert.ToString(entry.Value)));
			}

			HTTP.Request request = new HTTP.Request("POST", apiPrefix + API, Encoding.UTF8.GetBytes(postdata.ToString()));
			request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
			request.Send();

			while(!request.isDone) yield return 0;
			
			// A null response means the request itself failed, so the callback gets null, the same
			// as a decode failure.
			if( request.response == null )
			{
				Debug.LogError(request.exception);
				response(null);
			}
			else
			{
				Debug.Log("Response : " + request.response.Text);
				// MiniJSON reports success through shared static state, so the check must come
				// right after this decode.
				object result = MiniJSON.jsonDecode(request.response.Text);

				/// if http request successful, check json.
				if (!MiniJSON.lastDecodeSuccessful())
				{
					Debug.LogError("Scoreoid.API response json decode fail : " + MiniJSON.getLastErrorIndex() + "\n" + MiniJSON.getLastErrorSnippet());
					response(null);
				}
				else
				{
					response(result);
				}
			}
		}
		
		
		static void Call(string API, Hashtable parms, Action<object> response)
		{
			// A static class cannot start coroutines, so the singleton's StartCoroutine drives the
			// request across frames.
			AutoActivatorSingleton<TaskManager>.Instance.StartCoroutine(coCall(API, parms, response));
		}
		
		
		//	@createPlayer --> success:boolean
		public static void createPlayer(string username, string platform, string achievements, Action<bool> response)
		{
			// The display name is sent Base64-encoded as UTF-16 in first_name, and
			// ScoreoidLocalUser decodes it with the same encoding, so the two must change
			// together.
			string encodedName = PriveLio.StringExt.Base64Encode(username, System.Text.Encoding.Unicode);
			
			string apiName = "createPlayer";
			Hashtable parms = new Hashtable();
			parms.Add("username", username);
			parms.Add("first_name", encodedName);
			parms.Add("platform", platform);
			parms.Add("unique_id", SystemInfo.deviceUniqueIdentifier);
			parms.Add("achievements", achievements);
			Call(apiName, parms,
			     delegate(object res)
			{
				if (res is Hashtable)
				{
					// Success depends only on the key being present in the reply, not on its
					// value.
					PriveLio.Platform.SafeCallback(response,   ((Hashtable)res).ContainsKey("success") );
				}
				else
				{
					PriveLio.Platform.SafeCallback(response,  false);
				}
			});
		}
		
		//	@getPlayer --> Player:PlayerObj
		public static void getPlayer(string username , Action<Hashtable> response)
		{
			string apiName = "getPlayer";
			Hashtable parms = new Hashtable();
			parms.Add("username", username);
			
			Call(apiName, parms,
			     delegate(object res)
			{
				if (res is ArrayList)
				{
					ArrayList root = res as ArrayList;
					// Only the first element's Player table is used, and a missing Player entry
					// yields null.
					Hashtable item = root[0] as Hashtable;
					
					PriveLio.Platform.SafeCallback(response,    item["Player"] as Hashtable  );
				}
				else
				{
					PriveLio.Platform.SafeCallback(response,  null );
				}
			});
		}

		//	@isPlayerExist --> boolean
		//	true if player data exist
		public static void isPlayerExist(string username, Action<bool> response)
		{
			getPlayer(username,
			          delegate(Hashtable res)
			{
				// Any null from getPlayer reads as "does not exist", including network or decode
				// failures.
				PriveLio.Platform.SafeCallback(response,  !(res==null) );
			}
			);
		}
		
		//	@getPlayerScores --> [{id}]
		public static void getPlayerScores(string username, string leaderboard_id, string start_date, string end_date, Action<ArrayList> response)
		{
			string apiName = "getPlayerScores";
			Hashtable parms = new Hashtable();
			parms.Add("username", username);
			// The leaderboard ID travels as the difficulty parameter here and in every other score
			// call.
			parms.Add("difficulty", leaderboard_id);
			parms.Add("start_date", start_date);
			parms.Add("end_date", end_date);
			
			Call(apiName,parms, delegate(object res)
			{
				// A reply that is not a list reaches the callback as null.
				PriveLio.Platform.SafeCallback(response,     res as  ArrayList  );
			});
		}


		//  @updatePlayerField(username, @field, value) --> success(boolean)
		public static void updatePlayerField(string username, string field, string val, Action<bool> response)
		{
			string apiName = "updatePlayerField";
			Hashtable parms = new Hashtable();
			parms.Add("username", username);
			parms.Add("unique_id", SystemInfo.deviceUniqueIdentifier);
			parms.Add("field", field);
			parms.Add("value", val);

			Call(apiName, parms,
			     delegate(object res)
			{
				if (res is Hashtable)
				{
					PriveLio.Platform.SafeCallback(response,    ((Hashtable)res).ContainsKey("success") );
				}
				else
				{
					PriveLio.Platform.SafeCallback(response,  false);
				}
			});
		}


		//	@createScore --> success:boolean
		public static void createScore(string username, string leaderboard_id, long score, string platform, Action<bool> response)
		{
			string apiName = "createScore";
			Hashtable parms = new Hashtable();
			parms.Add("score", score);
			parms.Add("difficulty", leaderboard_id);
			parms.Add("username", username);
			parms.Add("unique_id", SystemInfo.deviceUniqueIdentifier);
			parms.Add("platform", platform);
			Call(apiName, parms,
			     delegate(object res){
				if( res is Hashtable )
				{				
					PriveLio.Platform.SafeCallback(response,     ((Hashtable)res).ContainsKey("success")  );
				}
				else
				{
					PriveLio.Platform.SafeCallback(response, false );
				}
			} );
		}
		
		//	@countBestScores --> best_scores:integer
		public static void countBestScores(string leaderboard_id, string start_date, string end_date, Action<uint> response)
		{
			string apiName = "countBestScores";
			Hashtable parms = new Hashtable();
			parms.Add("difficulty", leaderboard_id);
			parms.Add("start_date", start_date);
			parms.Add("end_date", end_date);
			Call(apiName,parms,
			     delegate(object res)
			{
				if( res is Hashtable )
				{				
					// The best_scores value may decode as text or a number; either "42" or 42
					// becomes 42u.
					uint cnt = System.Convert.ToUInt32(  ((Hashtable)res)["best_scores"]  );
					PriveLio.Platform.SafeCallback(response,  cnt );
				}
				else
				{
					PriveLio.Platform.SafeCallback(response, 0u );
				}
			});
		}
		
		//	@getBestScores --> [{best_scores}]
		public static void getBestScores(string leaderboard_id, int from, int count, string start_date, string end_date, Action<ArrayList> response)
		{
			string apiName = "getBestScores";
			Hashtable parms = new Hashtable();
			parms.Add("difficulty", leaderboard_id);
			parms.Add("order", "desc");
			parms.Add("order_by", "score");
			// The limit is "from,count", so from 10 and count 20 sends "10,20", applied after
			// sorting scores in descending order.
			parms.Add("limit", from + "," + count);
			parms.Add("start_date", start_date);
			parms.Add("end_date", end_date);
			Call(apiName,parms,
			     delegate(object res)
			{
				PriveLio.Platform.SafeCallback(response,    res as ArrayList  );
			});
		}
	}
}
