// The PriveLio platform: wallet counts and their save, billing answering unpaid, offline leaderboards, its UI's
// open state and close callback.
using System;
using System.Collections.Generic;
using System.Linq;
using PriveLio;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms.PPrefs;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tests in the "engine" collection run one at a time, which matters here because Wallet,
	/// UncleBill and Social.Active are static and every test below changes them.
	/// </summary>
	[Collection("engine")]
	public class PlatformTests
	{
		[Fact]
		public void WalletCountsStayAtOrAboveZeroAndInfiniteStaysInfinite()
		{
			// A fresh id has no count from earlier tests or saved data, so the counts checked
			// below come from this test alone.
			string id = "T1" + Guid.NewGuid().ToString("N");
			int infinite = AppDocument.Instance.infiniteGauge;
			var told = new List<InventoryItem>();
			// Each gain is recorded here. The finally block clears the callback so later tests do
			// not keep adding to this list.
			Wallet.itemGainCallback = told.Add;
			try
			{
				Wallet.Gain(new ShopItem { gainID = id, gainCount = 2 });
				// Two gained, then five used: the count stops at 0 rather than going to -3.
				Wallet.Use(id, 5);
				Assert.Equal(0, Wallet.GetItemCount(id));
				Wallet.Gain(id, 3);
				Assert.Equal(3, Wallet.GetItemCount(id));
				// Once 3 + infinite is gained, the count reads as infinite, and the Use and Gain
				// of 1 that follow leave it there.
				Wallet.Gain(id, infinite);
				Wallet.Use(id, 1);
				Wallet.Gain(id, 1);
				Assert.Equal(infinite, Wallet.GetItemCount(id));
				// The four Gain calls and two Use calls leave four entries for this id.
				Assert.Equal(4, told.Count(i => i.id == id));
			}
			finally { Wallet.itemGainCallback = null; }
		}

		[Fact]
		public void WalletMoneyAndCountsSurviveSaveAndLoad()
		{
			// The balance is read first because it carries over from earlier tests.
			int start = Wallet.balance;
			// A gainID of "money" makes this reward add to the balance rather than to an item
			// count.
			var reward = new ShopItem { id = "T2" + Guid.NewGuid().ToString("N"), gainID = "money", gainCount = 30 };
			Assert.True(reward.IsSellable);
			Wallet.Gain(reward);
			Assert.Equal(start + 30, Wallet.balance);
			// Using 1000 empties Hints whatever it held before, so after the gain it holds exactly
			// 4.
			Wallet.Use("Hints", 1000);
			Wallet.Gain("Hints", 4);
			Wallet.Use("AdFree", 1000);
			Assert.DoesNotContain(Wallet.inventory, i => i.id == "AdFree");	// a non-consumable shows only while held
			Wallet.Gain("AdFree", 1);
			Wallet.Save();
			// These changes come after Save, so Load must undo them: the balance goes back from
			// start + 25 to start + 30 and Hints from 5 to 4.
			Wallet.GainGameMoney(-5);
			Wallet.Gain("Hints", 1);
			Wallet.Load();
			Assert.Equal(start + 30, Wallet.balance);
			Assert.Equal(4, Wallet.GetItemCount("Hints"));
			Assert.False(reward.IsSellable);	// a non-consumable is had once
			Assert.Contains(Wallet.inventory, i => i.id == "AdFree");
			// Takes AdFree back to zero so later tests start without it.
			Wallet.Use("AdFree", 1);
		}

		[Fact]
		public void UnpaidBillingFailsThePurchaseAndLeavesTheWallet()
		{
			ShopItem cash = Platform.Info.shopItems.First(i => i.IsCashPrice() && !i.consumable);
			// The item is emptied first, so a count of 0 at the end shows that the failed buy gave
			// nothing.
			Wallet.Use(cash.gainID, 1000);
			int balance = Wallet.balance;
			var answers = new List<string>();
			UncleBill.PrepareToOpen(ok => answers.Add("ready " + ok));
			UncleBill.AskForBuy(cash.GetPriceID(), false, ok => answers.Add("buy " + ok));
			UncleBill.RestoreAllPurchases(ok => answers.Add("restore " + ok));
			// The five frames let any answer delivered on a later frame arrive before the order is
			// checked.
			for (int i = 0; i < 5; i++) Engine.Step();
			Assert.Equal(new[] { "ready True", "buy False", "restore True" }, answers);
			Assert.Equal(balance, Wallet.balance);
			Assert.Equal(0, Wallet.GetItemCount(cash.gainID));
		}

		[Fact]
		public void RestoredItemsAreGainedOnceAndConsumablesNotAtAll()
		{
			ShopItem once = Platform.Info.shopItems.First(i => i.IsCashPrice() && !i.consumable);
			ShopItem coins = Platform.Info.shopItems.First(i => i.IsCashPrice() && i.consumable && i.gainID == "money");
			Wallet.Use(once.gainID, 1000);
			int balance = Wallet.balance;
			// The unknown price id is passed along with real ones. The balance check below shows
			// that the consumable money item gave nothing.
			UncleBill.UpdateInventory(new[] { once.GetPriceID(), coins.GetPriceID(), "unknown" });
			// The repeated id must not add a second gainCount.
			UncleBill.UpdateInventory(new[] { once.GetPriceID() });
			Assert.Equal(once.gainCount, Wallet.GetItemCount(once.gainID));
			Assert.Equal(balance, Wallet.balance);
		}

		[Fact]
		public void OfflineScoresComeBackRankedBestFirst()
		{
			var p = PPrefsSocialPlatform.Instance;
			string board = Platform.leaderboards[0].id;
			// Clears the stored scores so only the three reports below are on the board.
			PlayerPrefs.DeleteKey("scores_" + board);
			var ok = new List<bool>();
			foreach (long v in new long[] { 10, 30, 20 }) p.ReportScore(v, board, ok.Add);
			// A board id that is not in Platform.leaderboards is answered false.
			p.ReportScore(5, "no such board", ok.Add);
			Assert.Equal(new[] { true, true, true, false }, ok);
			// Kept best first for the online sync; the board lists the player's best, ranked.
			Assert.Equal(new long[] { 30, 20, 10 }, PlayerPrefsSerializer.Load<Score[]>("scores_" + board).Select(s => s.value));
			Score best = null;
			// Loading by id gives a single score, the player's best, not all three reported.
			p.LoadScores(board, s => best = (Score)Assert.Single(s));
			Assert.Equal((30L, 1), (best.value, best.rank));
			var lb = new Leaderboard { id = board };
			// This load also adds a fifth answer to ok, which is not checked.
			p.LoadScores(lb, ok.Add);
			Assert.Equal(30, ((Score)lb.localUserScore).value);
			Assert.Equal(Platform.leaderboards[0].title, lb.title);
		}

		[Fact]
		public void PlatformUIIsActiveWhileShownAndCallsBackOnClose()
		{
			// The active social platform is saved and restored in finally, so later tests get back
			// whatever was set before.
			var was = Social.Active;
			Social.Active = PPrefsSocialPlatform.Instance;
			Social.localUser.Authenticate(null);
			var closed = new List<string>();
			try
			{
				Platform.ShowLeaderboardUI(() => closed.Add("leaderboard"));
				// The UI counts as active only after two frames.
				Engine.Step(); Engine.Step();
				Assert.True(Platform.IsUIActive());
				// Sends OnClose to the PlatformUI object directly. The test expects this to close
				// the UI and run the callback given to the show call.
				PlatformUI.Instance.gameObject.SendMessage("OnClose", PlatformUI.Instance.gameObject);
				Assert.False(Platform.IsUIActive());
				Platform.ShowAchievementUI(() => closed.Add("achievement"));
				Engine.Step(); Engine.Step();
				PlatformUI.Instance.gameObject.SendMessage("OnClose", PlatformUI.Instance.gameObject);
				// Each callback runs once, in the order its UI was closed.
				Assert.Equal(new[] { "leaderboard", "achievement" }, closed);
			}
			finally { Social.Active = was; }
		}
	}
}
