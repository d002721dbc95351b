/*
 * Builds the ordered tutorial steps once at initialization and tracks the current one through
 * progress. Game events call the pass steppers; a matching trigger only marks the step as passed,
 * and Deploy applies that advance, then deploys the new current step or, past the last step, flags
 * the profile as done, saves and hides the panel. Tutorial and TutorialTapPanel reach this class
 * through its singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : KJSingleton<TutorialManager> {

	public TutorialTapPanel tapPanel;

	private List<Tutorial> tutorialList;
	private Tutorial tutorial;

	/// <summary>
	/// Set by Step and consumed by the next Deploy, so one pass advances progress once however many
	/// times Deploy runs.
	/// </summary>
	private bool stepStandby = false;
	private int _progress = 0;
	public int progress {
		get {
			return _progress;
		}
		// Keeps CurrentTutorial in step with progress; any value at or past the list count clears
		// it to null.
		set {
			_progress = value;
			if (progress < tutorialList.Count) {
				_CurrentTutorial = tutorialList[progress];
			}
			else {
				_CurrentTutorial = null;
			}
		}
	}

	protected override void OnInitialize () {
		base.OnInitialize();

		tutorialList = new List<Tutorial>();

		// Each Add call replaces the tutorial field, so the lines after it configure the step just
		// added.
		AddTutorial("Welcome to Scramble 7!", Tutorial.PassTrigger.OnTapNext);
		tutorial.puzzleMode = Tutorial.PuzzleMode.Solved;
		tutorial.lockPuzzle = true;
		tutorial.hideUI = true;

		AddLeagueTutorial("Let's learn how to solve the puzzle!", Tutorial.PassTrigger.OnTapNext, 4, "M2AAAAAA");
		tutorial.lockPuzzle = true;
		tutorial.hideUI = true;
		tutorial.deployBoard = true;
		tutorial.autoSolve = true;

		AddLeagueTutorial("Swipe the blocks to move them.", Tutorial.PassTrigger.OnLineSolve, 2, "M2AAAAAA");
		tutorial.guidePuzzle = true;
		tutorial.hideUI = true;
		tutorial.deployBoard = true;

		// Mode stays None here, so this step inherits the tutorial league from the step before.
		AddTutorial("Line them up from 1 to 16.", Tutorial.PassTrigger.OnPuzzleSolve);
		tutorial.guidePuzzle = true;
		tutorial.hideUI = true;

		AddLeagueTutorial("This one can be done in 2 moves.", Tutorial.PassTrigger.OnPuzzleSolve, 2, "M2BBBBBB");
		tutorial.guidePuzzle = true;
		tutorial.hideUI = true;

		AddLeagueTutorial("This one takes 4 moves. It's harder!", Tutorial.PassTrigger.OnPuzzleSolve, 4, "M2DDDDDD");
		tutorial.guidePuzzle = true;
		tutorial.hideUI = true;

		AddLeagueTutorial("Great! Now try on your own.", Tutorial.PassTrigger.OnPuzzleSolve, 2, "M2ERERER");
		tutorial.hideUI = false;

		AddNaturalTutorial("Solve puzzles to level up!", Tutorial.PassTrigger.OnPuzzleSolve);
		tutorial.hideUI = false;
		
		// Selects the first of the eight steps as CurrentTutorial.
		progress = 0;
	}

	public bool IsActive {
		get {
			return progress < tutorialList.Count;
		}
	}


	#region Tutorial Properties

	/// <summary>
	/// Each property in this region reads false when no step is current.
	/// </summary>
	public bool UseTutorialLeague {
		get {
			return CurrentTutorial == null ? false : CurrentTutorial.UseTutorialLeague;
		}
	}

	public bool IsGuidePuzzle {
		get {
			return CurrentTutorial == null ? false : CurrentTutorial.guidePuzzle;
		}
	}

	public bool IsLockPuzzle {
		get {
			return CurrentTutorial == null ? false : CurrentTutorial.lockPuzzle;
		}
	}

	public bool IsAutoSolve {
		get {
			return CurrentTutorial == null ? false : CurrentTutorial.autoSolve;
		}
	}
	#endregion


	#region Pass Steppers

	public void OnTapNext () {
		if (CurrentTutorial != null && CurrentTutorial.passTrigger == Tutorial.PassTrigger.OnTapNext) {
			Step();
			Deploy();
		}
	}

	public void OnPuzzleSolved () {
		if (CurrentTutorial != null && CurrentTutorial.passTrigger == Tutorial.PassTrigger.OnPuzzleSolve) {
			Step();
			// Progress hasn't advanced yet, so this holds when the solved step is the last; Deploy
			// then moves past it and finishes the tutorial. Otherwise the panel hides and the
			// advance waits for the next Deploy call.
			if (progress == tutorialList.Count - 1) {
				Deploy();
			}
			else {
				GameScene.Singleton.tutorialPanel.Hide();
			}
		}
	}

	public void OnLineSolved () {
		if (CurrentTutorial != null && CurrentTutorial.passTrigger == Tutorial.PassTrigger.OnLineSolve) {
			Step();
			Deploy();
		}
	}
	#endregion

	public void Deploy () {
		if (stepStandby) {
			progress++;
			stepStandby = false;
		}

		// Once the profile is marked done, nothing deploys, though a pending advance is still
		// applied.
		if (!KJSingleton<Profile>.Singleton.tHasDoneTutorial) {
			if (progress < tutorialList.Count) {
				if (CurrentTutorial != null) {
					CurrentTutorial.Deploy();
				}
			}
			else {
				// Solving index 7, the last step, sets progress to 8 and lands here.
				KJSingleton<Profile>.Singleton.tHasDoneTutorial = true;
				DataController.Save();
				GameScene.Singleton.tutorialPanel.Hide();
			}
		}
	}

	#region Event Popups

	/// <summary>
	/// Each popup in this region shows one message with a single OK button that closes it through
	/// KJPopUp.Close.
	/// </summary>
	public void OnFirstGameOver () {
		StandardPopup.Deploy(
			"FAILED!",
			"Whoops, you ran out of moves! No worries, if you fail a puzzle, it will just reset so you can try again.",
			"OK",
			KJPopUp.Close
		);
	}

	public void OnTooEasy () {
		StandardPopup.Deploy(
			"Too Easy?",
			string.Empty,
			"OK",
			KJPopUp.Close
		);
	}

	public void OnFirstRankChange () {
		StandardPopup.Deploy(
			"LEVEL UP",
			"Congrats! The next set of puzzles will be harder, but you can change the difficulty anytime pressing on the gem button in the top left corner.",
			"OK",
			KJPopUp.Close
		);
	}

	public void OnTutorialClear () {
		StandardPopup.Deploy(
			"CONGRATS!",
			"Well done! You have now completed the tutorial. Good luck and happy solving!",
			"OK",
			KJPopUp.Close
		);
	}
	#endregion


	private void Step () {
		stepStandby = true;
	}

	private void AddTutorial (string text = "DEFAULT TEXT", Tutorial.PassTrigger passTrigger = Tutorial.PassTrigger.OnPuzzleSolve) {
		tutorial = new Tutorial();
		tutorial.text = text;
		tutorial.passTrigger = passTrigger;
		// Line-solve steps are always guided.
		if (passTrigger == Tutorial.PassTrigger.OnLineSolve) {
			tutorial.guidePuzzle = true;
		}
		tutorialList.Add(tutorial);
	}

	/// <summary>
	/// tier becomes puzzleLevel, which Tutorial.Deploy writes to the tutorial league's mValue.
	/// </summary>
	private void AddLeagueTutorial (string text = "DEFAULT TEXT", Tutorial.PassTrigger passTrigger = Tutorial.PassTrigger.OnPuzzleSolve, int tier = 2, string key = "") {
		AddTutorial(text, passTrigger);
		tutorial.puzzleLevel = tier;
		tutorial.puzzleKey = key;
		tutorial.puzzleMode = Tutorial.PuzzleMode.ForceLeague;
	}

	private void AddNaturalTutorial (string text = "DEFAULT TEXT", Tutorial.PassTrigger passTrigger = Tutorial.PassTrigger.OnPuzzleSolve) {
		AddTutorial(text, passTrigger);
		tutorial.puzzleMode = Tutorial.PuzzleMode.Natural;
	}

	/// <summary>
	/// Written only by the progress setter.
	/// </summary>
	private Tutorial _CurrentTutorial = null;
	public Tutorial CurrentTutorial {
		get {
			return _CurrentTutorial;
		}
	}

	public Tutorial TutorialAtId (int id) {
		// Ids double as list indices; an id outside the list throws ArgumentOutOfRangeException.
		return tutorialList[id];
	}
}
