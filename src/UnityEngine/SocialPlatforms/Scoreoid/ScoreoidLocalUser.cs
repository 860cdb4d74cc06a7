/*
 * A local user built from a player table returned by getPlayer. setData decodes the UTF-16 Base64
 * first_name into the display name, uses username as the ID and marks the user authenticated. It
 * must run before the indexer, which returns raw fields or logs and returns null for absent keys.
 */
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;


namespace UnityEngine.SocialPlatforms.Scoreoid
{
	public class ScoreoidLocalUser : LocalUser
	{
		Hashtable _data;
		
		public ScoreoidLocalUser()
		{
		}
		
		public void setData(Hashtable data)
		{
			_data = data;
			
			string encodedName = _data["first_name"] as string;
			SetUserName( PriveLio.StringExt.Base64Decode(encodedName, System.Text.Encoding.Unicode) );
			SetUserID(_data["username"] as string);
			SetAuthenticated(true);
			SetUnderage(false);
		}
		
		
		public object this[string key]
		{
			get{
				if( _data.ContainsKey( key ) )
				{
					return _data[key];
				}
				else
				{
					Debug.LogError("ScoreoidLocalUser doesn't have data for Key :" + key);
					return null;
				}
			}
		}
	}
}
