// Stand-in for the Unify-wiki PlayerPrefsSerializer: keeps Impl Score/Achievement values (one or an array) in a PlayerPrefs string, one escaped line of fields each.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public static class PlayerPrefsSerializer
{
	public static bool handleNonSerializable;
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	public static void Save(string key, object value)
	{
		var items = value is IEnumerable list ? list.Cast<object>() : new[] { value };
		PlayerPrefs.SetString(key, string.Join("\n", items.Select(Line)));
	}

	public static T Load<T>(string key)
	{
		string s = PlayerPrefs.GetString(key);
		var items = s.Length == 0 ? new object[0] : s.Split('\n').Select(Parse).ToArray();
		if (!typeof(T).IsArray) return items.Length > 0 ? (T)items[0] : default(T);
		var array = Array.CreateInstance(typeof(T).GetElementType(), items.Length);
		Array.Copy(items, array, items.Length);
		return (T)(object)array;
	}

	static string Line(object o)
	{
		object[] f;
		if (o is Score s) f = new object[] { "S", s.leaderboardID, s.value, s.userID, s.date.ToBinary(), s.formattedValue, s.rank };
		else if (o is Achievement a) f = new object[] { "A", a.id, a.percentCompleted.ToString("R", inv), a.completed, a.hidden, a.lastReportedDate.ToBinary() };
		else throw new ArgumentException("PlayerPrefsSerializer cannot save " + o);
		// "%" alone marks null; escaped text never is a lone "%".
		return string.Join("|", f.Select(v => v == null ? "%" : Uri.EscapeDataString(Convert.ToString(v, inv))));
	}

	static object Parse(string line)
	{
		var f = line.Split('|').Select(v => v == "%" ? null : Uri.UnescapeDataString(v)).ToArray();
		if (f[0] == "S")
			return new Score(f[1], long.Parse(f[2], inv), f[3], DateTime.FromBinary(long.Parse(f[4], inv)), f[5], int.Parse(f[6], inv));
		var a = new Achievement { id = f[1], percentCompleted = double.Parse(f[2], inv) };
		a.SetCompleted(bool.Parse(f[3]));
		a.SetHidden(bool.Parse(f[4]));
		a.SetLastReportedDate(DateTime.FromBinary(long.Parse(f[5], inv)));
		return a;
	}
}
