using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
	/// <summary>
	/// Game money and inventory counts, kept in PlayerPrefs under "wallet" as "balance;id=count;...",
	/// and the non-consumable shop items had, under "walletHad" as "id;id;...".
	/// </summary>
	public class Wallet
	{
		static List<InventoryItem> _items = new List<InventoryItem>();
		public static Action<InventoryItem> itemGainCallback;
		static int _balance;
		static List<string> _had = new List<string>();

		// Whoever touches the wallet first brings up the platform, whose static constructor calls Load.
		static Wallet()
		{
			Platform.Init();
		}

		// What the wallet holds: a non-consumable only while its count is above zero.
		public static List<InventoryItem> inventory
		{
			get { return _items.FindAll(i => i.consumable || i.count > 0); }
		}

		public static int balance { get { return _balance; } }
		public static string balanceString { get { return _balance.ToString("N0"); } }

		public static void GainGameMoney(int amount)
		{
			_balance += amount;
		}

		public static void Gain(ShopItem item)
		{
			if (!item.consumable && !_had.Contains(item.id))
				_had.Add(item.id);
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

		public static bool IsHad(string shopItemId)
		{
			return _had.Contains(shopItemId);
		}

		public static void Load()
		{
			_items = new List<InventoryItem>(Platform.Info.inventoryItems);
			_had = new List<string>(PlayerPrefs.GetString("walletHad").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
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
			foreach (InventoryItem item in _items)
				s += ";" + item.id + "=" + item.count;
			PlayerPrefs.SetString("wallet", s);
			PlayerPrefs.SetString("walletHad", string.Join(";", _had.ToArray()));
		}

		static InventoryItem Get(string id)
		{
			InventoryItem item = _items.Find(i => i.id == id);
			if (item == null)
			{
				item = new InventoryItem();
				item.id = id;
				item.consumable = true;
				_items.Add(item);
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
