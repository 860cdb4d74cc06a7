using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// UI texts of the current locale from Resources/locale_strings.xml. An unknown key comes back unchanged.
/// </summary>
public static class Locale
{
	// One of LocaleString's field names: EN, KR, CNS, CNT, JP.
	public static string name = "EN";

	static Dictionary<string, string> _strings;

	public static string GetString(string key)
	{
		if (_strings == null)
			Load();
		string text;
		return _strings.TryGetValue(key, out text) ? text : key;
	}

	static void Load()
	{
		_strings = new Dictionary<string, string>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(((TextAsset)Resources.Load("locale_strings")).text);
		foreach (XmlElement s in doc.DocumentElement[name].GetElementsByTagName("s"))
			_strings[s.GetAttribute("k")] = s.InnerText;
	}
}
