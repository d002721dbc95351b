/*
 * Builds and reads puzzle keys made of a random character, the league's mValue digit, then six
 * random characters from 0-9 and A-Z. SeedFromKey turns the last six characters into an integer
 * seed. OnInitialize must run first, because it fills the character-to-index table that
 * SeedFromKey uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Encoder : KJSingleton<Encoder>  {

	const int KeyCountMax = 6;

	private Dictionary<string, string> keyCodeDict;

	private string[] charList = 
		new string[]{"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", 
					 "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", 
					 "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", 
					 "U", "V", "W", "X", "Y", "Z"};

	protected override void OnInitialize()
	{
		keyCodeDict = new Dictionary<string, string>();
		for(int i = 0; i < charList.Length; i++) {
			string str = charList[i];
			keyCodeDict.Add(str, i.ToString());
		}
		base.OnInitialize();
	}

	#region Specific
	#region GenerateKey
	public string GenerateKey() {

		// Seeds Unity's random generator from the clock: minute 7 and 250 ms give 7 * 10000 + 250
		// = 70250.
		UnityEngine.Random.seed = 
			DateTime.UtcNow.TimeOfDay.Minutes * 10000 + 
			DateTime.UtcNow.TimeOfDay.Milliseconds;
		string key = string.Empty;

		key += RandomChar;
		key += Profile.Singleton.League.mValue.ToString();
		for(int i = KeyCountMax; i > 0; i--) {
			key += RandomChar;
		}
		Profile.Singleton.League.key = key;
		Profile.Singleton.League.needsNewKey = false;
		Profile.Singleton.League.seed = SeedFromKey(key);
		KJDice.SetListForSeed(Profile.Singleton.League.seed, 100);
		return key;
	}
	#endregion

	#region MValueFromKey
	public int MValueFromKey(string key) {
		int m;
		// Reads only the second character, and returns 0 when it is not a digit.
		if(!int.TryParse(key[1].ToString(), out m)) {
			return 0;
		}
		return m;
	}
	#endregion

	#region SeedFromKey
	public int SeedFromKey(string key) {
		key = key.ToUpper();
		if(key.Length < 3) {
			return 0;
		}
		int m;
		if(!int.TryParse(key[1].ToString(), out m)) {
			return 0;
		}
		string newKey = key.Substring(2);
		if(newKey.Length != KeyCountMax) {
			return 0;
		}
		string str = string.Empty;
		// Each character becomes its decimal index in charList: "BC0000" gives "11" + "12" +
		// "0000" = "111200000".
		for(int i = 0; i < newKey.Length; i++) {
			string s = newKey[i].ToString();
			if(keyCodeDict.ContainsKey(s)) {
				str += keyCodeDict[s];
			}
			else {
				return 0;
			}
		}
		// Six characters can produce up to twelve digits, so leading digits are dropped to keep
		// nine, which always fits in an int.
		while(str.Length > 9) {
			str = str.Substring(1);
		}
		return int.Parse(str);
	}
	#endregion

	#region RandomChar
	private string RandomChar {
		get {
			return charList[UnityEngine.Random.Range(0, charList.Length)];
		}
	}
	#endregion
	#endregion
}
