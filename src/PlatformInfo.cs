/*
 * Singleton component holding platform settings: app name and icon, scoreoid keys, store options,
 * achievement and leaderboard definitions, and inventory and shop items. Its nested serializable
 * classes turn each entry into a Unity SocialPlatforms AchievementDescription or Leaderboard on
 * request. Lookup methods scan the item arrays for an id. It also tracks the last play time in
 * PlayerPrefs: Awake reads it back, and pausing or quitting writes the current UTC time and saves
 * the Wallet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.Impl;
using PriveLio;

public class PlatformInfo : AutoActivatorSingleton<PlatformInfo>
{
    [Serializable]
    public class SeAchievementDescription
    {
        public string id;
        public LocaleString title;
		public LocaleString unAchievedDesc;
        public LocaleString achievedDesc;
		public bool hidden;
		public int points;
		public Texture2D icon;


        public AchievementDescription Create()
        {
			// The LocaleString arguments convert to string through their implicit operator, so the
			// texts follow whatever Locale is set when Create runs.
			return new AchievementDescription(id, title, icon, achievedDesc, unAchievedDesc, hidden, points);
        }
    }

    [Serializable]
    public class SeLeaderboard
    {
        public string id;
        public Texture2D icon;
        public LocaleString title;
        public LocaleString scoreSuffix_single;
        public LocaleString scoreSuffix_plural;

        public Leaderboard Create()
        {
            Leaderboard result = new Leaderboard();
            result.id = id;
            // title also passes through LocaleString's implicit conversion, fixing the text in the
            // current Locale.
            result.SetTitle(title);
            return result;
        }
    }

    public LocaleString appName;
    public Texture2D appIcon;
    public bool showMediaRating;
    public bool useTstore;
    public string scoreoidGAME_ID;
	public string scoreoidAPI_KEY = "YOUR_SCOREOID_API_KEY";
	public string scoreoidURL = "https://www.scoreoid.com/api/";
    public Texture2D currencyIcon;
    public LocaleString currency;
    public string TstoreApplicationID;
    public SeAchievementDescription[] achievements;
    public SeLeaderboard[] leaderboards;
    public PriveLio.InventoryItem[] inventoryItems;
    public PriveLio.ShopItem[] shopItems;

    /// <summary>
    /// Set in Awake to the time saved at the previous pause or quit, or to the start time when
    /// nothing was saved.
    /// </summary>
    public System.DateTime lastPlayed;

    public List<AchievementDescription> GetAchievementDescription()
    {
        List<AchievementDescription> result = new List<AchievementDescription>();
        // Each call builds new description objects; an empty array gives an empty list.
        for (int i=0; i<achievements.Length; ++i)
        {
            result.Add(achievements[i].Create());
        }
        return result;
    }

    public List<Leaderboard> GetLeaderboards()
    {
        List<Leaderboard> result = new List<Leaderboard>();
        for (int i=0; i<leaderboards.Length; ++i)
        {
            result.Add(leaderboards[i].Create());
        }
        return result;
    }

    public PriveLio.InventoryItem GetInventoryItemByID(string id)
    {
        // Linear scan that returns the first item whose id matches by ordinal string equality, or
        // null if none matches.
        foreach (var item in inventoryItems)
        {
            if (item.id == id) return item;
        }
        return null;
    }

    public PriveLio.ShopItem GetShopItemByID(string id)
    {
        foreach (var item in shopItems)
        {
            if (item.id == id) return item;
        }
        return null;
    }

    public PriveLio.ShopItem GetShopItemByPriceID(string id)
    {
        foreach (var item in shopItems)
        {
            // Matches on GetPriceID() instead of id, so the caller can find a shop item from a
            // price identifier.
            if (item.GetPriceID() == id) return item;
        }
        return null;
    }

    protected override void Awake()
    {
        base.Awake();

        if (PlayerPrefs.HasKey("lastPlayed"))
        {
            // Parsed with the same invariant-culture format that OnApplicationPause and
            // OnApplicationQuit write.
            lastPlayed = System.DateTime.Parse(PlayerPrefs.GetString("lastPlayed"), System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            // When no value was saved, the current launch counts as the last play.
            lastPlayed = System.DateTime.UtcNow;
        }

    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Only the move into the background saves; resuming writes nothing.
            PlayerPrefs.SetString("lastPlayed", System.DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The Wallet is saved at the same moments as the timestamp, so both are stored
            // together.
            PriveLio.Wallet.Save();
        }
    }
    void OnApplicationQuit()
    {
        PlayerPrefs.SetString("lastPlayed", System.DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture));
        PriveLio.Wallet.Save();
    }
}
