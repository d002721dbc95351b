/*
 * Saves the profile singleton, tutorial progress and each league in leagueList to PlayerPrefs, and
 * reads them back. Save writes the top-level fields under fixed keys, then every league under keys
 * built from its id, and flushes with PlayerPrefs.Save. Load reads the same keys, matching leagues
 * only by id, so leagues that are not yet in leagueList get no saved data.
 */
using UnityEngine;

public class DataController {

	const string prefix = "p_";

	public DataController() {

	}

	public static void Save() {
		SubSaveInt("p_leagueId", Profile.Singleton.leagueId);
		SubSaveInt("p_leagueMax", Profile.Singleton.leagueMax);
		SubSaveFloat("p_xp", Profile.Singleton.xp);
		SubSaveInt("p_tokens", Profile.Singleton.tokens);
		// Booleans are stored as strings through ToString, giving "True" or "False", and
		// SubLoadBool parses them back.
		SubSaveString("p_tHasDoneTutorial", Profile.Singleton.tHasDoneTutorial.ToString());
		SubSaveString("p_tRankSwitch", Profile.Singleton.tRankSwitch.ToString());
		SubSaveString("p_tTutorialClear", Profile.Singleton.tTutorialClear.ToString());
		SubSaveString("p_tFirstGameOver", Profile.Singleton.tFirstGameOver.ToString());
		SubSaveInt("p_tProgress", TutorialManager.Singleton.progress);
		foreach(League league in Profile.Singleton.leagueList) {
			EncodeLeague(league);
		}
		PlayerPrefs.Save();
		KJ.Debug.Log("Game Saved");
		KJ.Debug.Log("T: " + Profile.Singleton.tHasDoneTutorial.ToString());
	}

	public static void Load() {
		// Each top-level load passes the field's current value as the default, so a missing key
		// leaves the in-memory value as it is.
		Profile.Singleton.leagueId = SubLoadInt("p_leagueId", Profile.Singleton.leagueId);
		Profile.Singleton.leagueMax = SubLoadInt("p_leagueMax", Profile.Singleton.leagueMax);
		Profile.Singleton.xp = SubLoadFloat("p_xp", Profile.Singleton.xp);
		Profile.Singleton.tokens = SubLoadInt("p_tokens", Profile.Singleton.tokens);
		Profile.Singleton.tHasDoneTutorial = SubLoadBool("p_tHasDoneTutorial", Profile.Singleton.tHasDoneTutorial);
		Profile.Singleton.tRankSwitch = SubLoadBool("p_tRankSwitch", Profile.Singleton.tRankSwitch);
		Profile.Singleton.tTutorialClear = SubLoadBool("p_tTutorialClear", Profile.Singleton.tTutorialClear);
		Profile.Singleton.tFirstGameOver = SubLoadBool("p_tFirstGameOver", Profile.Singleton.tFirstGameOver);
		TutorialManager.Singleton.progress = SubLoadInt("p_tProgress", TutorialManager.Singleton.progress);
		foreach(League league in Profile.Singleton.leagueList) {
			DecodeLeague(league);
		}
		KJ.Debug.Log("Game Loaded");
		KJ.Debug.Log("T: " + Profile.Singleton.tHasDoneTutorial.ToString());
	}

	public static void ClearSavedData() {
		KJ.Debug.Log("Clear Saved Data");
		// Removes every PlayerPrefs key, not only the ones written by Save.
		PlayerPrefs.DeleteAll();
	}

	private static void EncodeLeague(League league) {
		// Keys are the league id plus a field name: a league built with mValue 3 has id "M3", so
		// its attempts are stored under "M3_attempts".
		string prefix = league.id + "_";
		SubSaveInt(prefix + "attempts",league.attempts);
		SubSaveInt(prefix + "hintCount",league.hintCount);
		SubSaveString(prefix + "key",league.key);
		SubSaveString(prefix + "needsNewKey",league.needsNewKey.ToString());
		SubSaveInt(prefix + "level",league.level);
		SubSaveInt(prefix + "solveCount",league.solveCount);
		SubSaveFloat(prefix + "xp",league.xp);
	}

	private static void DecodeLeague(League league) {
		string prefix = league.id + "_";
		league.attempts = SubLoadInt(prefix + "attempts",0);
		league.hintCount = SubLoadInt(prefix + "hintCount",0);
		// League defaults are fixed rather than taken from memory, so a league with no saved data
		// gets 0 attempts, an empty key and needsNewKey true.
		league.key = SubLoadString(prefix + "key",string.Empty);
		league.needsNewKey = bool.Parse(SubLoadString(prefix + "needsNewKey","true"));
		// The seed is rebuilt from the loaded key rather than stored. An empty key is shorter than
		// three characters, so SeedFromKey returns 0 for it.
		league.seed = Encoder.Singleton.SeedFromKey(league.key);
		league.level = SubLoadInt(prefix + "level",0);
		league.solveCount = SubLoadInt(prefix + "solveCount",0);
		league.xp = SubLoadFloat(prefix + "xp");
	}

	private static void SubSaveString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}

	private static void SubSaveInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}

	private static void SubSaveFloat(string key, float value) {
		PlayerPrefs.SetFloat(key, value);
	}

	private static string SubLoadString(string key, string value = "") {
		return PlayerPrefs.GetString(key, value);
	}

	private static bool SubLoadBool(string key, bool value = false) {
		// GetString returns an empty string for a missing key, which bool.TryParse rejects, so the
		// caller's default is used.
		string str = PlayerPrefs.GetString(key);
		bool val = false;
		if (!bool.TryParse(str, out val)) {
			val = value;
		}
		return val;
	}

	private static int SubLoadInt(string key, int value = 0) {
		return PlayerPrefs.GetInt(key, value);
	}

	private static float SubLoadFloat(string key, float value = 0) {
		return PlayerPrefs.GetFloat(key, value);
	}
}
