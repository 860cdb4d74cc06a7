/*
 * Holds one puzzle level: listBlock is a row-major grid of Coordinate.width by Coordinate.height
 * block values with row 0 at the bottom, and listHint lists moves as pairs of cell indices, x the
 * start and y the destination. Save writes the level as XML rows from the top row down plus
 * 1-based hint coordinates, the layout StageInfo.Load reads back. Normalize drops blocks downward
 * and IsValid rejects three equal blocks in a line.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Stage
{
	public string name;
	public int number;
	public List<int> listBlock;
	public List<Point> listHint;

	public Stage()
	{
		name = string.Empty;
		number = 0;
		listBlock = new List<int>();
		listHint = new List<Point>();
	}

	public Stage Clone()
	{
		Stage stage = new Stage();
		stage.name = name;
		stage.number = number;

		// Point is a struct, so the copied lists share no elements with this stage.
		stage.listBlock.AddRange(listBlock);
		stage.listHint.AddRange(listHint);

		return stage;
	}

	public void dump()
	{
		Debug.Log(string.Format("name: {0}, number: {1}", name, number));

		string str = "block: ";
		for (int i = 0; i < listBlock.Count; i++)
		{
			str += listBlock[i].ToString() + ", ";
		}
		Debug.Log(str);

		str = "hint: ";
		for (int i = 0; i < listHint.Count; i++)
		{
			str += listHint[i].ToString() + ", ";
		}
		Debug.Log(str);
	}

	public bool CheckHint(int index, Point point1, Point point2)
	{
		if (0 <= index && index < listHint.Count)
		{
			Point hint = listHint[index];
			// Hints match in either direction: a hint (12, 13) accepts points mapping to 12 and 13
			// in either order. An index outside listHint gives false.
			if (((hint.x == Coordinate.PuzzleToIndex(point1)) &&
			     (hint.y == Coordinate.PuzzleToIndex(point2))) ||
			    ((hint.y == Coordinate.PuzzleToIndex(point1)) &&
			     (hint.x == Coordinate.PuzzleToIndex(point2))))
			{
				return true;
			}
		}
		return false;
	}

	public XmlElement Save(XmlDocument doc, int number)
	{
		XmlElement classElement = doc.CreateElement("class");
		classElement.SetAttribute("name", "level");
		classElement.SetAttribute("number", number.ToString());
		// Rows are written from the top (j = height - 1) down with y = j + 1; a width-3 row
		// holding 1, 0, 2 becomes x="1,0,2".
		for (int j = Coordinate.height - 1; j >= 0; j--)
		{
			string str = string.Empty;
			for (int i = 0; i < Coordinate.width; i++)
			{
				if (0 != i)
				{
					str += ",";
				}
				str += listBlock[j * Coordinate.width + i].ToString();
			}
			
			XmlElement sub_class = doc.CreateElement("sub_class");
			sub_class.SetAttribute("y", (j + 1).ToString());
			sub_class.SetAttribute("x", str);
			
			classElement.AppendChild(sub_class);
		}
		for (int i = 0; i < listHint.Count; i++)
		{
			Point hint = listHint[i];
			
			XmlElement sub_class = doc.CreateElement("sub_class");
			sub_class.SetAttribute("order", (i + 1).ToString());
			
			Point start = Coordinate.IndexToPuzzle(hint.x);
			Point destination = Coordinate.IndexToPuzzle(hint.y);
			
			// Stored 0-based cell coordinates are written 1-based, and StageInfo.Load subtracts
			// the 1 again.
			sub_class.SetAttribute("start", string.Format("{0},{1}", start.x + 1, start.y + 1));
			sub_class.SetAttribute("destination", string.Format("{0},{1}", destination.x + 1, destination.y + 1));
			
			classElement.AppendChild(sub_class);
		}
		
		return classElement;
	}
	
	public void Save(string cityName)
	{
		System.DateTime now = System.DateTime.Now;
		string timeString = string.Format("{0:MMdd_HHmmss}", now);
		// The file name joins the city name, the level number and the current month, day and time
		// to the second, so each save makes a new file.
		string xmlFile = Application.persistentDataPath + "//" + cityName + "_" + number.ToString() + "_" + timeString + ".xml";

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(string.Format("<?xml version='1.0' ?> <{0}> </{0}>", cityName));
		
		XmlElement rootElement = doc.DocumentElement;
		
		XmlElement classElement = Save(doc, number);
		rootElement.AppendChild(classElement);
		doc.Save(xmlFile);
	}

	/// <summary>
	/// Applies gravity: each nonzero block drops down through empty (0) cells until it sits on
	/// another block or on row 0.
	/// </summary>
	public void Normalize()
	{
		int wMax = Coordinate.width;

		// Rows are scanned from 1 upward, so lower blocks settle before the ones above them fall.
		// Example for one column, bottom first, [0, 0, 5]: at h = 2 the 5 moves to row 1, then to
		// row 0, giving [5, 0, 0].
		for (int h = 1, hMax = Coordinate.height; h < hMax; h++)
		{
			for (int w = 0; w < wMax; w++)
			{
				if (0 != listBlock[w + h * wMax])
				{
					for (int j = h - 1; 0 <= j && 0 == listBlock[w + j * wMax]; j--)
					{
						listBlock[w + j * wMax] = listBlock[w + (j + 1) * wMax];
						listBlock[w + (j + 1) * wMax] = 0;
					}
				}
			}
		}
	}

	public bool IsValid()
	{
		int wMax = Coordinate.width;
		int hMax = Coordinate.height;

		// A run counts consecutive equal nonzero values; an empty cell resets it, and a third
		// equal value returns false. A row 2, 2, 2 fails, while 2, 2, 0, 2 passes.
		int near = 0;
		for (int h = 0; h < hMax; h++)
		{
			int count = 0;
			for (int w = 0; w < wMax; w++)
			{
				if (0 != listBlock[w + h * wMax])
				{
					if (near != listBlock[w + h * wMax])
					{
						near = listBlock[w + h * wMax];
						count = 1;
					}
					else
					{
						count++;
					}
					if (3 <= count)
					{
						return false;
					}
				}
				else
				{
					near = 0;
					count = 0;
				}
			}
		}

		near = 0;
		for (int w = 0; w < wMax; w++)
		{
			int count = 0;
			for (int h = 0; h < hMax; h++)
			{
				if (0 != listBlock[w + h * wMax])
				{
					if (near != listBlock[w + h * wMax])
					{
						near = listBlock[w + h * wMax];
						count = 1;
					}
					else
					{
						count++;
					}
					if (3 <= count)
					{
						return false;
					}
				}
				else
				{
					near = 0;
					count = 0;
				}
			}
		}
		return true;
	}
}
