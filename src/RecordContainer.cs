/*
 * Holds saved player data and reconciles it with static table data. Inventory items come from a
 * loaded table and a saved record file. InventoryRecords.Normalize rebuilds the saved list to
 * follow the table, so Load must read both before Normalize runs, and name lookups work only
 * afterwards. Stage progress is a RecordInfo of cities and per-stage records, normalized against
 * the StageContainer stage list when RecordContainer is created. Each container saves its records
 * as XML under the persistent data path.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("item")]
public class InventoryTable
{	
	public InventoryTable()
	{
	}
	[XmlAttribute("name")]
	public string name {get ; set ;}
	
	[XmlAttribute("type")]
	public int type {get ; set ;}
	
	[XmlAttribute("icon")]
	public string icon {get ; set ;}
	
	[XmlAttribute("count")]
	public int count {get ; set ;}
	
	[XmlAttribute("info")]
	public string info {get ; set ;}
	
	public void dump()
	{
		Debug.Log(string.Format("Dump InventoryTable : name({0})",name));
	}
}

/// <summary>
/// Saved state for one item. Only name and count are written; refer points at the matching table
/// row once Normalize has run.
/// </summary>
[XmlRoot("item")]
public class InventoryRecord
{	
	public InventoryRecord()
	{	
		name = string.Empty;
		count = 0;
		
		refer = null;
	}
	[XmlAttribute("name")]
	public string name {get ; set ;}
	
	[XmlAttribute("count")]
	public int count {get ; set ;}
	
	[XmlIgnoreAttribute()]
	public InventoryTable refer {get ; set ;}
	
	/// <summary>
	/// refer must be set first, because the table row's name overwrites the saved one.
	/// </summary>
	public void Normalize()
	{
		name = refer.name; 
	}
	
	public void dump()
	{
		Debug.Log(string.Format("Dump InventoryRecord : name({0}), count({1})",name,count));
	}
}

[XmlRoot("tables")]
public class InventoryTables
{	
	public InventoryTables()
	{
		list = new List<InventoryTable>();
	}
	[XmlArray("table")]
	[XmlArrayItem("item")]
	public List<InventoryTable> list {get ; set ;}
	
	public InventoryTable this[int nIndex]
	{
		get {
			return list[nIndex];
		}
	}
	
	public void dump()
	{
		Debug.Log(string.Format("Dump InventoryTables : list({0})",list.Count));
		for(int i = 0 ; i < list.Count ; i++ )
		{
			list[i].dump();
		}
	}
	
	/// <summary>
	/// Linear search that returns the first row with an equal name, or null. Null entries are
	/// skipped.
	/// </summary>
	public InventoryTable Find(string name)
	{
		return list.Find(delegate(InventoryTable item)  {
			
			if( item == null )
				return false;
			
			return ( name == item.name );
		});
	}
}

[XmlRoot("records")]
public class InventoryRecords
{	
	/// <summary>
	/// The last record changed by DoInventory, kept so that repeated calls on the same name skip
	/// the table lookup. Normalize clears it because the list is rebuilt.
	/// </summary>
	private InventoryRecord current;
	/// <summary>
	/// Maps item name to record. Only Normalize fills it, so the string indexer returns null for
	/// every name until Normalize has run.
	/// </summary>
	private Hashtable table = new Hashtable();
	
	public InventoryRecords()
	{		
		list = new List<InventoryRecord>();
	}
	
	[XmlArray("record")]
	[XmlArrayItem("item")]
	public List<InventoryRecord> list {get ; set ;}
	
	public InventoryRecord this[int nIndex]
	{
		get {
			return list[nIndex];
		}
	}
	public InventoryRecord this[string name]
	{
		get {
			
			if(name == null)
				return null;
			
			if(!table.ContainsKey(name))
				return null;
			
			return table[name] as InventoryRecord;
			
		}
	}
	
	/// <summary>
	/// Rebuilds list in table order. A saved record with the same name keeps its count, a table row
	/// with no saved record gets a new record starting at the table's count, and saved records with
	/// no table row are dropped. Example: table rows A (count 5) and B (count 0) with saved B=7 and
	/// C=2 give the list A=5, B=7.
	/// </summary>
	public void Normalize(InventoryTables tables)
	{	table.Clear();
		
		current = null;
		
		InventoryRecords newList = new InventoryRecords();
		for(int i = 0 ; i < tables.list.Count ; i++ )
		{
			InventoryTable t = tables.list[i];
			
			InventoryRecord r = list.Find(delegate(InventoryRecord item)  {
				if( item == null )
					return false;
				return ( t.name == item.name );
				}
			);
			
			if ( r == null )
			{
				r = new InventoryRecord();
				r.count = t.count;
			}
			
			r.refer = t;	
			r.Normalize();
			
			newList.list.Add(r);
			// Hashtable.Add throws on a duplicate key, so table names must be unique.
			table.Add(r.name,r);
		}		
		list.Clear();
		// The rebuilt records are copied back into the same list object, so anyone already holding
		// list sees the new contents.
		list.AddRange(newList.list);
		newList.list.Clear();
	}
	
	/// <summary>
	/// Empties the list only; the name table and current still refer to the old records.
	/// </summary>
	public void Release()
	{
		list.Clear();
	}

	public void dump()
	{
		Debug.Log(string.Format("Dump InventoryRecords : list({0})",list.Count));
		for(int i = 0 ; i < list.Count ; i++ )
		{
			list[i].dump();
		}
	}
	
	/// <summary>
	/// Adds count as given, so a negative value subtracts. Returns false and changes nothing when
	/// the name has no record.
	/// </summary>
	public bool DoInventory(string name,int count)
	{
		InventoryRecord r = null;
		if( current != null && current.name == name )
		{
			r = current;
		}
		else
		{
			r = this[name];	
		}
		
		if( r == null )
			return false;
		
		current = r;
		r.count += count;
		return true;
	}
	
	public void Save(string fileName)
	{
		TableRecord.SaveRecord<InventoryRecords>(fileName,this);
	}
}
public class InventoryContainer : Singleton<InventoryContainer>
{	
	/// <summary>
	/// Raised only after a successful DoInventory; a name with no record raises nothing.
	/// </summary>
	public static Action onChangeCount;
	
	public InventoryTables tables;
	public InventoryRecords records;
	string fileName = "inventory";
	
	public InventoryContainer()
	{
		Load();
	}
	
	void LoadPost()
	{
	}
	
	public bool DoInventory(string name,int count)
	{
		bool isChange = records.DoInventory(name,count);
		if (isChange && onChangeCount != null)
		{
			onChangeCount();
		}
		
		return isChange;
	}
	
	/// <summary>
	/// Tables come from a table resource and records from the persistent file. Normalize needs
	/// both, so this order matters.
	/// </summary>
	public void Load()
	{
		tables = TableRecord.LoadTable<InventoryTables>(fileName + "_tables");
		records = TableRecord.LoadRecord<InventoryRecords>(Application.persistentDataPath + "//" + fileName + "_records.xml");
		
		Normalize();
		LoadPost();
	}
	public void Save()
	{
		// Only the records are written; tables are never written back.
		TableRecord.SaveRecord<InventoryRecords>(Application.persistentDataPath + "//" + fileName + "_records.xml",records);
	}
	void Normalize()
	{
		records.Normalize(tables);
	}
	
	public void dump()
	{
		tables.dump();
		records.dump();
	}
}

/// <summary>
/// The saved settings (AppDocument.config).
/// </summary>
public class AppConfig
{
	[XmlAttribute("bgm")]
	public bool bgm = true;
	
	[XmlAttribute("sfx")]
	public bool sfx = true;
	
	[XmlAttribute("tip")]
	public bool tip = true;
	
	// Legacy hint count, copied once into the inventory by CoinController: the first-run hints.
	[XmlAttribute("hint")]
	public int hint = 3;
	
	[XmlAttribute("isCoinUpdate")]
	public bool isCoinUpdate = false;
	
	[XmlAttribute("isUpdateVer")]
	public int isUpdateVer = 0;
}

/// <summary>
/// One stage: locked, best stars 0..3 and whether its hint was bought.
/// </summary>
public class Record
{
	[XmlAttribute("locked")]
	public bool locked = true;
	
	[XmlAttribute("state")]
	public int state = 0;
	
	[XmlAttribute("hint")]
	public bool hint = false;
}

/// <summary>
/// The stage records of one city, in stage order.
/// </summary>
public class Records
{
	[XmlAttribute("name")]
	public string name = string.Empty;
	
	[XmlArray("stages")]
	[XmlArrayItem("stage")]
	public Record[] records = new Record[0];
	
	public int Count
	{
		get { return records.Length; }
	}
	
	/// <summary>
	/// True when every stage is locked, and also for a city with no stages.
	/// </summary>
	public bool IsLocked()
	{
		for (int i = 0; i < records.Length; i++)
		{
			if (!records[i].locked)
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Sum of best stars: states 3, 2 and 0 give 5.
	/// </summary>
	public int AchievementCount()
	{
		int count = 0;
		for (int i = 0; i < records.Length; i++)
		{
			count += records[i].state;
		}
		return count;
	}
	
	// tag is the 1-based stage number; null past the last stage.
	public Record GetRecordInfoByTagNum(int tag)
	{
		// tag must be at least 1; a tag of 0 or less indexes below the array and throws.
		if (tag > records.Length)
			return null;
		return records[tag - 1];
	}
}

[XmlRoot("records")]
public class RecordInfo
{
	public AppConfig config = new AppConfig();
	
	[XmlArray("cities")]
	[XmlArrayItem("city")]
	public Records[] cities = new Records[0];
	
	public Records GetCityInfo(int index)
	{
		return cities[index];
	}
	
	/// <summary>
	/// Returns the first city with exactly this name, or null.
	/// </summary>
	public Records GetCityInfo(string name)
	{
		for (int i = 0; i < cities.Length; i++)
		{
			if (cities[i].name == name)
				return cities[i];
		}
		return null;
	}
	
	/// <summary>
	/// Rebuilds the cities in the order of the stage data: saved records are kept by city name and
	/// stage position, missing ones added locked, unknown ones dropped. The first stage is always
	/// open, and so is every stage that follows a cleared one (also across cities).
	/// </summary>
	public void Normalize(List<StageInfo> infos)
	{
		// Worked case: with states 2, 0, 0 in the first city, stage one is unlocked, stage two is
		// unlocked because stage one has stars, and stage three keeps its saved lock. Nothing is
		// ever re-locked. Saved Record objects are reused, not copied, and saved stages past the
		// stage count are discarded.
		Records[] list = new Records[infos.Count];
		bool open = true;
		for (int i = 0; i < infos.Count; i++)
		{
			Records saved = GetCityInfo(infos[i].name);
			Records r = new Records();
			r.name = infos[i].name;
			r.records = new Record[infos[i].listStage.Count];
			for (int j = 0; j < r.records.Length; j++)
			{
				Record s = (saved != null && j < saved.records.Length) ? saved.records[j] : new Record();
				if (open)
					s.locked = false;
				open = s.state > 0;
				r.records[j] = s;
			}
			list[i] = r;
		}
		cities = list;
	}
}

public class RecordContainer : Singleton<RecordContainer>
{
	RecordInfo _info;
	string fileName = "stage";
	
	/// <summary>
	/// StageContainer must be ready here, because its stage list drives the normalization. The
	/// file's cities are put into that list's order before Info can be read.
	/// </summary>
	public RecordContainer()
	{
		_info = TableRecord.LoadRecord<RecordInfo>(Application.persistentDataPath + "//" + fileName + "_records.xml");
		_info.Normalize(Singleton<StageContainer>.Instance.ListInfo);
	}
	
	public RecordInfo Info
	{
		get { return _info; }
	}
	
	public void Save()
	{
		TableRecord.SaveRecord<RecordInfo>(Application.persistentDataPath + "//" + fileName + "_records.xml", _info);
	}
}
