// Stand-in for Unity's Debug: one line per message on standard output.
using System;
namespace UnityEngine {
public static class Debug {
	static void Write(string s) { Console.Out.WriteLine(s); Console.Out.Flush(); }
	public static void Log(object message) => Write(message == null ? "Null" : message.ToString());
	public static void LogWarning(object message) => Write("WARNING: " + message);
	public static void LogError(object message) => Write("ERROR: " + message);
}
}
