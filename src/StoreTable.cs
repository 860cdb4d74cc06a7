/*
 * Maps store items to and from XML: each StoreTable is an item element whose attributes hold its
 * fields and whose prices element lists price entries, and StoreTables wraps the items in a table
 * array under a tables root, with index access and lookups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("item")]
public class StoreTable
{
    [XmlAttribute("name")]
    public string name { get; set; }

    [XmlAttribute("type")]
    public int type { get; set; }

	[XmlAttribute("icon")]
	public string icon { get; set; }

	[XmlAttribute("item")]
	public string item { get; set; }

	[XmlAttribute("count")]
	public int count { get; set; }

	[XmlRoot("price")]
	public class Price
	{
		[XmlAttribute("name")]
		public string name { get; set; }

		[XmlAttribute("identifier")]
		public string identifier { get; set; }

		[XmlAttribute("price")]
		public int price { get; set; }

		[XmlAttribute("consumable")]
		public bool consumable { get; set; }
	}

	[XmlArray("prices")]
	[XmlArrayItem("price")]
	public List<Price> prices { get; set; }

	public void dump()
	{
		Debug.Log(String.Format("Dump StoreTable : name({0})", name));
	}
}

[XmlRoot("tables")]
public class StoreTables
{
    /// <summary>
    /// The list starts empty, so a new StoreTables, such as the default that TableRecord builds
    /// when loading fails, can be dumped or searched.
    /// </summary>
    public StoreTables()
    {
        list = new List<StoreTable>();
    }

    [XmlArray("table")]
    [XmlArrayItem("item")]
    public List<StoreTable> list { get; set; }

    public StoreTable this[int nIndex]
    {
        get
        {
            return list[nIndex];
        }
    }


    public void dump()
    {
        Debug.Log(String.Format("Dump StoreTables : list({0})", list.Count));

        for (int i = 0; i < list.Count; ++i)
        {
            list[i].dump();
        }
    }

    /// <summary>
    /// Returns the first item whose name equals the argument, or null when none does; null entries
    /// are skipped.
    /// </summary>
    public StoreTable Find(string name)
    {
        return list.Find(item =>
        {
            if (null == item)
            {
                return false;
            }

            return name == item.name;
        });
    }

	/// <summary>
	/// Matches the first item, in list order, that has any price whose identifier equals the
	/// argument, or returns null.
	/// </summary>
	public StoreTable FindWithIdentifier(string identifier)
	{
		return list.Find(item =>
		{
			if (null == item)
			{
				return false;
			}

			for (int i = 0; i < item.prices.Count; ++i)
			{
				if (item.prices[i].identifier == identifier)
				{
					return true;
				}
			}

			return false;
		});
	}
        
}
