// Stand-in for Unity's Debug: one line per message on standard output.
using System;
namespace UnityEngine {
public static class Debug {
	static void Write(string s) { Console.Out.WriteLine(s); Console.Out.Flush(); }
	public static void Log(object message) => Write(message == null ? "Null" : message.ToString());
	public static void Log(object message, Object context) => Log(message);
	public static void LogWarning(object message) => Write("WARNING: " + message);
	public static void LogWarning(object message, Object context) => LogWarning(message);
	public static void LogError(object message) => Write("ERROR: " + message);
	public static void LogError(object message, Object context) => LogError(message);
	public static void LogException(Exception exception) => LogError(exception.GetType().Name + ": " + exception.Message);
	public static bool isDebugBuild => true;
	public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
	public static void DrawRay(Vector3 start, Vector3 dir, Color color = default) { }
}
}
