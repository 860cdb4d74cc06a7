// Stand-in for Unity's PlayerPrefs: a text file in Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
namespace UnityEngine {
public static class PlayerPrefs {
	static Dictionary<string, object> values;
	static string file;
	static Dictionary<string, object> Data {
		get {
			var f = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
			if (values != null && f == file) return values;
			file = f; values = new Dictionary<string, object>();
			if (File.Exists(f))
				foreach (var line in File.ReadAllLines(f, Encoding.UTF8)) {
					var p = line.Split('\t');
					if (p.Length != 3) continue;
					var k = Unescape(p[0]); var v = Unescape(p[2]);
					values[k] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
			return values;
		}
	}
	static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
	static string Unescape(string s) {
		var b = new StringBuilder();
		for (int i = 0; i < s.Length; i++) {
			if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
			char c = s[++i];
			b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
		}
		return b.ToString();
	}
	static void Set(string key, object v) { Data[key] = v; Save(); }
	public static void Save() {
		var b = new StringBuilder();
		foreach (var kv in Data) {
			string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
			b.Append(Escape(kv.Key)).Append('\t').Append(t).Append('\t').Append(Escape(System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
		}
		File.WriteAllText(file, b.ToString(), new UTF8Encoding(false));
	}
	public static bool HasKey(string key) => Data.ContainsKey(key);
	public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
	public static void SetString(string key, string value) => Set(key, value ?? "");
	public static void SetInt(string key, int value) => Set(key, value);
	public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
	public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
}
}
