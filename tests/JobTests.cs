// One test a job, each on a new game driven through the host's commands as a player drives it.
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class JobTests
{
	/// <summary>
	/// Four right-aligned rows, in the same form that Game.Grid picks out of the screen, so a board
	/// can be compared with a solved one as a string.
	/// </summary>
	private const string Solved = "  1  2  3  4\n  5  6  7  8\n  9 10 11 12\n 13 14 15 16";

	[Fact]
	public void TitleScreenIntroThenTapEntersTheGame()
	{
		// The lambda uses only its prefs argument and statics, because Fresh.Run calls the
		// same-named method on a fresh copy of the assemblies and would lose anything captured.
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs);
			Assert.Contains("Logo\nButtons: Start, Reset", game.screen);
			game.Do("tap Start");
			Assert.Contains("Tutorial: Welcome to", game.screen);
			Assert.Equal(Solved, game.Grid);
		});
	}

	[Fact]
	public void TitleResetAsksCancelKeepsResetClears()
	{
		Fresh.Run(prefs =>
		{
			// Written before the Game starts so that it is read as saved data; tutorialDone marks
			// the tutorial as done so the Reset button has saved data to clear.
			PlayerPrefs.SetFloat("M2_xp", 150);
			Game game = new Game(prefs, tutorialDone: true);
			// CANCEL must leave the saved tutorial flag untouched; RESET must clear both
			// PlayerPrefs and the in-memory Profile, including the 150 XP written above.
			game.Do("tap Reset");
			Assert.Contains("Do you want to reset all saved data?\n  [RESET]\n  [CANCEL]", game.screen);
			game.Do("tap CANCEL");
			Assert.Equal("True", PlayerPrefs.GetString("p_tHasDoneTutorial"));
			game.Do("tap Reset", "tap RESET");
			Assert.Contains("Data has been reset.", game.screen);
			Assert.Equal(string.Empty, PlayerPrefs.GetString("p_tHasDoneTutorial"));
			Assert.False(Profile.Singleton.tHasDoneTutorial);
			Assert.Equal(0f, Profile.Singleton.leagueList[0].xp);
		});
	}

	[Fact]
	public void TutorialRunsThroughAndItsProgressSurvivesARestart()
	{
		// Run returns the prefs file path; passing it to the second Run makes that fresh game read
		// the same file, as a restart would.
		string saved = Fresh.Run(prefs =>
		{
			Game game = new Game(prefs);
			game.Do("tap Start", "tap TapPanel");
			Assert.Contains("Tutorial: Let's learn how to solve the puzzle!", game.screen);
			Assert.NotEqual(Solved, game.Grid);
			game.Do("wait 3");
			Assert.Equal(Solved, game.Grid);
			Assert.Contains("Buttons: Reset, TapPanel", game.screen);

			game.Do("tap TapPanel");
			Assert.Contains("Tutorial: Swipe the blocks to move them.", game.screen);
			ShiftData last = game.Board.shiftDataList.Last();
			string grid = game.Grid;
			int other = game.Board.LineAtAxis((last.lineId + 1) % 4, last.axis)[0].tag;
			game.Do("drag " + other + (last.axis == Tile.Axis.x ? " left" : " down"));
			Assert.Equal(grid, game.Grid);
			game.Solve();
			Assert.Contains("Solved on first attempt. Well done. Keep going!", game.screen);

			// Each tutorial step in turn is solved by undoing its recorded scramble.
			foreach (string step in new[] { "This one can be done in 2 moves.", "This one takes 4 moves. It's harder!" })
			{
				game.Do("tap Next");
				Assert.Contains("Tutorial: " + step, game.screen);
				game.Solve();
			}
			game.Do("tap Next");
			Assert.Contains("Tutorial: Great! Now try on your own.", game.screen);
			game.Do("tap Menu");
			Assert.Contains("LOCKED", game.screen);
			game.Do("tap Close");
		});

		// No tutorialDone here: the tutorial resumes at the step reached in the first run only
		// because that progress was saved to the file.
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs);
			game.Do("tap Start");
			Assert.Contains("Tutorial: Great! Now try on your own.", game.screen);
			game.Solve();
			game.Do("tap Next");
			Assert.Contains("Tutorial: Solve puzzles to level up!", game.screen);
			game.Solve();
			game.Do("tap Next");
			Assert.Contains("Well done! You have now completed the tutorial.", game.screen);
			game.Do("tap OK", "tap Menu");
			Assert.Contains("MENU", game.screen);
		}, saved);
	}

	[Fact]
	public void APuzzleWrapsCountsRefundsAndIsSolved()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start");
			// Shifting a four-tile row by four brings it back where it was, and the screen still
			// shows two moves left, so that drag costs no move.
			game.Do("drag 1 left 4");
			Assert.Contains("Moves left: Moves2 MovesLeft", game.screen);
			string[] row = game.Row(0);
			// Dragging the row's last tile right wraps it to the front, and this one does cost a
			// move.
			game.Do("drag " + row[3] + " right");
			Assert.Equal(new[] { row[3], row[0], row[1], row[2] }, game.Row(0));
			Assert.Contains("Moves left: Moves1 MoveLeft", game.screen);

			string key = game.League.key;
			// Resetting after a move starts a second attempt, which is what the "2 attempts"
			// message and its 25 XP reflect.
			game.Do("tap Reset");
			game.Solve();
			Assert.Equal(Solved, game.Grid);
			Assert.Contains("Sound: PuzzleSolved", game.log);
			Assert.Contains("Tier 2 Puzzle", game.screen);
			Assert.Contains("Solved in 2 attempts. You have gained 25 XP.", game.screen);
			game.Do("tap Next");
			Assert.NotEqual(Solved, game.Grid);
			Assert.NotEqual(key, game.League.key);
		});
	}

	[Fact]
	public void RunningOutOfMovesShakesAndResetsTheSamePuzzle()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start");
			string start = game.Grid;
			// Tier 2 allows two moves, so two drags that don't solve the puzzle use them up and
			// count a second attempt.
			game.Do("drag 1 right", "drag 1 right");
			Assert.Contains("FAILED!", game.screen);
			Assert.Equal(2, game.League.attempts);
			game.Do("tap OK");
			Assert.Equal(start, game.Grid);
			// The second run-out shows no FAILED popup but still counts a third attempt and
			// restores the same start grid.
			game.Do("drag 1 down", "drag 1 down");
			Assert.DoesNotContain("FAILED!", game.screen);
			Assert.Equal(3, game.League.attempts);
			Assert.Equal(start, game.Grid);
		});
	}

	[Fact]
	public void ResetButtonReplaysThePuzzleOnlyAfterAMove()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			// Reset before any move counts no attempt; only after a move does it raise attempts to
			// 2 and restore both the grid and the move count.
			game.Do("tap Start", "tap Reset");
			string start = game.Grid;
			Assert.Equal(1, game.League.attempts);
			game.Do("drag 1 right", "tap Reset");
			Assert.Equal(2, game.League.attempts);
			Assert.Equal(start, game.Grid);
			Assert.Contains("Moves left: Moves2 MovesLeft", game.screen);
		});
	}

	[Fact]
	public void HintsCostATokenCycleAndStopAtTheTiersLimit()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			// Each hint costs one token (5 down to 4, then 3), and "wait 3" cycles the shown hint
			// back to the first. A tier 2 puzzle gives two hints, so the third request is refused
			// and costs nothing.
			game.Do("tap Start", "tap Menu", "tap Get Hint");
			Assert.Contains("Hint: The first move ", game.screen);
			game.Do("tap Menu");
			Assert.Contains("4 Tokens", game.screen);
			game.Do("tap Get Hint");
			Assert.Contains("Hint: The second move involves the ", game.screen);
			game.Do("wait 3");
			Assert.Contains("Hint: The first move ", game.screen);
			game.Do("tap Menu", "tap Get Hint");
			Assert.Contains("You cannot get any more hints for this puzzle!", game.screen);
			Assert.Equal(3, Profile.Singleton.tokens);
		});
	}

	[Fact]
	public void SkipCostsATokenButIsFreeForASharedPuzzle()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start");
			string key = game.League.key;
			// Skipping a normal puzzle costs a token and gives a new key; skipping the shared
			// puzzle loaded afterwards returns to tier 2 at no cost.
			game.Do("tap Menu", "tap Skip Puzzle");
			Assert.NotEqual(key, game.League.key);
			Assert.Equal(4, Profile.Singleton.tokens);

			game.Do("tap Menu", "tap Share", "tap Load a Puzzle", "type Q3AB12CD", "tap Load", "tap Menu");
			Assert.Contains("[Skip Puzzle]", game.screen);
			game.Do("tap Skip Puzzle");
			Assert.Contains("Tier: 2", game.screen);
			Assert.Equal(4, Profile.Singleton.tokens);
		});
	}

	[Fact]
	public void TiersShowProgressAndOpenOnlyWhenUnlocked()
	{
		Fresh.Run(prefs =>
		{
			// With p_leagueMax at 1, Tier 3 opens while Tier 4 stays locked; the 70 XP written
			// here is what yields the 40% bar and the 105 XP shown in the rank popup.
			PlayerPrefs.SetInt("p_leagueMax", 1);
			PlayerPrefs.SetFloat("M2_xp", 70);
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start", "tap Rank");
			Assert.Contains("2 Moves Puzzle\n  2\n  Level 1\n  0 Puzzles Solved\n  You have not yet made any attempts on this puzzle. You need 105 XP", game.screen);
			Assert.Contains("Bar: 40%", game.screen);
			game.Do("tap Switch Tier");
			Assert.Contains("Buttons: Tier 2, Tier 3, Tier 4, Tier 5, Tier 6, Tier 7, Back, Close", game.screen);
			game.Do("tap Tier 4");
			Assert.Contains("You have not unlocked this puzzle yet.", game.screen);
			game.Do("tap Close", "tap Rank", "tap Switch Tier", "tap Tier 3");
			Assert.Contains("Tier: 3\nButtons: Menu, Rank, Reset", game.screen);
			Assert.Contains("Moves left: Moves3 MovesLeft", game.screen);
		});
	}

	[Fact]
	public void LevellingUpOpensTheNextTier()
	{
		Fresh.Run(prefs =>
		{
			// With 150 XP on each tier, one solve fills the bar: Next moves on to tier 3 with the
			// harder-puzzles notice, and solving tier 3 raises leagueMax to 2.
			PlayerPrefs.SetFloat("M2_xp", 150);
			PlayerPrefs.SetFloat("M3_xp", 150);
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start");
			game.Solve();
			Assert.Contains("You have gained 50 XP.", game.screen);
			Assert.Contains("Bar: 100%", game.screen);
			game.Do("tap Next");
			Assert.Contains("Congrats! The next set of puzzles will be harder", game.screen);
			Assert.Contains("Tier: 3", game.screen);
			Assert.Equal(1, Profile.Singleton.leagueList[0].level);

			game.Do("tap OK");
			game.Solve();
			game.Do("tap Next");
			Assert.Contains("Congratulations! You have now leveled up on this tier of puzzles!", game.screen);
			Assert.Equal(2, Profile.Singleton.leagueMax);
		});
	}

	[Fact]
	public void SharingShowsAndCopiesTheKey()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			// Copy Code puts the league key into UniPasteBoard, where the test reads it back.
			game.Do("tap Start", "tap Menu", "tap Share", "tap Share This Puzzle");
			Assert.Contains("  " + game.League.key + "\n  [Copy Code]", game.screen);
			game.Do("tap Copy Code");
			Assert.Contains("CODE COPIED", game.screen);
			Assert.Equal(game.League.key, UniPasteBoard.GetClipBoardString());
		});
	}

	[Fact]
	public void LoadingASharedKeyPlaysItsScrambleInShareMode()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start");
			string start = game.Grid;
			// The key is copied before the drag, so the pasted key must reproduce the unmoved
			// start grid.
			game.Do("tap Menu", "tap Share", "tap Share This Puzzle", "tap Copy Code", "tap Close", "drag 1 right");
			// An empty key and one with a stray character are both rejected; only the pasted key
			// loads, in share mode (Tier S). Solving that puzzle gives no XP and returns to tier
			// 2.
			game.Do("tap Menu", "tap Share", "tap Load a Puzzle", "tap Load");
			Assert.Contains("INVALID KEY", game.screen);
			game.Do("type Q3AB12C!", "tap Load");
			Assert.Contains("INVALID KEY", game.screen);
			game.Do("paste", "tap Load");
			Assert.Contains("Tier: S", game.screen);
			Assert.Equal(start, game.Grid);
			game.Do("tap Rank");
			Assert.Contains("SHARED PUZZLE", game.screen);
			Assert.Contains("Buttons: Skip, Close, Close", game.screen);
			game.Do("tap Close");
			game.Solve();
			Assert.Contains("You no longer gain XP for this tier.", game.screen);
			Assert.Contains("Tier: 2", game.screen);
		});
	}

	[Fact]
	public void MenuResetsTheGameOrExitsToTheTitle()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start", "tap Menu", "tap Exit to Menu");
			Assert.Contains("Logo\nButtons: Start, Reset", game.screen);
			game.Do("tap Start", "tap Menu", "tap Reset Game Data");
			Assert.Contains("Are you sure you want to reset all saved data?", game.screen);
			game.Do("tap Cancel");
			Assert.Equal("True", PlayerPrefs.GetString("p_tHasDoneTutorial"));
			game.Do("tap Menu", "tap Reset Game Data", "tap Reset");
			Assert.Contains("Logo\nButtons: Start, Reset", game.screen);
			Assert.Equal(string.Empty, PlayerPrefs.GetString("p_tHasDoneTutorial"));
			game.Do("tap Start");
			Assert.Contains("Tutorial: Welcome to", game.screen);
		});
	}

	[Fact]
	public void TokenShopListsTheProductsAndBuysOnlyWhenPaid()
	{
		Fresh.Run(prefs =>
		{
			// Zero tokens makes Get Hint lead to the shop. Only hc2 has a stub price set, so the
			// other products show their own labels.
			PlayerPrefs.SetInt("p_tokens", 0);
			GoogleIAB.prices["hc2"] = "$1.99";
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start", "tap Menu", "tap Get Hint", "tap Get More Tokens");
			Assert.Contains("TOKENS\n  0 Tokens\n  [Product1 (10 tokens)]\n  [$1.99 (30 tokens)]\n  [Product3 (70 tokens)]\n  [Product4 (160 tokens)]", game.screen);
			game.Do("tap Product1");
			Assert.Contains("purchaseFailedEvent: unpaid", game.screen);
			Assert.Equal(0, Profile.Singleton.tokens);

			// The stub reads paid when the purchase is made, so it must be set before the tap.
			GoogleIAB.paid = true;
			game.Do("tap Close", "tap Menu", "tap Get Hint", "tap Get More Tokens", "tap $1.99");
			Assert.Contains("Purchase successful.", game.screen);
			Assert.Equal(30, Profile.Singleton.tokens);
		});
	}

	[Fact]
	public void FreeTokenAdComesAfterTwelveTriesAndTimeAndPaysOnlyWhenWatched()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start");
			// Twelve tries on their own bring no offer; only after 180 seconds more does the next
			// reset show the ad offer.
			for (int i = 0; i < 12; i++)
				game.Do("drag 1 right", "tap Reset");
			Assert.DoesNotContain("OFFER", game.screen);
			game.Do("wait 180", "drag 1 right", "tap Reset");
			Assert.Contains("Do you want to watch a video advertisment to get a free token?", game.screen);

			// A skipped ad leaves tokens at 5; a finished ad adds one token, making 6.
			Advertisement.result = ShowResult.Skipped;
			game.Do("tap Get Free Token");
			Assert.Contains("You must not skip the Ad to get a free token!", game.screen);
			Assert.Equal(5, Profile.Singleton.tokens);
			Advertisement.result = ShowResult.Finished;
			game.Do("tap Watch Again");
			Assert.Contains("CONGRATS!\n  Enjoy your free token!", game.screen);
			Assert.Equal(6, Profile.Singleton.tokens);
		});
	}

	[Fact]
	public void SavedProgressComesBackAfterARestart()
	{
		string saved = Fresh.Run(prefs =>
		{
			PlayerPrefs.SetFloat("M2_xp", 150);
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start");
			game.Solve();
			game.Do("tap Next", "tap OK", "drag 1 right", "tap Reset", "tap Menu", "tap Get Hint");
			// Summary is written beside the prefs file because a lambda given to Fresh.Run can't
			// capture it. Quit saves the prefs, and the second run, which has no tutorialDone,
			// must rebuild the same Summary from the file alone.
			File.WriteAllText(prefs + ".expected", Summary());
			game.host.Quit();
		});

		Fresh.Run(prefs =>
		{
			new Game(prefs);
			Assert.Equal(File.ReadAllText(prefs + ".expected"), Summary());
		}, saved);
	}

	/// <summary>
	/// Joins the Profile's fields, the tutorial progress and each league's saved fields, separated
	/// by "|", so that any field that isn't restored changes the string.
	/// </summary>
	private static string Summary()
	{
		Profile p = Profile.Singleton;
		return string.Join(",", p.tokens, p.leagueId, p.leagueMax, p.tHasDoneTutorial, p.tRankSwitch, TutorialManager.Singleton.progress)
			+ string.Concat(p.leagueList.Select(l => "|" + string.Join(",", l.xp, l.level, l.solveCount, l.key, l.needsNewKey, l.attempts, l.hintCount)));
	}

	[Fact]
	public void EachAttemptReportsItsAchievementProgress()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			// The first attempt and the attempt started by Reset each log their own report,
			// numbered 1 and 2.
			game.Do("tap Start", "drag 1 right", "tap Reset");
			Assert.Contains("[white] Report Ach: 4 // 1", game.log);
			Assert.Contains("[white] Report Ach: 4 // 2", game.log);
		});
	}

	[Fact]
	public void PopupLayerGoesBackClosesAndTimesOut()
	{
		Fresh.Run(prefs =>
		{
			Game game = new Game(prefs, tutorialDone: true);
			game.Do("tap Start", "tap Menu", "tap Share", "tap Share This Puzzle", "tap Back");
			Assert.Contains("MENU", game.screen);
			game.Do("tap Close");
			Assert.Contains("Moves left: Moves2 MovesLeft\nTier: 2\nButtons: Menu, Rank, Reset", game.screen);
			game.Do("tap Rank", "tap Back");
			Assert.DoesNotContain("Moves Puzzle", game.screen);

			// The wait popup stays up with no buttons for 29 seconds and is gone by 31, so it
			// times out on its own.
			KJPopUp.DeployWait();
			game.Do("wait 29");
			Assert.Contains("(please wait)\nButtons: \n", game.screen);
			game.Do("wait 2");
			Assert.Contains("Buttons: Menu, Rank, Reset", game.screen);

			CopyPopup.Deploy();
			game.Do("wait 1");
			// The copy popup shows the league key as its input text, followed by the underscore.
			Assert.Contains("Copy\n  This is the copy code.\n  Input: " + game.League.key + "_\n  [B1]\n  [B1]", game.screen);
			game.Do("tap Close");
			KJTemplatePopup.Deploy("Header", "Body", "One", KJPopUp.Close, "Two", null);
			game.Do("wait 1");
			Assert.Contains("Header\n  Body\n  [One]\n  [Two]", game.screen);
			// One was given KJPopUp.Close, so tapping it must return to the game screen.
			game.Do("tap One");
			Assert.Contains("Buttons: Menu, Rank, Reset", game.screen);

			// Pass 0 pops the two anchor popups with two Backs, the first of which shows First
			// again; pass 1 removes both with one Close. In both passes the references must
			// compare equal to null afterwards, as destroyed engine objects do.
			for (int close = 0; close < 2; close++)
			{
				StandardPopup first = StandardPopup.Deploy("First");
				first.isAnchor = true;
				game.Do("wait 1");
				StandardPopup second = StandardPopup.Deploy("Second");
				second.isAnchor = true;
				game.Do("wait 1");
				if (close == 0)
				{
					KJPopUp.Back();
					game.Do("wait 1");
					Assert.Contains("  First\n", game.screen);
					KJPopUp.Back();
				}
				else KJPopUp.Close();
				game.Do("wait 1");
				Assert.Contains("Buttons: Menu, Rank, Reset", game.screen);
				Assert.True(first == null && second == null);
			}
		});
	}

	[Fact]
	public void ScrollBarHidesWhenAllFitsAndSizesAndPlacesItsThumb()
	{
		Fresh.Run(prefs =>
		{
			GameObject bar = new GameObject("Bar");
			((RectTransform)bar.transform).sizeDelta = new Vector2(10, 400);
			KJScrollBar scrollBar = bar.AddComponent<KJScrollBar>();
			scrollBar.thumb = new GameObject("Thumb").AddComponent<UnityEngine.UI.Image>();
			// The thumb gets the bar's length times the second argument over the first: 400 × 300
			// / 1200 = 100. It sits at +150 for 0 and at −150 for 1, that is ±(400 − 100) / 2, and
			// the bar hides when the first argument is the smaller.
			scrollBar.Init(1200, 300);
			Assert.Equal(100, scrollBar.thumb.rectTransform.sizeDelta.y);
			scrollBar.Deploy(0);
			Assert.Equal(150, scrollBar.thumb.transform.localPosition.y);
			scrollBar.Deploy(1);
			Assert.Equal(-150, scrollBar.thumb.transform.localPosition.y);
			scrollBar.Init(300, 1200);
			Assert.False(bar.activeSelf);
		});
	}
}
