/*
 * Reads and writes objects as XML through XmlSerializer. LoadTable reads a Resources text asset;
 * LoadRecord reads a file on disk and falls back to a ".bak" copy when reading or parsing fails;
 * SaveRecord writes the file and then copies it to that ".bak". Both loaders go through Load,
 * which hands back a new T for empty text or on a parse error.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class TableRecord
{
    public static void Swap<T>(ref T lhs, ref T rhs)
    {
        T temp = lhs;

        lhs = rhs;
        rhs = temp;
    }

	/// <summary>
	/// Returns false only when deserialization throws; null or empty text still counts as success
	/// and yields a new T.
	/// </summary>
	static bool Load<T>(string xmlData, ref T tables) where T : class, new()
	{
		if (null != xmlData && 0 < xmlData.Length)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));

			try
			{
				StringReader reader = new StringReader(xmlData);

				XmlTextReader xmlReader = new XmlTextReader(reader);
				// A null resolver keeps the reader from fetching external DTDs or entities.
				xmlReader.XmlResolver = null;

				tables = serializer.Deserialize(xmlReader) as T;
			}
			catch (Exception e)
			{
				Debug.Log("Load Exception " + e.Message.ToString());

				tables = new T();

				return false;
			}
		}
		else
		{
			tables = new T();
		}

		return true;
	}

	public static T LoadTable<T>(string xmlFile) where T : class, new()
	{
		string xmlData = string.Empty;

		TextAsset textAsset = (TextAsset)Resources.Load(xmlFile);
		if (null != textAsset)
		{
			xmlData = textAsset.text;
		}

		T tables = null;

		// The result is ignored, so a missing asset and bad XML both give a default T.
		Load<T>(xmlData, ref tables);

		return tables;
	}

    public static T LoadRecord<T>(string xmlFile) where T : class, new()
    {
        string xmlData = string.Empty;

        bool error = false;

        if (File.Exists(xmlFile))
        {
            try
            {
                // Closed also when reading throws, so the file is not left open.
                using (StreamReader streamReader = new StreamReader(xmlFile))
                {
                    xmlData = streamReader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                Debug.Log("LoadRecord Exception " + xmlFile + "  " + e.Message.ToString());

                error = true;
            }
        }

        T tables = null;

		if (!error && !Load<T>(xmlData, ref tables))
		{
			error = true;
		}

        // Each failure appends another suffix, e.g. save.xml, then save.xml.bak, then
        // save.xml.bak.bak, until a read succeeds; a missing file ends the chain with a default T.
        if (error)
        {
            return LoadRecord<T>(xmlFile + ".bak");
        }

        return tables;
    }

    public static bool SaveRecord<T>(string xmlFile, T records) where T : class, new()
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlSerializer serializer = new XmlSerializer(typeof(T));

        try
        {
            // Closed also when writing throws, so the file is not left open and locked.
            using (XmlTextWriter xmlTextWriter = new XmlTextWriter(xmlFile, null))
            {
                serializer.Serialize(xmlTextWriter, records);

                xmlDoc.Save(xmlTextWriter);
            }
        }
        catch (Exception e)
        {
            Debug.Log("SaveRecord Exception " + e.Message.ToString());

            return false;
        }

        // The copy runs only after a successful write, so the previous .bak survives a failed
        // save.
        if (File.Exists(xmlFile))
        {
            SaveBackup(xmlFile);
        }

        return true;
    }

    static void SaveBackup(string fileName)
    {
        try
        {
            File.Copy(fileName, fileName + ".bak", true);
        }
        catch (Exception e)
        {
            Debug.Log("SaveBackup Exception " + e.Message.ToString());
        }
    }
}
