// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: they print the Java calls asked of them.
using System;
using System.Linq;
namespace UnityEngine {
public class AndroidJavaObject : IDisposable {
	protected string className;
	protected AndroidJavaObject() { }
	static string Arg(object a) => a is string s ? "\"" + s + "\"" : a is AndroidJavaObject j ? j.className : a == null ? "null" : a.ToString();
	protected static void Print(string what, object[] args) => Debug.Log("JAVA " + what + "(" + string.Join(", ", (args ?? new object[0]).Select(Arg)) + ")");
	/// <summary>
	/// Only logs the call through Debug.Log, unlike Unity, which invokes the static Java method.
	/// </summary>
	public void CallStatic(string methodName, params object[] args) => Print(className + "." + methodName, args);
	public T GetStatic<T>(string fieldName) => Result<T>(className + "." + fieldName);
	static T Result<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { className = name } : default;
	public void Dispose() { }
}
public class AndroidJavaClass : AndroidJavaObject {
	public AndroidJavaClass(string className) { this.className = className; }
}
}
