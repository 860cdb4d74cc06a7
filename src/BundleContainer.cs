/*
 * Keeps a small settings record, a version string and a lite flag, in an XML file under the
 * persistent data path. The singleton loads it in its constructor, so records is set once the
 * instance exists; Save writes it back to the same path.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("records")]
public class BundleRecords
{
	/// <summary>
	/// XmlSerializer runs this constructor before it sets the attributes it finds, so any attribute
	/// missing from the file keeps these defaults.
	/// </summary>
	public BundleRecords()
	{
		version = "1.0.0";
		lite = true;
	}
	[XmlAttribute("version")]
	public string version { get; set; }
	[XmlAttribute("lite")]
	public bool lite { get; set; }
	public void dump()
	{
		Debug.Log(string.Format("Dump BundleRecord : version({0}), lite({1})",version,lite));
	}
}

public class BundleContainer : Singleton<BundleContainer>
{
	public BundleRecords records;
	string fileName = "bundle";

	
	public BundleContainer()
	{
		Load();
	}
	
	public void Load()
	{
		string persistentRecordPath = Application.persistentDataPath + "//" + fileName + "_records.xml";
		records = TableRecord.LoadRecord<BundleRecords>(persistentRecordPath);
	}
	public void Save()
	{
		string persistentRecordPath = Application.persistentDataPath + "//" + fileName + "_records.xml";
		TableRecord.SaveRecord<BundleRecords>(persistentRecordPath, records);
	}
	
	public void dump()
	{
		records.dump();
	}
}
