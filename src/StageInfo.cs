/*
 * Holds one city's levels, parsed from a text resource named after the city, with each class node
 * becoming a Stage numbered from 1. Load parses only once per instance, and Save writes all stages
 * back in the same layout to a file named after the city.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class StageInfo
{
	public string name;
	public List<Stage> listStage;
	public int number;
	
	private bool _complete;
	
	public StageInfo()
	{
		listStage = new List<Stage>();
	}
	
	public void dump()
	{
		for (int i = 0; i < listStage.Count; i++)
		{
			listStage[i].dump();
		}
	}
	
	public bool Load()
	{
		string cityName = name;
		
		if (_complete)
		{
			return false;
		}
		
		XmlDocument doc = new XmlDocument();
		
		TextAsset text = (TextAsset)Resources.Load(cityName);
		if (null == text)
		{
			return false;
		}
		
		// Set only once the resource is found, so a missing resource lets a later call try again,
		// while a loaded city is never parsed twice.
		_complete = true;
		
		doc.LoadXml(text.text);
		
		char[] charSeparatorsCommon = new char[] { ',' };
		
		XmlNodeList nodeLevels = doc.SelectNodes(cityName + "/class");
		int count = 1;
		foreach (XmlNode level in nodeLevels)
		{
			Stage stage = new Stage();
			stage.name = cityName;
			stage.number = count++;
			
			XmlNodeList nodeLevel = level.SelectNodes("sub_class");
			foreach (XmlNode item in nodeLevel)
			{
				if (null == item.Attributes["order"])
				{
					string xString = item.Attributes["x"].InnerText;
					string[] xSubString = xString.Split(charSeparatorsCommon);
					// Each row's values are prepended, and rows are stored top row first, so the
					// last row read ends up at the front as row 0; rows "3,4" then "1,2" give [1,
					// 2, 3, 4].
					for (int j = xSubString.Length - 1; 0 <= j; j--)
					{
						stage.listBlock.Insert(0, System.Convert.ToInt32(xSubString[j]));
					}
				}
				else
				{
					Point start, destination, hint;
					
					string origin = item.Attributes["start"].InnerText;
					string target = item.Attributes["destination"].InnerText;
					
					string[] originString = origin.Split(charSeparatorsCommon);
					// File coordinates are 1-based, so "2,3" becomes (1, 2).
					start.x = System.Convert.ToInt32(originString[0]) - 1;
					start.y = System.Convert.ToInt32(originString[1]) - 1;
					
					string[] targetString = target.Split(charSeparatorsCommon);
					destination.x = System.Convert.ToInt32(targetString[0]) - 1;
					destination.y = System.Convert.ToInt32(targetString[1]) - 1;
					
					// A hint must join neighbouring cells, at a Manhattan distance of 1; one that
					// does not is logged but still added.
					if ((Mathf.Abs(start.x - destination.x) + Mathf.Abs(start.y - destination.y)) != 1)
					{
						Debug.Log(string.Format("XML Hint Error : city({0})  name({1})  number({2})", cityName, stage.name, stage.number));
					}
					
					hint.x = Coordinate.PuzzleToIndex(start);
					hint.y = Coordinate.PuzzleToIndex(destination);
					
					stage.listHint.Add(hint);
				}
			}
			listStage.Add(stage);
		}
		
		return true;
	}

	public void Save()
	{
		string cityName = name;

		string xmlFile = Application.persistentDataPath + "//" + cityName + ".xml";
		
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(string.Format("<?xml version='1.0' ?> <{0}> </{0}>", cityName));
		XmlElement rootElement = doc.DocumentElement;
		
		for (int i = 0; i < listStage.Count; i++)
		{
			Stage stage = listStage[i];
			XmlElement classElement = stage.Save(doc, i + 1);
			rootElement.AppendChild(classElement);
		}
		
		doc.Save(xmlFile);
	}
}
