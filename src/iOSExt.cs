/*
 * Asks native iOS code whether music is playing and for the current locale ID. This runs only on
 * the iPhone player; other platforms get false or an empty string.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public static class iOSExt
{
	[DllImport ("__Internal")]
	private static extern bool _IsMusicPlaying();
	
	[DllImport ("__Internal")]
	private static extern string _iOSGetCurrentLocaleID();

	#region Public interface
	public static bool IsMusicPlaying()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ) return _IsMusicPlaying();
		
		return false;
	}
	
	public static string GetCurrentLocaleID()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ) return _iOSGetCurrentLocaleID();
		
		return string.Empty;
	}
	#endregion Public interface
}
