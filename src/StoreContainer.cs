/*
 * Holds the store tables, loaded from the constructor by passing "store_tables" to
 * TableRecord.LoadTable, which reads it as a Resources asset.
 */
using UnityEngine;
using System.Xml.Serialization;

public class StoreContainer : Singleton<StoreContainer>
{
    public StoreTables tables;

    private string fileName = "store";

    public StoreContainer()
    {
        Load();
    }
    private void LoadPost()
    {
    }

    public void Load()
    {
        tables = TableRecord.LoadTable<StoreTables>(fileName + "_tables");

        LoadPost();
    }

    private void Normalize()
    {
    }

    public void dump()
    {
        tables.dump();
    }
}
