// Stand-in for Unity's Application, Screen and SystemInfo: an Android phone with a 960 x 640 landscape screen.
using System;
using System.IO;
namespace UnityEngine {
public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight }
public static class Application {
	/// <summary>
	/// Always Android here, unlike Unity, which reports the platform actually running.
	/// </summary>
	public static RuntimePlatform platform => RuntimePlatform.Android;
	public static bool isEditor => false;
	public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
	public static string persistentDataPath {
		get {
			var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
			if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "save");
			Directory.CreateDirectory(p);
			return p;
		}
	}
	public static void LoadLevel(string name) => Engine.pendingLevel = name;
	/// <summary>
	/// Only sets a flag for the host loop to read, unlike Unity, which closes the player.
	/// </summary>
	public static void Quit() => Engine.quitRequested = true;
}
public static class Screen {
	public static int width => 960;
	public static int height => 640;
	public static ScreenOrientation orientation { get; } = ScreenOrientation.LandscapeLeft;
	public static bool autorotateToLandscapeLeft { get; } = true;
	public static bool autorotateToLandscapeRight { get; } = true;
}
public static class SystemInfo {
	public static string deviceName => "StandInPhone";
	public static string deviceUniqueIdentifier => "0123456789abcdef0123456789abcdef";
	public static string operatingSystem => "Android OS 2.3.3 / API-10";
}
}
