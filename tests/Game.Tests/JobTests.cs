/*
 * Drives the Player as a separate process through PlayerSession.Run. Run takes a script of
 * commands (wait, tap, drag, key, answer, screen, quit) and, optionally, a save directory, scene
 * and environment, and returns everything the program printed. Screens cuts that output into the
 * listings printed by each screen command. The tests assert on those listings with strings built
 * by S, T, Item and Board, or on dialog, notification and log lines in the raw output. Tests that
 * pass one NewSave directory to two runs check what the game keeps between launches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	// One test a job, through the Player process with its real scenes: each asserts what the program prints.
	public class JobTests
	{
		/// <summary>
		/// Waits out the intro, opens the Alps city and enters its stage 1.
		/// </summary>
		const string ToAlps1 = "wait 3\ntap Alps\nwait 2\ntap 1\nwait 2\n";
		const string Clear1 = "drag 601 102 540 102\nwait 3\n";	// Alps 1 by its hint
		const string Clear2 = "drag 359 102 420 102\nwait 3\n";	// Alps 2 by its hint

		/// <summary>
		/// Builds a listing line's name and sprite, or name and text, as the screen command prints
		/// them, leaving off the position that follows.
		/// </summary>
		static string S(string name, string sprite) => name + " sprite \"" + sprite + "\"";
		static string T(string name, string text) => name + " text \"" + text + "\"";

		// The listing printed by each `screen` command, in order.
		static List<string> Screens(string output)
		{
			var screens = new List<string>();
			string current = null;
			foreach (var line in output.Split('\n'))
			{
				// An echoed command starts with "> ". It closes the open listing and opens a new
				// one only when that command is screen. Indented lines are added, trimmed, to the
				// open listing. For example, "> screen", "  a sprite \"x\" (1,2)", "> quit" gives
				// one listing, "a sprite \"x\" (1,2)\n".
				if (line.StartsWith("> "))
				{
					if (current != null) screens.Add(current);
					current = line.TrimEnd() == "> screen" ? "" : null;
				}
				else if (current != null && line.StartsWith("  ")) current += line.Trim() + "\n";
			}
			// Keeps the last listing even when no command follows it.
			if (current != null) screens.Add(current);
			return screens;
		}

		// The board's blocks of a listing as "block_N (x,y)", sorted.
		static string Board(string screen) => string.Join(" ", Regex.Matches(screen, "block\\(Clone\\) sprite \"(block_\\d)\" (\\(\\d+,\\d+\\))")
			.Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).OrderBy(s => s, System.StringComparer.Ordinal));

		// A listing line with any position, followed by the next line of the same row.
		static string Item(string name, string sprite) => Regex.Escape(S(name, sprite)) + " \\(\\d+,\\d+\\)\n";

		/// <summary>
		/// Counts literal occurrences: Escape stops dots, quotes and parentheses in the text from
		/// acting as regex syntax.
		/// </summary>
		static int Count(string output, string text) => Regex.Matches(output, Regex.Escape(text)).Count;

		// Plays a city's five stages from its first, each by the moves of its hints (1-based cells in the city's XML).
		static string PlayCity(string city)
		{
			// Each <class> element of the city's XML is one stage, and each start/destination pair
			// in it becomes a drag and a 3-second wait. Stages are joined by a tap on
			// btnStageNext, so the script starts on the current stage and ends on the last stage's
			// clear.
			string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", city + ".xml"));
			return string.Join("tap btnStageNext\nwait 2\n", Regex.Matches(xml, "<class.*?</class>", RegexOptions.Singleline).Select(level =>
				string.Concat(Regex.Matches(level.Value, "start=\"(\\d+),(\\d+)\" destination=\"(\\d+),(\\d+)\"").Select(m =>
					"drag " + Cell(m, 1) + " " + Cell(m, 3) + "\nwait 3\n"))));
		}

		/// <summary>
		/// Turns the 1-based column in group g and row in group g+1 into screen pixels. Column 2,
		/// row 1 gives 299 + 60.3 rounded to 359, and 102: the point Clear2 drags from.
		/// </summary>
		static string Cell(Match m, int g) => Math.Round(299 + 60.3 * (int.Parse(m.Groups[g].Value) - 1)) + " " + Math.Round(102 + 60.3 * (int.Parse(m.Groups[g + 1].Value) - 1));

		[Fact]
		public void Start_ShowsIntroThenCityListAfterTwoSeconds()
		{
			// The first listing is taken at 1 second and the second at 2.5 seconds, so the intro
			// must give way to the city list in between.
			var s = Screens(PlayerSession.Run("wait 1\nscreen\nwait 1.5\nscreen\nquit\n"));
			Assert.Contains(S("logo", "intro_logo"), s[0]);
			Assert.Contains("loading_dot", s[0]);
			Assert.DoesNotContain("CityItem", s[0]);
			Assert.Contains(S("01.CityItem", "stage_btn_alps_02"), s[1]);
			Assert.DoesNotContain("intro_logo", s[1]);
		}

		[Fact]
		public void CitySelect_ShowsLockAndStars_OpenCityLeadsToStages_LockedDoesNothing()
		{
			// Tapping the locked Andes leaves the city list in place (s[1]), while tapping Alps
			// opens its stage list (s[2]).
			var s = Screens(PlayerSession.Run("wait 3\nscreen\ntap Andes\nwait 2\nscreen\ntap Alps\nwait 2\nscreen\nquit\n"));
			// Item's pattern ends at the line break, so the star row and the text must follow the
			// Alps item directly, and the lock must follow the Andes item directly.
			Assert.Matches(Item("01.CityItem", "stage_btn_alps_02") + Item("stage", "stage_star") + Regex.Escape(T("text", "0 / 15")), s[0]);
			Assert.Matches(Item("02.CityItem", "stage_btn_andes_01") + Regex.Escape(S("stage", "stage_lock")), s[0]);
			Assert.Contains("02.CityItem", s[1]);
			Assert.DoesNotContain("StageItem", s[1]);
			Assert.Contains(S("textCity", "stage_title_alps_02"), s[2]);
			Assert.Contains(S("01.StageItem", "level_btn_alps_opened"), s[2]);
			Assert.DoesNotContain("CityItem", s[2]);
		}

		[Fact]
		public void StageSelect_LocksPagingBackGaugeCheck()
		{
			// Entering Alps 1 before the drain costs 1 of the first run's 20 refrigerants, and
			// these 19 entries cost the rest: 1 + 19 = 20, so s[5] shows x0.
			string drain = string.Concat(Enumerable.Repeat("tap btnPuzzlePrev\nwait 2\ntap 1\nwait 2\n", 19));	// each entry to an uncleared stage uses its par
			var output = PlayerSession.Run("wait 3\ntap Alps\nwait 2\nscreen\ndrag 600 300 200 300\nwait 2\nscreen\ndrag 200 300 600 300\nwait 2\n" +
				"tap btnPrev\nwait 2\nscreen\ntap Alps\nwait 3\nkey Escape\nwait 3\nscreen\nkey Escape\nwait 1\nanswer No\n" +
				"tap Alps\nwait 2\ntap 1\nwait 2\nscreen\n" + drain + "wait 1\nscreen\ntap btnPuzzlePrev\nwait 2\ntap 1\nwait 1\nanswer OK\nwait 1\nscreen\ntap btnPrev\nwait 2\nscreen\nquit\n");
			// s[0] is page one of the Alps stages and s[1] is page two after a leftward drag. s[2]
			// and s[3] are the cities after btnPrev and after Escape. s[4] is stage 1, s[5] is
			// stage 1 drained, s[6] is the stage list after the refused entry and s[7] is the
			// cities.
			var s = Screens(output);
			Assert.Contains(S("01.StageItem", "level_btn_alps_opened"), s[0]);
			Assert.Contains(T("text", "01"), s[0]);
			Assert.Contains(S("02.StageItem", "locked_1"), s[0]);
			Assert.Contains(S("03.StageItem", "locked_2"), s[0]);	// each locked stage shows its own par
			Assert.Contains(S("05.StageItem", "locked_3"), s[0]);
			Assert.Contains(S("25.StageItem", "locked_1"), s[1]);
			Assert.Contains(S("page02.comingSoon", "coming_soon"), s[1]);
			Assert.DoesNotContain("01.StageItem", s[1]);
			Assert.Contains("01.CityItem", s[2]);
			Assert.DoesNotContain("StageItem", s[2]);
			Assert.Contains("01.CityItem", s[3]);
			Assert.DoesNotContain("StageItem", s[3]);
			// Escape on the city list asks to quit; answering No keeps the game running for the
			// rest of the script.
			Assert.Contains("DIALOG Quit | Do you want to quit the game? | [Yes] [No]", output);
			Assert.Contains(T("textStage", "1"), s[4]);
			Assert.Contains(T("textGauge", "x0"), s[5]);
			Assert.Contains("DIALOG Not enough Refrigerants |", output);
			Assert.Contains(S("01.StageItem", "level_btn_alps_opened"), s[6]);
			Assert.DoesNotContain("textStage", s[6]);
			Assert.Contains("01.CityItem", s[7]);	// back goes straight to the cities after a refused stage
		}

		[Fact]
		public void Play_ClearByHintGivesThreeStarsCoinAndNextStage_KeptAfterRestart()
		{
			// A fresh save directory; passing it to both runs lets the second run see what the
			// first stored.
			string save = PlayerSession.NewSave();
			// One move clears Alps 1 at its par, which earns three stars and one coin.
			var s = Screens(PlayerSession.Run(ToAlps1 + Clear1 + "screen\nquit\n", save));
			Assert.Equal("", Board(s[0]));
			Assert.Contains(S("starClear3", "star_clear"), s[0]);
			Assert.Contains(S("starBest3", "star_best"), s[0]);
			Assert.Contains(T("textCoinCNT", "x1"), s[0]);

			// The restart shows that stars, coin and the stage 2 unlock were written to the save,
			// not only held in memory.
			s = Screens(PlayerSession.Run("wait 3\nscreen\ntap Alps\nwait 2\nscreen\nquit\n", save));
			Assert.Contains(T("text", "3 / 15"), s[0]);
			Assert.Contains(T("textCoin", "x 1"), s[0]);
			Assert.Contains(S("02.StageItem", "level_btn_alps_opened"), s[1]);
			Assert.Contains(T("text", "02"), s[1]);
			Assert.Equal(3, Count(s[1], "sprite \"stage_star_small\""));
			Assert.Contains(S("03.StageItem", "locked_2"), s[1]);
		}

		[Fact]
		public void PuzzleButtons_UndoRestartPreviousNextBack()
		{
			var s = Screens(PlayerSession.Run(ToAlps1 + Clear1 + "tap btnUndo\nwait 2\nscreen\ntap btnStageNext\nwait 2\nscreen\n" +
				"drag 299 102 359 102\nwait 2\nscreen\ntap btnRestart\nwait 2\nscreen\ntap btnStagePrev\nwait 2\nscreen\ntap btnPuzzlePrev\nwait 2\nscreen\nquit\n"));
			// Undo takes back Clear1's move: the block it dragged from 601 to 540 is at 601 again,
			// beside the pair at 420 and 480.
			Assert.Equal("block_1 (420,102) block_1 (480,102) block_1 (601,102)", Board(s[0]));
			Assert.Contains(T("textCountLite", "x3"), s[0]);
			Assert.Contains(T("textStage", "2"), s[1]);
			// Alps 2's starting board, compared again after btnRestart to show that the restart
			// puts the moved block back.
			string alps2 = "block_1 (299,102) block_1 (420,102) block_1 (420,163) block_2 (359,102) block_2 (480,102) block_2 (540,102)";
			Assert.Equal(alps2, Board(s[1]));
			Assert.Contains(T("textCountLite", "x2"), s[2]);
			// Dragging the 1 at 299 onto the 2 at 359 leaves a 2 at 299.
			Assert.Contains("block_2 (299,102)", Board(s[2]));
			Assert.Equal(alps2, Board(s[3]));
			Assert.Contains(T("textCountLite", "x3"), s[3]);
			Assert.Contains(T("textStage", "1"), s[4]);
			Assert.Contains(S("01.StageItem", "level_btn_alps_opened"), s[5]);
			// No board background: btnPuzzlePrev left the puzzle for the stage list.
			Assert.DoesNotContain("board_bg", s[5]);
		}

		[Fact]
		public void Hints_PopupUsesOneAndMarksEachStep_DeleteClearsIt()
		{
			// The script clears Alps 1 and 2 to reach Alps 3. It opens the hint popup (s[0]), uses
			// a hint (s[1]), closes the popup and makes the hinted move (s[2]). It then deletes
			// the hint and closes the popup (s[3]).
			var output = PlayerSession.Run(ToAlps1 + Clear1 + "tap btnStageNext\nwait 2\n" + Clear2 + "tap btnStageNext\nwait 2\n" +
				"tap btnHint\nwait 1\nscreen\ntap btnUseHint\nanswer Use\nwait 1\nscreen\ntap btnHintClose\nwait 1\n" +
				"drag 420 102 480 102\nwait 3\nscreen\ntap btnHint\nwait 1\ntap btnDeleteHint\nanswer Hide\ntap btnHintClose\nwait 1\nscreen\nquit\n");
			var s = Screens(output);
			// A first run holds three hints, and with none used no markers are drawn.
			Assert.Contains(T("textHint", "x 3"), s[0]);
			Assert.DoesNotContain("hint_start", s[0]);
			Assert.Contains("DIALOG Hint | Use 1 hint", output);
			Assert.Contains(T("textHint", "x 2"), s[1]);
			Assert.Contains(S("btnDeleteHint", "popup_btn_delete"), s[1]);
			// The markers show the hint's first move, which the script then makes with the same
			// drag.
			Assert.Contains(S("hintStart", "hint_start") + " (420,102)", s[1]);
			Assert.Contains(S("hintDest", "hint_dest") + " (480,102)", s[1]);
			// After that move the markers advance to the next step.
			Assert.Contains(S("hintStart", "hint_start") + " (601,102)", s[2]);
			Assert.Contains(S("hintDest", "hint_dest") + " (540,102)", s[2]);
			Assert.DoesNotContain("hint_start", s[3]);
			Assert.DoesNotContain("hint_dest", s[3]);
		}

		[Fact]
		public void Settings_BgmSfxTipTogglesKeptAfterRestart()
		{
			string save = PlayerSession.NewSave();
			// All three toggles start on, and one tap each turns them off.
			var output = PlayerSession.Run("wait 3\ntap btnConfig\nwait 1\nscreen\ntap btnBgm\ntap btnSfx\ntap btnTip\nwait 1\nscreen\nquit\n", save);
			var s = Screens(output);
			Assert.Contains(S("btnBgm", "play_btn_bgm_on"), s[0]);
			Assert.Contains(S("btnSfx", "play_btn_sfx_on"), s[0]);
			Assert.Contains(S("btnTip", "play_btn_tip_on"), s[0]);
			Assert.Contains(S("btnBgm", "play_btn_bgm_off"), s[1]);
			Assert.Contains(S("btnSfx", "play_btn_sfx_off"), s[1]);
			Assert.Contains(S("btnTip", "play_btn_tip_off"), s[1]);
			Assert.Contains("NOTIFICATION cancel 1", output);

			// The second run taps only btnTip, which schedules notification 1, so the first run's
			// cancel comes from turning tips off.
			output = PlayerSession.Run("wait 3\ntap btnConfig\nwait 1\nscreen\ntap btnTip\nwait 1\nquit\n", save);
			s = Screens(output);
			Assert.Contains(S("btnBgm", "play_btn_bgm_off"), s[0]);
			Assert.Contains(S("btnSfx", "play_btn_sfx_off"), s[0]);
			Assert.Contains(S("btnTip", "play_btn_tip_off"), s[0]);
			Assert.Contains("NOTIFICATION schedule 1", output);
		}

		[Fact]
		public void CoinsAndGauge_FirstRunSeedStageCostAndRefill()
		{
			var s = Screens(PlayerSession.Run("wait 3\nscreen\ntap Alps\nwait 2\ntap 1\nwait 2\ntap btnRestart\ntap btnRestart\ntap btnRestart\nwait 1\nscreen\n" + Clear1 + "tap btnStageNext\nwait 2\n" + Clear2 +
				"tap btnStageNext\nwait 2\nscreen\ntap btnStagePrev\nwait 2\nscreen\nwait 300\nscreen\nquit\n"));
			Assert.Contains(T("textGauge", "x20"), s[0]);	// inventory_tables: Refrigerants 20, money 0
			Assert.Contains(T("textCoin", "x 0"), s[0]);
			Assert.DoesNotContain("textGaugeMin", s[0]);
			Assert.Contains(T("textGauge", "x19"), s[1]);	// entering Alps 1 (par 1); restarts are free
			Assert.Contains(T("textGaugeHour", "4"), s[1]);	// 5 minutes to the next refill
			Assert.Contains(T("textGauge", "x16"), s[2]);	// Alps 2 (par 1), Alps 3 (par 2)
			Assert.Contains(T("textGauge", "x16"), s[3]);	// a cleared stage costs nothing
			// wait 300 covers the five minutes shown in s[1], so one refill arrives: x16 becomes
			// x17.
			Assert.Contains(T("textGauge", "x17"), s[4]);
		}

		[Fact]
		public void Store_CoinPurchaseCashUnpaidReviewRewardRestoreAndCloseSavesWallet()
		{
			string save = PlayerSession.NewSave();
			var output = PlayerSession.Run("wait 3\ntap btnStore\nwait 1\ntap refrigerants10/tooltip\nwait 1\nscreen\ntap 200 150\nwait 1\n" +
				"tap hints5/buy\nwait 1\nanswer OK\ntap tabReward\nwait 1\ntap review/buy\nwait 1\nanswer Rate it now\nwait 1\n" +
				"tap review/buy\nanswer Rate it now\nwait 1\nscreen\n" +
				"tap tabItem\nwait 1\ntap refrigerants10/buy\nwait 1\nscreen\ntap tabMoney\nwait 1\ntap coins30/buy\nwait 2\nscreen\n" +
				"tap btnRestore\nwait 1\nanswer OK\nwait 2\ntap btnClose\nwait 2\nscreen\nquit\n", save);
			var s = Screens(output);
			Assert.Contains(T("name", "10 Refrigerants"), s[0]);
			Assert.Contains(T("desc", "Ten more to open new stages with."), s[0]);
			// Drops the tooltip listing so that s[0] to s[3] line up with the listings that follow
			// it.
			s.RemoveAt(0);
			Assert.DoesNotContain("popup_bg", s[0]);	// a tap outside closed it
			Assert.DoesNotContain(S("icon", "AdFree"), s[0]);	// No Ads not held
			Assert.Contains("DIALOG Store | You don't have enough coins.", output);
			// The second review tap gives no new rating dialog once the reward is Owned.
			Assert.Equal(1, Count(output, "DIALOG Rate this game |"));
			Assert.Contains(T("money", "5"), s[0]);
			Assert.Contains(T("Owned(UISysFontLabel)", "Owned"), s[0]);
			// Buying 10 refrigerants spends the 5 reward coins, and after the store closes s[3]
			// shows the first run's 20 plus 10, x30.
			Assert.Contains(T("money", "0"), s[1]);
			Assert.Contains(T("30(UILabel)", "30"), s[1]);
			Assert.Contains("IABAndroid.purchaseProduct(coins_30)", output);
			Assert.Contains("purchaseCancelledEvent: coins_30", output);
			Assert.Contains(T("money", "0"), s[2]);
			Assert.Contains("IABAndroid.restoreTransactions()", output);
			Assert.Contains(T("textGauge", "x30"), s[3]);

			// The second run shows that the gauge, the coins and the Owned reward were saved when
			// the store closed.
			s = Screens(PlayerSession.Run("wait 3\nscreen\ntap btnStore\nwait 1\ntap tabReward\nwait 1\nscreen\nquit\n", save));
			Assert.Contains(T("textGauge", "x30"), s[0]);
			Assert.Contains(T("textCoin", "x 0"), s[0]);
			Assert.Contains(T("Owned(UISysFontLabel)", "Owned"), s[1]);
		}

		[Fact]
		public void Leaderboards_OfflineThenOnlineWithSyncAndNameEdit()
		{
			string save = PlayerSession.NewSave();
			// No server URL is set, so the boards count only the local player.
			var output = PlayerSession.Run("wait 1\nkey L\nwait 1\nscreen\ntap 000\nwait 1\nscreen\ntap Week\nwait 1\ntap btnBack\nwait 1\n" +
				"tap tabAchievement\nwait 1\nscreen\ntap btnClose\nwait 1\nquit\n", save, "PlatformExample");
			var s = Screens(output);
			Assert.Contains("PlatformExample: score reported True", output);
			Assert.Contains(T("title", "Total Stars"), s[0]);
			Assert.Contains(T("count", "1 players in total"), s[0]);
			Assert.Contains(T("WeekText", "This Week"), s[1]);
			Assert.Contains("text \"1,200 points\"", s[1]);
			Assert.Contains(T("percent", "50%"), s[2]);
			Assert.Contains(T("description", "Clear a stage."), s[2]);

			using (var server = new JobServer())
			{
				// These variables point the Player at the local server, which switches it to the
				// online path shown by the flag line asserted below.
				var env = new Dictionary<string, string> { { "SCOREOID_URL", server.Url }, { "SCOREOID_GAME_ID", "test" } };
				output = PlayerSession.Run("wait 2\nkey L\nwait 2\nscreen\ntap btnEditName\nwait 1\nanswer Bartholomew Bob\nwait 2\nscreen\ntap 000\nwait 2\nscreen\n" +
					"tap Week\ntap Today\nwait 2\nscreen\ntap btnEditName\nwait 1\nanswer 정수빈\nwait 2\nquit\n", save, "PlatformExample", env);
				// This name's Base64 ends in '+', which the form must carry escaped to reach the server whole.
				Assert.Contains("PlatformExample: signed in True as 정수빈", PlayerSession.Run("wait 2\nquit\n", save, "PlatformExample", env));
			}
			s = Screens(output);
			Assert.Contains("USE_SCOREOID", output);
			int sync = output.IndexOf("SyncLocalData - sync start");
			// Sync must start before the local score is created on the server.
			Assert.True(sync >= 0 && output.IndexOf("call createScore", sync) > sync, output);
			Assert.Contains("SyncLocalData - sync Done!", output);
			Assert.Equal(2, Count(output, "The score has been saved"));
			Assert.Contains(T("count", "1 players in total"), s[0]);
			Assert.Contains("PROMPT Player Name |", output);
			// The edit button (40 wide) starts past the end of the name (30-pixel font, a half-square a letter).
			var name = Regex.Match(s[1], "playerName text \"Bartholomew Bob\" \\((\\d+),");
			var edit = Regex.Match(s[1], "btnEditName sprite \"btn_edit\" \\((\\d+),");
			// The 15-letter name spans 15*15/2, which is 112 in integer division, from the name's
			// x. The edit's x minus half of its 40 width must lie past that.
			Assert.True(name.Success && int.Parse(edit.Groups[1].Value) - 20 > int.Parse(name.Groups[1].Value) + 15 * 15 / 2, s[1]);
			Assert.Contains("text \"1,200 points\"", s[2]);
			// Today, tapped while the week's scores still load, loads today's in their place; the week's late reply adds nothing.
			var today = Regex.Matches(output.Substring(output.IndexOf("> tap Today")), "call getBestScores with Params\n((?:  > .*\n)+)")
				.Select(m => Regex.Matches(m.Groups[1].Value, "> (\\w+)  :  (.*)").ToDictionary(p => p.Groups[1].Value, p => p.Groups[2].Value));
			// Parses each getBestScores call after the tap into a map of parameters; one of them
			// must ask for a single day, with equal, non-empty start and end dates.
			Assert.Contains(today, p => p["start_date"] != "" && p["start_date"] == p["end_date"]);
			Assert.Equal(1, Count(s[3], "players in total"));
		}

		[Fact]
		public void TestScoreoidAPI_FillsTheReplacement()
		{
			string output, view;
			// Four upward drags scroll the list toward the end of its first page.
			string up = string.Concat(Enumerable.Repeat("drag 480 100 480 600\n", 4));
			using (var server = new JobServer())
			{
				var env = new Dictionary<string, string> { { "SCOREOID_URL", server.Url }, { "SCOREOID_GAME_ID", "test" } };
				// Runs the test scene against the fresh server to fill its boards, then views them
				// from the example scene.
				output = PlayerSession.Run("wait 3\nquit\n", null, "TestScoreoidAPI", env);
				view = PlayerSession.Run("wait 2\nkey L\nwait 2\nscreen\ntap 000\nwait 2\nscreen\ntap btnBack\nwait 2\ntap 001\nwait 2\nscreen\n" + up +
					"wait 1\nscreen\ntap __stringEntry__\nwait 2\ndrag 480 100 480 500\nscreen\nquit\n", null, "PlatformExample", env);
			}
			// The example's random names may meet (about one run in 200); such a player is refused and scores nothing.
			int created = Count(output, "Response : {\"success\":[\"The player has been created\"]}");
			Assert.Equal(100, created + Count(output, "Response : {\"error\":\"Username already exists\"}"));
			// Each created player saves two scores, one on each board.
			Assert.Equal(2 * created, Count(output, "Response : {\"success\":[\"The score has been saved\"]}"));
			// Each board counts the players that scored on it (board 0 also the example's player) and is led by its best.
			var scores = Regex.Matches(output, "call createScore with Params\n((?:  > .*\n)+)")
				.Select(m => Regex.Matches(m.Groups[1].Value, "> (\\w+)  :  (.*)").ToDictionary(p => p.Groups[1].Value, p => p.Groups[2].Value)).ToList();
			var s = Screens(view);
			// s[0] is the board list, s[1] is board 0, s[2] is board 1, s[3] is board 1 scrolled,
			// and s[4] is the next page loaded through "More...".
			for (int board = 0; board < 2; board++)
			{
				// A score's board is its difficulty parameter; for example, 98 distinct usernames
				// on board 0 make 99 players.
				var got = scores.Where(p => p["difficulty"] == board.ToString()).ToList();
				int players = got.Select(p => p["username"]).Distinct().Count() + (board == 0 ? 1 : 0);
				Assert.Contains(T("count", players + " players in total"), s[0]);
				// Formats the best score with invariant N0 (1200 becomes 1,200) to match the
				// list's points text.
				string best = got.Max(p => long.Parse(p["score"])).ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
				Assert.Matches(Regex.Escape(T("1(UILabel)", "1")) + ".*\n.*\n.*" + Regex.Escape("text \"" + best + " points\""), s[1 + board]);
			}
			// Dragged up, the page of 25 shows its end and "More..."; that row loads the next page.
			for (int rank = 20; rank <= 25; rank++) Assert.Contains(T(rank + "(UILabel)", rank.ToString()), s[3]);
			Assert.Contains(T("__stringEntry__", "More..."), s[3]);
			for (int rank = 26; rank <= 30; rank++) Assert.Contains(T(rank + "(UILabel)", rank.ToString()), s[4]);
		}

		[Fact]
		public void LevelEditor_WritesStageFile()
		{
			// key E opens the editor on Alps 1 and key S saves the stage.
			string save = PlayerSession.NewSave();
			var output = PlayerSession.Run(ToAlps1 + "key E\nwait 1\nscreen\ndrag 420 584 299 283\nwait 1\nkey S\nwait 1\n" +
				"drag 359 584 540 102\nwait 1\nkey S\nwait 1\nquit\n", save);
			Assert.Contains(S("block(Clone)", "block_6") + " (661,585)", Screens(output)[0]);	// the palette row
			Assert.Contains("Stage saved: Alps 1", output);
			// A 1 painted beside the two 1s makes a line of three: refused, no second file.
			Assert.Contains("Stage not saved: Alps 1 has three equal blocks in a line", output);
			// Saves land in the save directory; a single matching file shows that the refused
			// second save wrote nothing.
			var file = Assert.Single(Directory.GetFiles(save, "Alps_1_*.xml"));
			string xml = File.ReadAllText(file);
			Assert.Contains("y=\"4\" x=\"0,0,0,0,0,0,0\"", xml);	// the 2 painted in mid-air rests on the floor
			Assert.Contains("y=\"1\" x=\"2,0,1,1,0,1,0\"", xml);
		}

		[Fact]
		public void MediaRatingAdBannerAndTapjoy_ReachTheirStandIns()
		{
			var output = PlayerSession.Run("screen\nwait 4\ntap btnStore\nwait 1\ntap btnClose\nwait 1\nquit\n");
			Assert.Contains("ShowMediaRating", output);
			Assert.Contains("__temp_GUITexture texture \"all_usage_90\"", Screens(output)[0]);
			Assert.DoesNotContain("media_rating", Screens(output)[0]);
			Assert.DoesNotContain("Rating Texture", output);
			Assert.Contains("JAVA com.tapjoy.TapjoyConnect.requestTapjoyConnect(", output);
			// The banner shows at start, hides while the store is open and shows again when it
			// closes.
			Assert.Equal(new[] { "show", "hide", "show" }, Regex.Matches(output, "AD BANNER (\\w+)").Select(m => m.Groups[1].Value));

			output = PlayerSession.Run("screen\nwait 3\ntap btnStore\nwait 1\ntap tabMoney\nwait 1\ntap coins30/buy\nwait 1\n" +
				"tap btnRestore\nanswer OK\nwait 1\nscreen\nquit\n", null, null, new Dictionary<string, string> { { "USE_TSTORE", "1" } });
			Assert.Contains(S("mediaRating", "media_rating"), Screens(output)[0]);
			Assert.Contains("TstoreBillingManager onDlgPurchaseCancel", output);
			Assert.Contains("TstoreBilling.sendItemWholeAuth()", output);
			Assert.DoesNotContain("IABAndroid", output);
			Assert.Contains(T("money", "0"), Screens(output)[1]);
		}

		[Fact]
		public void Rules_FallVanishAndStarsByMoves()
		{
			var s = Screens(PlayerSession.Run(ToAlps1 + "drag 480 102 540 102\nwait 2\nscreen\ndrag 420 102 480 102\nwait 3\nscreen\n" +
				"tap btnStageNext\nwait 2\n" + Clear2 + "screen\nquit\n"));
			// A block moves into an empty cell; two in a row do not vanish.
			Assert.Equal("block_1 (420,102) block_1 (540,102) block_1 (601,102)", Board(s[0]));
			// Three in a row vanish; par + 1 moves give two stars and no coin.
			Assert.Equal("", Board(s[1]));
			// Two moves against Alps 1's par of 1.
			Assert.Contains(S("starClear2", "star_clear"), s[1]);
			Assert.DoesNotContain("starClear3", s[1]);
			Assert.Contains(S("starBest2", "star_best"), s[1]);
			Assert.DoesNotContain("starBest3", s[1]);
			Assert.Contains(T("textCoinCNT", "x0"), s[1]);
			// Alps 2: the 2s vanish, the 1 above falls into the row and the 1s vanish in turn.
			Assert.Equal("", Board(s[2]));
			Assert.Contains(S("starClear3", "star_clear"), s[2]);
		}

		[Fact]
		public void CitySwitch_AfterEveryStageOfACityTheNextAndTheFirstOpen()
		{
			// Clearing all five Alps stages opens Andes; clearing Andes must leave Alps open
			// (s[2]).
			var output = PlayerSession.Run(ToAlps1 + PlayCity("Alps") + "tap btnPuzzlePrev\nwait 2\ntap btnPrev\nwait 2\ntap Andes\nwait 2\nscreen\n" +
				"wait 300\ntap 1\nwait 2\n" + PlayCity("Andes") + "screen\ntap btnPuzzlePrev\nwait 2\ntap btnPrev\nwait 2\ntap Alps\nwait 2\nscreen\nquit\n");
			var s = Screens(output);
			Assert.DoesNotContain("Exception", output);
			Assert.Contains(S("01.StageItem", "level_btn_andes_opened"), s[0]);
			Assert.Contains(S("textCity", "stage_title_andes_02"), s[0]);
			Assert.DoesNotContain("stage_title_alps_02", s[0]);
			Assert.Contains(T("textStage", "5"), s[1]);
			Assert.Contains(S("starClear3", "star_clear"), s[1]);
			Assert.Contains(S("01.StageItem", "level_btn_alps_opened"), s[2]);
		}

		[Fact]
		public void FreeHints_GivenWhenDue_NextDueADayLater()
		{
			string save = PlayerSession.NewSave();
			// Seeds a tab-separated prefs line whose freeHintsTime lies long past, so the free
			// hints are due at once.
			File.WriteAllText(Path.Combine(save, "playerprefs.txt"), "freeHintsTime\ts\t01/01/2020 00:00:00\n");
			string script = ToAlps1 + "tap btnHint\nwait 1\nscreen\nquit\n";
			var output = PlayerSession.Run(script, save);
			Assert.Contains(T("textHint", "x 8"), Screens(output)[0]);	// 3 on the first run, and 5 free
			Assert.Contains("NOTIFICATION schedule 1", output);
			// A second run with the same save still shows 8, since the next free hints fall a day
			// later.
			Assert.Contains(T("textHint", "x 8"), Screens(PlayerSession.Run(script, save))[0]);
		}
	}
}
