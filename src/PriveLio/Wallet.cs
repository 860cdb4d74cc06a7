using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
	/// <summary>
	/// Game money and inventory counts, kept in PlayerPrefs under "wallet" as "balance;id=count;...".
	/// </summary>
	public class Wallet
	{
		public static List<InventoryItem> inventory = new List<InventoryItem>();
		public static Action<InventoryItem> itemGainCallback;
		static int _balance;

		// Whoever touches the wallet first brings up the platform, whose static constructor calls Load.
		static Wallet()
		{
			Platform.Init();
		}

		public static int balance { get { return _balance; } }
		public static string balanceString { get { return _balance.ToString("N0"); } }

		public static void GainGameMoney(int amount)
		{
			_balance += amount;
		}

		public static void Gain(ShopItem item)
		{
			if (item.gainID == "money")
			{
				GainGameMoney(item.gainCount);
				Notify(null);
			}
			else
				Gain(item.gainID, item.gainCount);
		}

		// Gaining the infinite count makes the item infinite; an infinite item stays so.
		public static void Gain(string id, int count)
		{
			InventoryItem item = Get(id);
			int infinite = AppDocument.Instance.infiniteGauge;
			if (!item.IsInfinite)
				item.count = count == infinite ? infinite : item.count + count;
			Notify(item);
		}

		public static void Use(string id, int count)
		{
			InventoryItem item = Get(id);
			if (!item.IsInfinite)
				item.count = Mathf.Max(0, item.count - count);
		}

		public static int GetItemCount(string id)
		{
			return Get(id).count;
		}

		public static void Load()
		{
			inventory = new List<InventoryItem>(Platform.Info.inventoryItems);
			_balance = 0;
			if (!PlayerPrefs.HasKey("wallet"))
				return;
			string[] parts = PlayerPrefs.GetString("wallet").Split(';');
			int.TryParse(parts[0], out _balance);
			for (int i = 1; i < parts.Length; ++i)
			{
				int eq = parts[i].LastIndexOf('=');
				int.TryParse(parts[i].Substring(eq + 1), out Get(parts[i].Substring(0, eq)).count);
			}
		}

		public static void Save()
		{
			string s = _balance.ToString();
			foreach (InventoryItem item in inventory)
				s += ";" + item.id + "=" + item.count;
			PlayerPrefs.SetString("wallet", s);
		}

		static InventoryItem Get(string id)
		{
			InventoryItem item = inventory.Find(i => i.id == id);
			if (item == null)
			{
				item = new InventoryItem();
				item.id = id;
				item.consumable = true;
				inventory.Add(item);
			}
			return item;
		}

		static void Notify(InventoryItem item)
		{
			if (itemGainCallback != null)
				itemGainCallback(item);
		}
	}
}
