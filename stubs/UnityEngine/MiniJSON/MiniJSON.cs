// Stand-in for prime31's MiniJSON: JSON text to Hashtable/ArrayList/double/string/bool/null and back, plus Hashtable.toJson().
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public static class MiniJSON
{
	static string text = "";
	static int pos, lastErrorIndex = -1;

	public static object jsonDecode(string json)
	{
		if (json == null) return null;
		text = json;
		pos = 0;
		lastErrorIndex = -1;
		bool ok = true;
		object v = Value(ref ok);
		Space();
		if (ok && pos == text.Length) return v;
		lastErrorIndex = pos;
		return null;
	}

	public static bool lastDecodeSuccessful() => lastErrorIndex == -1;
	public static int getLastErrorIndex() => lastErrorIndex;

	public static string getLastErrorSnippet()
	{
		if (lastErrorIndex == -1) return "";
		int from = Math.Max(0, lastErrorIndex - 5);
		return text.Substring(from, Math.Min(text.Length, lastErrorIndex + 15) - from);
	}

	static void Space() { while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++; }

	static bool Take(char c)
	{
		Space();
		if (pos >= text.Length || text[pos] != c) return false;
		pos++;
		return true;
	}

	static object Value(ref bool ok)
	{
		Space();
		if (pos >= text.Length) return ok = false;
		char c = text[pos];
		if (c == '{')
		{
			pos++;
			var table = new Hashtable();
			if (Take('}')) return table;
			do
			{
				Space();
				string key = pos < text.Length && text[pos] == '"' ? String(ref ok) : null;
				if (key == null || !Take(':')) return ok = false;
				table[key] = Value(ref ok);
				if (!ok) return null;
			} while (Take(','));
			return Take('}') ? table : (object)(ok = false);
		}
		if (c == '[')
		{
			pos++;
			var list = new ArrayList();
			if (Take(']')) return list;
			do
			{
				list.Add(Value(ref ok));
				if (!ok) return null;
			} while (Take(','));
			return Take(']') ? list : (object)(ok = false);
		}
		if (c == '"') return String(ref ok);
		if (c == '-' || char.IsDigit(c))
		{
			int start = pos;
			while (pos < text.Length && "0123456789+-.eE".IndexOf(text[pos]) >= 0) pos++;
			if (double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
			pos = start;
			return ok = false;
		}
		foreach (var (word, val) in new (string, object)[] { ("true", true), ("false", false), ("null", null) })
			if (string.CompareOrdinal(text, pos, word, 0, word.Length) == 0) { pos += word.Length; return val; }
		return ok = false;
	}

	static string String(ref bool ok)
	{
		var sb = new StringBuilder();
		for (pos++; pos < text.Length; pos++)
		{
			char c = text[pos];
			if (c == '"') { pos++; return sb.ToString(); }
			if (c != '\\') { sb.Append(c); continue; }
			if (++pos >= text.Length) break;
			c = text[pos];
			int k = "\"\\/bfnrt".IndexOf(c);
			if (k >= 0) sb.Append("\"\\/\b\f\n\r\t"[k]);
			else if (c == 'u' && pos + 4 < text.Length && int.TryParse(text.Substring(pos + 1, 4), NumberStyles.HexNumber, null, out int u)) { sb.Append((char)u); pos += 4; }
			else break;
		}
		ok = false;
		return null;
	}

	public static string jsonEncode(object json)
	{
		var sb = new StringBuilder();
		Encode(json, sb);
		return sb.ToString();
	}

	static void Encode(object v, StringBuilder sb)
	{
		switch (v)
		{
			case null: sb.Append("null"); break;
			case bool b: sb.Append(b ? "true" : "false"); break;
			case string s: Quote(s, sb); break;
			case IDictionary d:
				sb.Append('{');
				foreach (DictionaryEntry e in d)
				{
					if (sb[sb.Length - 1] != '{') sb.Append(',');
					Quote(e.Key.ToString(), sb);
					sb.Append(':');
					Encode(e.Value, sb);
				}
				sb.Append('}');
				break;
			case IList l:
				sb.Append('[');
				for (int i = 0; i < l.Count; i++) { if (i > 0) sb.Append(','); Encode(l[i], sb); }
				sb.Append(']');
				break;
			case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
			case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
			case IConvertible n when !(v is char) && !(v is DateTime): sb.Append(n.ToString(CultureInfo.InvariantCulture)); break;
			default: Quote(v.ToString(), sb); break;
		}
	}

	static void Quote(string s, StringBuilder sb)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			int k = "\"\\\b\f\n\r\t".IndexOf(c);
			if (k >= 0) sb.Append('\\').Append("\"\\bfnrt"[k]);
			else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		sb.Append('"');
	}
}

public static class MiniJsonExtensions
{
	public static string toJson(this Hashtable obj) => MiniJSON.jsonEncode(obj);
}
