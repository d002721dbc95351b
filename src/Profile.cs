/*
 * Singleton that holds the player's progress: six ranked leagues, a shared league for puzzles
 * opened from a key, a tutorial league, tokens, XP and tutorial flags. The League property picks
 * the league the rest of the game works on, checking tutorial state first and then mode.
 * DataController reads and writes these fields directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class Profile : KJSingleton<Profile> {

	#region Properties
	#region Mode
	public enum Mode {Normal, Share}
	public Mode _mode;
	public Mode mode {
		get {
			return _mode;
		}
		set {
			_mode = value;
			// Setting mode also tells GameScene to switch, so OnInitialize assigns _mode directly
			// and skips that call.
			GameScene.Singleton.SwitchModeTo(_mode);
		}
	}
	#endregion

	#region shareLeague
	public League shareLeague;
	#endregion

	#region tutorialLeague
	public League tutorialLeague;
	#endregion
	#region Leagues
	public List<League> leagueList = new List<League>();
	public int leagueId;
	public int leagueMax;
	#endregion

	#region Tokens
	public int tokens = 5;
	#endregion

	#region XP
	public float xp;
	#endregion

	#region tHasDoneTutorial
	public bool tHasDoneTutorial;
	#endregion

	#region tFirstGameOver
	public bool tFirstGameOver;
	#endregion

	#region tTutorialClear
	public bool tTutorialClear;
	#endregion

	#region tRankSwitch
	public bool tRankSwitch;
	#endregion
	#endregion

	#region Functionality

	#region OnInitialize
	protected override void OnInitialize()
	{
		_mode = Mode.Normal;
		
		// List order sets leagueId: index 0 is Tier 2 and index 5 is Tier 7.
		AddLeague("Tier 2", 2, 1f, "RankGreen", new Color(0.6f, 1f, 0.2f, 1f), new Color(0.6f, 1f, 0.2f, 1f));
		AddLeague("Tier 3", 3, 1f, "RankTeal", new Color(1f, 1f, 1f, 1f), new Color(0f, 0.4f, 0.4f, 1f));
		AddLeague("Tier 4", 4, 1f, "RankBlue", new Color(0.1f, 0.2f, 1f, 1f), new Color(0f, 0f, 1f, 1f));
		AddLeague("Tier 5", 5, 1f, "RankPurple", new Color(1f, 0.5f, 1f, 1f), new Color(0.3f, 0f, 0.6f, 1f));
		AddLeague("Tier 6", 6, 1f, "RankYellow", new Color(1f, 0.7f, 0f, 1f), new Color(0.5f, 0.3f, 0f, 1f));
		AddLeague("Tier 7", 7, 1f, "RankRed", new Color(1f, 0.8f, 0.6f, 1f), new Color(1f, 0f, 0f, 1f));

		// The shared and tutorial leagues have xpFactor 0, so their MaxXP is 0 and any XP they
		// gain is capped back to 0.
		shareLeague = new League("Shared", 0, 0f);
		tutorialLeague = new League("Tutorial", 2, 0f);

		base.OnInitialize();
	}
	#endregion

	#region Reset
	/// <summary>
	/// The saved keys are deleted and then loaded back, so the leagues in memory start over too.
	/// </summary>
	public void Reset() {
		leagueId = 0;
		leagueMax = 0;
		xp = 0;
		tokens = 5;
		tHasDoneTutorial = false;
		tFirstGameOver = false;
		tTutorialClear = false;
		tRankSwitch = false;
		TutorialManager.Singleton.progress = 0;
		DataController.ClearSavedData();
		DataController.Load();
	}
	#endregion

	#region CheckXP
	public bool CheckXP() {
		if(League.CanGainXP) {
			// Returns true when the active league can still level and its XP has reached the
			// threshold.
			if(League.xp >= League.MaxXP) {
				return true;
			}
		}
		return false;
	}
	#endregion

	#region League
	public League League {
		get {
			if(TutorialManager.Singleton.UseTutorialLeague) {
				return tutorialLeague;
			}
			if(Profile.Singleton.mode == Profile.Mode.Normal) {
				return leagueList[leagueId];
			}
			return shareLeague;
		}
	}

	public void LoadShare(string key) {
		int seed  = Encoder.Singleton.SeedFromKey(key);
		// SeedFromKey returns 0 for a malformed key, so such keys leave the profile unchanged.
		if(seed == 0) {
			return;
		}
		// Mode is switched before the writes, so League resolves to the shared league unless the
		// tutorial league is in use.
		Profile.Singleton.mode = Profile.Mode.Share;
		Profile.Singleton.League.key = key;
		Profile.Singleton.League.needsNewKey = false;
		Profile.Singleton.League.seed = seed;
		KJDice.SetListForSeed(seed, 100);
		Profile.Singleton.League.mValue = Encoder.Singleton.MValueFromKey(key);
		GameScene.Singleton.ChangeTier(0);
	}

	public int TotalSolveCount {
		get {
			int count = 0;
			foreach(League league in leagueList) {
				// Only the ranked leagues are counted, so solves in the shared and tutorial
				// leagues are left out.
				count += league.solveCount;
			}
			return count;
		}
	}

	private void AddLeague(string name, int mValue, float xpFactor, string iconName, Color colorStart, Color colorEnd) {
		
		League league = new League(name, mValue, xpFactor, iconName);
		league.pColorStart = colorStart;
		league.pColorEnd = colorEnd;

		leagueList.Add(league);
	}
	#endregion
	#endregion
}
