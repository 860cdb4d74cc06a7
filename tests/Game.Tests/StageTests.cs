// Board rules: blocks falling, the 3-in-a-row check, hints, the level XML layout, board coordinates.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class StageTests
	{
		/// <summary>
		/// The board is 7 cells wide and 8 high, stored row by row at index x + y * 7, so (2, 3) is
		/// index 23. Unset cells are 0.
		/// </summary>
		static Stage Board(params (int x, int y, int v)[] cells)
		{
			var s = new Stage();
			s.listBlock.AddRange(new int[56]);
			foreach (var c in cells) s.listBlock[c.x + c.y * 7] = c.v;
			return s;
		}

		static Point P(int x, int y) => new Point { x = x, y = y };

		[Fact]
		public void NormalizeDropsBlocksOntoTheFloorOrTheBlockBelow()
		{
			var s = Board((2, 3, 4), (2, 6, 5), (0, 7, 1), (4, 0, 3), (4, 2, 6));
			// Blocks fall within their column in order: (2, 3) and (2, 6) land at (2, 0) and (2,
			// 1), (0, 7) lands at (0, 0), and (4, 2) rests on (4, 0) at (4, 1).
			s.Normalize();
			Assert.Equal(Board((2, 0, 4), (2, 1, 5), (0, 0, 1), (4, 0, 3), (4, 1, 6)).listBlock, s.listBlock);
		}

		[Fact]
		public void IsValidRejectsThreeEqualBlocksInARowOrColumn()
		{
			// Pairs split by a gap, and a column two high, do not count as three in a row.
			Assert.True(Board((0, 0, 1), (1, 0, 1), (3, 0, 1), (4, 0, 1), (6, 0, 2), (6, 1, 2)).IsValid());
			Assert.False(Board((2, 0, 3), (3, 0, 3), (4, 0, 3)).IsValid());
			Assert.False(Board((6, 1, 3), (6, 2, 3), (6, 3, 3)).IsValid());
			// A run does not go on from the end of a row or column into the next one (despite the comment in IsValid).
			Assert.True(Board((5, 0, 5), (6, 0, 5), (0, 1, 5)).IsValid());
			// (0, 6) and (0, 7) end column 0, and (1, 0) starts column 1, so this is not a run.
			Assert.True(Board((0, 6, 4), (0, 7, 4), (1, 0, 4)).IsValid());
		}

		[Fact]
		public void CheckHintMatchesTheHintedSwapInEitherDirection()
		{
			var s = new Stage();
			// A hint stores two cell indexes: 10 = 3 + 1 * 7 and 11 = 4 + 1 * 7.
			s.listHint.Add(P(10, 11));	// cells (3, 1) and (4, 1)
			Assert.True(s.CheckHint(0, P(3, 1), P(4, 1)));
			Assert.True(s.CheckHint(0, P(4, 1), P(3, 1)));
			Assert.False(s.CheckHint(0, P(3, 1), P(2, 1)));
			// Hint 1 does not exist because only one was added, and -1 is out of range. Both are
			// answered false.
			Assert.False(s.CheckHint(1, P(3, 1), P(4, 1)));
			Assert.False(s.CheckHint(-1, P(3, 1), P(4, 1)));
		}

		[Fact]
		public void SavedStageLoadsBackAsTheSameLevel()
		{
			string city = "Trip" + Guid.NewGuid().ToString("N");
			var s = new Stage { name = city, number = 1 };
			// Fills all 56 cells with values 0 to 6. For example, i = 8 gives (24 + 1) % 7 = 4.
			for (int i = 0; i < 56; i++) s.listBlock.Add((i * 3 + i / 7) % 7);
			s.listHint.Add(P(0, 1));
			s.listHint.Add(P(17, 24));
			s.Save(city);
			string res = Path.Combine(AppContext.BaseDirectory, "Resources", city + ".xml");
			// Save writes a file named city_1_*.xml under persistentDataPath, and Single checks
			// there is exactly one. StageInfo.Load reads it from Resources as city.xml, so the
			// file is copied there and deleted in finally.
			File.Copy(Directory.GetFiles(Application.persistentDataPath, city + "_1_*.xml").Single(), res);
			try
			{
				var info = new StageInfo { name = city };
				Assert.True(info.Load());
				Stage back = Assert.Single(info.listStage);
				Assert.Equal(s.listBlock, back.listBlock);
				Assert.Equal(s.listHint, back.listHint);
				Assert.Equal(1, back.number);
			}
			finally { File.Delete(res); }
		}

		[Fact]
		public void WorldAndPuzzleCoordinatesRoundTrip()
		{
			// The corner cell's centre is at (-16.95, -20.4) in world units.
			Vector3 corner = Coordinate.PuzzleToWorld(P(0, 0));
			Assert.Equal(-16.95f, corner.x, 3);
			Assert.Equal(-20.4f, corner.y, 3);
			for (int x = 0; x < 7; x++)
				for (int y = 0; y < 8; y++)
				{
					Vector3 w = Coordinate.PuzzleToWorld(P(x, y));
					Assert.Equal(P(x, y), Coordinate.WorldToPuzzle(w));
					// A point offset by (2.5, -2.5) from a cell's world position still maps back
					// to that cell.
					Assert.Equal(P(x, y), Coordinate.WorldToPuzzle(w + new Vector3(2.5f, -2.5f, 0)));
				}
		}

		[Fact]
		public void ContainsTakesTheEdgeCellsAndNothingBeyond()
		{
			Assert.True(Coordinate.Contains(P(0, 0)));
			Assert.True(Coordinate.Contains(P(6, 7)));
			Assert.False(Coordinate.Contains(P(-1, 0)));
			Assert.False(Coordinate.Contains(P(7, 0)));
			Assert.False(Coordinate.Contains(P(0, -1)));
			Assert.False(Coordinate.Contains(P(0, 8)));
			// A touch just past the top right corner cell is off the board.
			Vector3 top = Coordinate.PuzzleToWorld(P(6, 7));
			// An offset of 2 on both axes past the top right cell still lands on the board, but
			// 3.5 along either axis does not.
			Assert.True(Coordinate.Contains(Coordinate.WorldToPuzzle(top + new Vector3(2, 2, 0))));
			Assert.False(Coordinate.Contains(Coordinate.WorldToPuzzle(top + new Vector3(3.5f, 0, 0))));
			Assert.False(Coordinate.Contains(Coordinate.WorldToPuzzle(top + new Vector3(0, 3.5f, 0))));
		}
	}
}
