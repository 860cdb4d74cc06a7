/*
 * Builds the list of cities once, when the singleton is created: it reads the "define" text
 * resource, makes a StageInfo for each define/city/city node, numbered from 1 in file order, and
 * loads each one's stages. Both indexers call Load again, which does nothing once a city has
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class StageContainer : Singleton<StageContainer>
{
	private string xmlFile;
	private List<StageInfo> _listInfo;
	
	public StageContainer()
	{
		_listInfo = new List<StageInfo>();
		
		xmlFile = "define";

		Load();
	}
	
	public StageInfo this[int index]
	{
		get
		{
			StageInfo info = _listInfo[index];
			info.Load();
			
			return info;
		}
	}
	
	public StageInfo this[string name]
	{
		get
		{
			// Names are compared exactly, and no match gives null.
			for (int i = 0; i < _listInfo.Count; i++)
			{
				StageInfo info = _listInfo[i];
				if (info.name == name)
				{
					info.Load();
					return info;
				}
			}
			return null;
		}
	}
	
	public List<StageInfo> ListInfo
	{
		get
		{
			return _listInfo;
		}
		set
		{
			_listInfo = value;
		}
	}
	
	void Load()
	{
		XmlDocument doc = new XmlDocument();
		Debug.Log("Start Load StageInfo");
		
		TextAsset text = (TextAsset)Resources.Load(xmlFile);
		// Without the resource the list stays empty.
		if (null == text)
		{
			return;
		}
		
		doc.LoadXml(text.text);
		
		XmlNodeList nodeCities = doc.SelectNodes("define/city/city");
		foreach (XmlNode city in nodeCities)
		{
			string cityName = city.Attributes["name"].InnerText;
			
			StageInfo info = new StageInfo();
			_listInfo.Add(info);
			info.name = cityName;
			info.number = _listInfo.Count;

			info.Load();
		}
	}
}
