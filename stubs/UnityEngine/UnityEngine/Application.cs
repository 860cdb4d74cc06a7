// Stand-in for Unity's Application, Screen and SystemInfo: an Android phone with a 960 x 640 landscape screen.
using System;
using System.IO;
namespace UnityEngine {
public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor = 7, IPhonePlayer, Android = 11 }
public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
public static class Application {
	public static RuntimePlatform platform => RuntimePlatform.Android;
	public static bool isEditor => false;
	public static bool isPlaying => true;
	public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
	public static string persistentDataPath {
		get {
			var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
			if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "save");
			Directory.CreateDirectory(p);
			return p;
		}
	}
	public static string dataPath => AppContext.BaseDirectory;
	public static string loadedLevelName => Engine.loadedLevel;
	public static int targetFrameRate { get; set; } = 30;
	public static bool runInBackground { get; set; }
	public static void LoadLevel(string name) => Engine.pendingLevel = name;
	public static void Quit() => Engine.quitRequested = true;
	public static void OpenURL(string url) => Debug.Log("OPENURL " + url);
}
public static class Screen {
	public static int width => 960;
	public static int height => 640;
	public static float dpi => 240;
	public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	public static bool autorotateToLandscapeLeft { get; set; } = true;
	public static bool autorotateToLandscapeRight { get; set; } = true;
	public static bool autorotateToPortrait { get; set; }
	public static bool autorotateToPortraitUpsideDown { get; set; }
	public static int sleepTimeout { get; set; }
}
public static class SystemInfo {
	public static string deviceName => "StandInPhone";
	public static string deviceModel => "StandIn Android Phone";
	public static string deviceUniqueIdentifier => "0123456789abcdef0123456789abcdef";
	public static string operatingSystem => "Android OS 2.3.3 / API-10";
}
}
