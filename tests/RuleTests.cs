// The rules the jobs rest on, each group a test that fails when the rule breaks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Keys are read case-insensitively, since the lower-case key gives the same seed; each
	/// malformed key in the list must give 0, which callers take as rejection.
	/// </summary>
	[Fact]
	public void EncoderReadsGoodKeysAndRejectsShortLowerAndBadOnes()
	{
		Fresh.Run(prefs =>
		{
			Encoder encoder = Encoder.Singleton;
			Assert.Equal(11121213, encoder.SeedFromKey("Q3AB12CD"));
			Assert.Equal(11121213, encoder.SeedFromKey("q3ab12cd"));
			Assert.Equal(535353535, encoder.SeedFromKey("Z7ZZZZZZ"));
			foreach (string bad in new[] { "", "Q3", "Q3AB12C", "Q3AB12CDE", "QXAB12CD", "Q3AB12C!", "Q3000000" })
				Assert.Equal(0, encoder.SeedFromKey(bad));
			Assert.Equal(3, encoder.MValueFromKey("Q3AB12CD"));
			// A key whose second character is not a digit gives an MValue of 0.
			Assert.Equal(0, encoder.MValueFromKey("QXAB12CD"));
		});
	}

	[Fact]
	public void ALongScrambleIsUndoneByItsRecordedShifts()
	{
		Fresh.Run(prefs =>
		{
			// Both prefs are set before the Game is built, so Start scrambles the board for league
			// 5; the test expects seven recorded shifts covering both axes, and solving must reach
			// the "Tier 7 Puzzle" screen.
			PlayerPrefs.SetInt("p_leagueId", 5);
			PlayerPrefs.SetInt("p_leagueMax", 5);
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start");
			Assert.Equal(7, game.Board.shiftDataList.Count);
			Assert.Contains(game.Board.shiftDataList, s => s.axis == Tile.Axis.x);
			Assert.Contains(game.Board.shiftDataList, s => s.axis == Tile.Axis.y);
			game.Solve();
			Assert.Contains("Tier 7 Puzzle", game.screen);
		});
	}

	[Fact]
	public void TilesWrapRoundTheBoardAndLinesSortFromTheEnd()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start");
			Tile tile = game.Board.TileAtIndex(0, 0);
			// The line is four tiles long: x index 0 shifted by -1 wraps to 3, and 3 shifted by +2
			// gives 5, which wraps to 1.
			tile.ShiftPosition(-1, Tile.Axis.x);
			Assert.Equal(3, tile.xIndex);
			// The shift also moves the tile's local position to the grid slot of its new index.
			Assert.Equal(game.Board.GetPositionAt(3, 0), (Vector2)tile.transform.localPosition);
			tile.ShiftPosition(2, Tile.Axis.x);
			Assert.Equal(1, tile.xIndex);
			// On the y axis a positive shift lowers the index: 0 becomes 3, and -5 from 3 gives 8,
			// which wraps to 0.
			tile.ShiftPosition(1, Tile.Axis.y);
			Assert.Equal(3, tile.yIndex);
			tile.ShiftPosition(-5, Tile.Axis.y);
			Assert.Equal(0, tile.yIndex);

			// LineAtAxis returns the tiles ordered from the highest index down to 0.
			Assert.Equal(new[] { 3, 2, 1, 0 }, game.Board.LineAtAxis(2, Tile.Axis.x).Select(t => t.xIndex));
			Assert.Equal(new[] { 3, 2, 1, 0 }, game.Board.LineAtAxis(2, Tile.Axis.y).Select(t => t.yIndex));
		});
	}

	[Fact]
	public void LeagueXPFallsWithAttemptsIsCappedAndStopsAtTheMaxLevel()
	{
		// Four solves award 50, 25, 22 and 10, summing to 107; two more solves would add 100, but
		// xp stops at the level-2 MaxXP of 175.
		League league = new League("Tier 2", 2);
		Assert.Equal(50f, league.OnSolve(1));
		Assert.Equal(25f, league.OnSolve(2));
		Assert.Equal(22f, league.OnSolve(5));
		Assert.Equal(10f, league.OnSolve(30));
		Assert.Equal(107f, league.xp);
		league.OnSolve(1);
		league.OnSolve(1);
		Assert.Equal(175f, league.xp);
		Assert.Equal(175f, league.MaxXP);

		// MaxXP depends on level, and level 1 gives 400.
		league.level = 1;
		Assert.Equal(400f, league.MaxXP);
		league.level = League.MaxLevel;
		Assert.False(league.CanGainXP);
		// At MaxLevel a solve gives no XP but still counts, making seven solves in all.
		Assert.Equal(0f, league.OnSolve(1));
		Assert.Equal(7, league.solveCount);

		// With 0f as the third argument, a solve leaves xp at 0.
		League tutorial = new League("Tutorial", 2, 0f);
		tutorial.OnSolve(1);
		Assert.Equal(0f, tutorial.xp);
	}

	[Fact]
	public void TimedActionsRunOnceEveryFrameUntilRemovedRestartPauseAndFlash()
	{
		Fresh.Run(prefs =>
		{
			int once = 0, frames = 0, game = 0, ui = 0;
			KJ.VoidDelegate onceAction = () => once++, frameAction = () => frames++, gameAction = () => game++, uiAction = () => ui++;
			// Adding the same delegate again restarts its timer: it fires 1.1s after the second
			// add, and only once, while the System action runs on every one of the four Run calls
			// until removed.
			KJTime.Add(onceAction, 1f);
			KJTime.Add(KJTime.TimeSpaceType.System, frameAction);
			KJTime.Run(0.6f);
			KJTime.Add(onceAction, 1f);
			KJTime.Run(0.6f);
			Assert.Equal(0, once);
			KJTime.Run(0.5f);
			KJTime.Run(5f);
			Assert.Equal(1, once);
			Assert.Equal(4, frames);
			KJTime.Remove(frameAction);
			KJTime.Run(1f);
			Assert.Equal(4, frames);

			// While Game time is paused its action does not fire, and the UI action stops after
			// its count of 2; after Resume the Game action fires on both ticks.
			KJTime.Add(gameAction, 0.5f, 0);
			KJTime.Add(KJTime.TimeSpaceType.UI, uiAction, 0.5f, 2);
			KJTime.Pause(KJTime.TimeSpaceType.Game);
			KJTime.Run(0.5f);
			KJTime.Run(0.5f);
			KJTime.Run(0.5f);
			Assert.Equal(0, game);
			Assert.Equal(2, ui);
			KJTime.Resume(KJTime.TimeSpaceType.Game);
			KJTime.Run(0.5f);
			KJTime.Run(0.5f);
			Assert.Equal(2, game);

			int on = 0, off = 0, done = 0;
			// Twelve 0.05s ticks give five on calls, five off calls and one done call.
			KJTime.Flash(() => on++, () => off++, 0.05f, 5, () => done++);
			for (int i = 0; i < 12; i++)
				KJTime.Run(0.05f);
			Assert.Equal(new[] { 5, 5, 1 }, new[] { on, off, done });

			// The action bound to a destroyed object's method does not run, so the scale stays at
			// zero.
			KJButtonAnimatorCore owner = new GameObject("Owner").AddComponent<KJButtonAnimatorCore>();
			owner.transform.localScale = Vector3.zero;
			KJTime.Add(owner.Terminate, 0.1f);
			Object.Destroy(owner.gameObject);
			KJTime.Run(1f);
			Assert.Equal(Vector3.zero, owner.transform.localScale);
		});
	}

	[Fact]
	public void DiceGiveTheSameListForASeedAndDrainAPool()
	{
		Fresh.Run(prefs =>
		{
			// The index is reset after seeding so draws begin at the start of the seed's list,
			// which is fixed for seed 12345.
			KJDice.SetListForSeed(12345);
			KJDice.index = 0;
			int[] first = Enumerable.Range(0, 8).Select(i => KJDice.SeededRange(0, 1000)).ToArray();
			Assert.Equal(new[] { 279, 190, 231, 558, 949, 529, 650, 968 }, first);
			KJDice.SetListForSeed(12346);
			KJDice.index = 0;
			Assert.NotEqual(first, Enumerable.Range(0, 8).Select(i => KJDice.SeededRange(0, 1000)).ToArray());

			List<int> pool = new List<int> { 0, 1, 2, 3 };
			// Drawing from a List removes the drawn member, so four draws empty the pool and
			// return each member once.
			int[] drawn = Enumerable.Range(0, 4).Select(i => KJDice.SeededRandomMemberOf(pool)).ToArray();
			Assert.Empty(pool);
			Assert.Equal(new[] { 0, 1, 2, 3 }, drawn.OrderBy(i => i));
			int[] tags = { 5, 6, 7, 8 };
			// Passing false leaves the array unchanged.
			Assert.Contains(KJDice.SeededRandomMemberOf(tags, false), tags);
			Assert.Equal(4, tags.Length);
			// The upper bound is exclusive: SeededRange(1, 4) gives only 1 to 3.
			Assert.All(Enumerable.Range(0, 200).Select(i => KJDice.SeededRange(1, 4)), v => Assert.InRange(v, 1, 3));
		});
	}

	[Fact]
	public void PopupStackKeepsOnlyAnchorsAndEmptiesOnClose()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			// After Back, no menu popup may remain under the popup stack and the board's own
			// buttons are shown again.
			game.Do("tap Start", "tap Menu", "tap Share", "tap Share This Puzzle", "tap Close", "tap Rank", "tap Back");
			Assert.DoesNotContain("MENU", game.screen);
			Assert.Contains("Buttons: Menu, Rank, Reset", game.screen);
			Assert.Empty(Object.FindObjectOfType<KJPopUp>().GetComponentsInChildren<MenuPopup>());
		});
	}
}
