/*
 * Holds one tutorial step's settings and, on Deploy, pushes them into the scene: panel text, a
 * forced tutorial league puzzle, the tap prompt, the UI and the board.
 */
using UnityEngine;

public class Tutorial {

	public enum PassTrigger {
		OnLineSolve,
		OnPuzzleSolve,
		OnTapNext
	}

	public enum PuzzleMode {
		None,
		ForceLeague,
		Natural,
		Solved
	}

	/// <summary>
	/// Shared counter handing out ids 0, 1, 2 in construction order; UseTutorialLeague treats an id
	/// as the step's index in TutorialManager's list.
	/// </summary>
	private static int maxId = 0;

	private int id;

	public string text;
	public bool guidePuzzle;
	public bool lockPuzzle;
	public bool deployBoard;
	public bool autoSolve;
	public string puzzleKey = string.Empty;
	public int puzzleLevel = 2;
	public PassTrigger passTrigger;
	public PuzzleMode puzzleMode;
	public bool hideUI;

	public Tutorial () {
		id = maxId;
		maxId++;
	}

	public void Deploy () {
		GameScene.Singleton.tutorialPanel.Show(text);

		if (puzzleMode == PuzzleMode.ForceLeague) {
			KJSingleton<Profile>.Singleton.tutorialLeague.key = puzzleKey;
			KJSingleton<Profile>.Singleton.tutorialLeague.seed = KJSingleton<Encoder>.Singleton.SeedFromKey(puzzleKey);
			KJSingleton<Profile>.Singleton.tutorialLeague.needsNewKey = false;
			KJDice.SetListForSeed(KJSingleton<Profile>.Singleton.tutorialLeague.seed);
			KJSingleton<Profile>.Singleton.tutorialLeague.mValue = puzzleLevel;
			KJSingleton<Profile>.Singleton.tutorialLeague.attempts = 0;
		}

		// The tap prompt appears after a 1f KJTime delay, except on steps that auto-solve.
		if (passTrigger == PassTrigger.OnTapNext && !autoSolve) {
			KJTime.Add(KJSingleton<TutorialManager>.Singleton.tapPanel.Show, 1f, 1);
		}

		if (hideUI) {
			GameScene.Singleton.uiPanel.Hide();
		}
		else {
			GameScene.Singleton.uiPanel.Show();
		}

		// The tutorial league fields above are already written when the board resets.
		if (deployBoard) {
			GameScene.Singleton.board.Reset();
		}
	}

	public bool UseTutorialLeague {
		get {
			if (puzzleMode == PuzzleMode.ForceLeague) {
				return true;
			}
			else if (puzzleMode == PuzzleMode.None && id != 0) {
				return KJSingleton<TutorialManager>.Singleton.TutorialAtId(id - 1).UseTutorialLeague;
			}
			else {
				return false;
			}
		}
	}
}
