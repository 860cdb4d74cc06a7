// Saved records and tables: the backup fallback, inventory records against their tables and their change event.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class RecordTests
	{
		/// <summary>
		/// Records and Tables build lists from (name, count) pairs in the given order.
		/// </summary>
		static InventoryRecords Records(params (string name, int count)[] items)
		{
			var r = new InventoryRecords();
			foreach (var i in items) r.list.Add(new InventoryRecord { name = i.name, count = i.count });
			return r;
		}

		static InventoryTables Tables(params (string name, int count)[] items)
		{
			var t = new InventoryTables();
			foreach (var i in items) t.list.Add(new InventoryTable { name = i.name, count = i.count });
			return t;
		}

		[Fact]
		public void BrokenRecordFileFallsBackToItsBackup()
		{
			string file = Path.Combine(Application.persistentDataPath, Guid.NewGuid().ToString("N") + ".xml");
			// A file that does not exist loads as an empty list rather than failing.
			Assert.Empty(TableRecord.LoadRecord<InventoryRecords>(file).list);
			Assert.True(TableRecord.SaveRecord(file, Records(("Hints", 5))));
			// Truncated XML over the main file makes the load fall back to the ".bak" copy that
			// SaveRecord left.
			File.WriteAllText(file, "<records><record><item name=");
			Assert.Equal(5, TableRecord.LoadRecord<InventoryRecords>(file).list.Single().count);
			File.WriteAllText(file + ".bak", "broken");
			// With both files broken, the load gives an empty list.
			Assert.Empty(TableRecord.LoadRecord<InventoryRecords>(file).list);
		}

		[Fact]
		public void InventoryRecordsFollowTheirTables()
		{
			var r = Records(("Old", 7), ("Hints", 9));
			// Normalize puts the records in table order, drops "Old", keeps the record's 9 for
			// Hints over the table's 3, and takes money (0) and Refrigerants (20) from the table.
			r.Normalize(Tables(("money", 0), ("Hints", 3), ("Refrigerants", 20)));
			Assert.Equal(new[] { "money", "Hints", "Refrigerants" }, r.list.Select(i => i.name));
			Assert.Equal(new[] { 0, 9, 20 }, r.list.Select(i => i.count));
			Assert.Null(r["Old"]);
			Assert.Same(r.list[1], r["Hints"]);
		}

		[Fact]
		public void DoInventoryChangesKnownItemsOnly()
		{
			var r = Records(("Hints", 3));
			r.Normalize(Tables(("Hints", 0)));
			// The delta is added to the count: 3 - 1 = 2.
			Assert.True(r.DoInventory("Hints", -1));
			Assert.Equal(2, r["Hints"].count);
			// A name with no record is refused with false, and nothing is added.
			Assert.False(r.DoInventory("money", 1));
			r.Normalize(Tables(("money", 1)));	// drops Hints, the record used last
			Assert.False(r.DoInventory("Hints", 1));
			Assert.True(r.DoInventory("money", 1));
			Assert.Equal(2, r["money"].count);
		}

		[Fact]
		public void InventoryChangeNoLongerRedrawsADestroyedCoinController()
		{
			var go = new GameObject("CoinController");
			go.active = false;
			var coins = go.AddComponent<CoinController>();
			T Child<T>(string name) where T : Component
			{
				var c = new GameObject(name).AddComponent<T>();
				c.transform.parent = go.transform;
				return c;
			}
			coins._textGauge = Child<tk2dTextMesh>("textGauge");
			coins._textGauge.gameObject.AddComponent<SimpleAnimation>();
			coins._textCoin = Child<tk2dTextMesh>("textCoin");
			coins._textCoinCNT = Child<tk2dTextMesh>("textCoinCNT");
			coins._gaugeInfinite = Child<tk2dSprite>("gaugeInfinite");
			go.active = true;
			UnityEngine.Object.DestroyImmediate(go);	// as the scene is left
			coins._textCoin.text = "gone";
			// DoInventory still returns true, and the unchanged text shows that the destroyed
			// controller was not redrawn.
			Assert.True(Singleton<InventoryContainer>.Instance.DoInventory("Hints", 0));
			Assert.Equal("gone", coins._textCoin.text);
		}
	}
}
