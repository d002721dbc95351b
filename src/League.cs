/*
 * Holds one difficulty tier's progress: XP within the current level, the level index, solve and
 * hint counts, and the key and seed of the current puzzle. XP thresholds come from a shared table
 * scaled by xpFactor. Once level reaches the table's length, MaxXP is 0 and the league gains no
 * more XP.
 */
using UnityEngine;

public class League {

	#region Properties

	public string name = "Silver";
	public int mValue = 1;
	public float xp;
	public float xpFactor;
	public int seed;
	public string key = string.Empty;
	public string iconName = "RankYellow";
	public bool needsNewKey = true;
	public int attempts = 1;
	public int hintCount;
	public const int kMaxHints = 3;

	public Color pColorStart = new Color(1f,1f,1f,1f); 
	public Color pColorEnd = new Color(0f,0f,1f,0f);
	#endregion

	#region Properties

	#region Rank Info
	private static int[] kMaxXPList = new int[]{175, 400, 600, 1000};
	public int level;
	public int solveCount;
	public string id = "M";
	#endregion

	#region constructor
	public League(string name, int mValue, float xpFactor = 1f, string iconName = "RankYellow") {
		this.name = name;
		this.mValue = mValue;
		this.xpFactor = xpFactor;
		this.iconName = iconName;

		id = "M" + mValue;
	}

	#endregion

	#region Control
	#region LevelUp
		#region MaxXP
		public float MaxXP {
			get {
				float maxXP = 0f; 
				if(CanGainXP) {
					// For example, level 1 with xpFactor 1 needs 400 XP.
					maxXP = Mathf.Round(kMaxXPList[level] * xpFactor);
				}
				return maxXP;
			}
		}
		#endregion

		#region CanGainXP
		public bool CanGainXP {
			get {
				return level < kMaxXPList.Length;
			}
		}
		#endregion

		#region MaxLevel
		public static int MaxLevel {
			get {
				return kMaxXPList.Length;
			}
		}
		#endregion

		#region LevelUp
		public void LevelUp() {
			xp = 0f;
			level++;
			KJCanary.PlaySoundEffect("LevelUp", false);
			if(level == 1) {
				// Only the first level-up unlocks the next league in the profile's list, and only
				// when this league is not already the last.
				if(Profile.Singleton.leagueId < Profile.Singleton.leagueList.Count-1) {
					Profile.Singleton.leagueId++;
					Profile.Singleton.leagueMax++;
				}
			}
		}
		#endregion
	#endregion

	#region OnSolve
	public float OnSolve(int attempts = 1) {
		float xp = 0f;
		if(CanGainXP) {
			xp = 50f;
			// Awards 50 XP on a first try and 25 on the second, then one less for each extra
			// attempt (5 attempts give 22), never below 10. The returned value is the award before
			// it is capped at MaxXP.
			if(attempts > 1) {
				xp = 25f;
				xp -= attempts-2;
			}
			if(xp < 10f) {
				xp = 10f;
			}
			this.xp += xp;
			if(this.xp > MaxXP) { 
				this.xp = MaxXP;
			}
		}
		solveCount++;
		return xp;
	}
	#endregion

	#region MaxHints
	public int MaxHints {
		get {
			// A league with mValue 0, such as the shared one, allows no hints.
			return Mathf.Min(kMaxHints, mValue);
		}
	}
	#endregion
	#endregion

	#region Shared

	#region sprite
	private Sprite _sprite;
	public Sprite sprite {
		get {
			if(_sprite == null) {
				// Loaded from Resources on first use, and cached as long as the result is not
				// null.
				_sprite = Resources.Load<Sprite>(iconName);
			}
			return _sprite;
		}
	}
	#endregion

	#region big_sprite
	private Sprite _bigsprite;
	public Sprite big_sprite {
		get {
			if(_bigsprite == null) {
				_bigsprite = Resources.Load<Sprite>(iconName+"Big");
			}
			return _bigsprite;
		}
	}
	#endregion

	#endregion
	#endregion
}
