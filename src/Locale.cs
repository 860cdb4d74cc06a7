using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// UI texts of the current locale from Resources/locale_strings.xml (one element per locale,
/// entries &lt;s k="key"&gt;text&lt;/s&gt;). An unknown key comes back unchanged.
/// </summary>
public static class Locale
{
	// One of LocaleString's field names: EN, KR, CNS, CNT, JP.
	public static string name = "EN";

	static Dictionary<string, string> _strings;
	static string _loaded;

	public static string GetString(string key)
	{
		if (key == null)
			return null;
		if (_loaded != name)
			Load();
		string text;
		return _strings.TryGetValue(key, out text) ? text : key;
	}

	static void Load()
	{
		_loaded = name;
		_strings = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("locale_strings") as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Locale : locale_strings not found");
			return;
		}
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(asset.text);
		XmlElement lang = doc.DocumentElement[name] ?? doc.DocumentElement["EN"];
		foreach (XmlNode node in lang.ChildNodes)
		{
			XmlElement s = node as XmlElement;
			if (s != null)
				_strings[s.GetAttribute("k")] = s.InnerText;
		}
	}
}
