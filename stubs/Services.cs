// Stand-in for the Unity engine's services: Time, Input, Debug (to standard error), PlayerPrefs
// (kept in a file), Resources (prefabs and placeholder art read from data files beside the
// program), Sprite, AudioClip and AudioSource (which only logs what it plays).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return 1f / 60f; } }
	}

	public static class Input
	{
		// Set by the host, which plays the pointer.
		public static Vector3 mousePosition { get; set; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Application.Log(Convert.ToString(message), LogType.Log); }
		public static void LogWarning(object message) { Application.Log(Convert.ToString(message), LogType.Warning); }
		public static void LogError(object message) { Application.Log(Convert.ToString(message), LogType.Error); }
	}

	public static class PlayerPrefs
	{
		/// <summary>The file that keeps the prefs: PLAYERPREFS_FILE, else PlayerPrefs.json here.</summary>
		public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";

		private class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store store;

		private static Store Prefs
		{
			get
			{
				if (store == null)
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				return store;
			}
		}

		public static void SetInt(string key, int value) { Prefs.ints[key] = value; }
		public static void SetFloat(string key, float value) { Prefs.floats[key] = value; }
		public static void SetString(string key, string value) { Prefs.strings[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return Prefs.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void DeleteAll() { store = new Store(); }

		/// <summary>Writes the prefs to the file; the engine also does this when the player quits.</summary>
		public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(Prefs)); }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		private static Dictionary<string, string[]> placeholders;

		public static Object Load(string path) { return Load<Object>(path); }

		/// <summary>
		/// A prefab from Resources/PATH.json, or blank placeholder art listed by type in
		/// Resources/Placeholders.json; null when there is neither.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (placeholders == null)
				placeholders = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(Path.Combine(folder, "Placeholders.json")));
			if (!loaded.TryGetValue(typeof(T).Name + ":" + path, out Object asset))
			{
				string file = Path.Combine(folder, path + ".json");
				if (typeof(T).IsAssignableFrom(typeof(GameObject)) && File.Exists(file))
					asset = new GameObject(Path.GetFileName(path), JsonDocument.Parse(File.ReadAllText(file)).RootElement.Clone());
				else if (typeof(T).IsAssignableFrom(typeof(Sprite)) && Array.IndexOf(placeholders["Sprite"], path) >= 0)
					asset = new Sprite { name = path };
				else if (typeof(T).IsAssignableFrom(typeof(AudioClip)) && Array.IndexOf(placeholders["AudioClip"], path) >= 0)
					asset = new AudioClip { name = path };
				loaded[typeof(T).Name + ":" + path] = asset;
			}
			return asset as T;
		}
	}

	public class Sprite : Object
	{
		// Placeholder art: a blank square.
		public Rect rect { get { return new Rect(0, 0, 64, 64); } }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + clip.name); }
		public void Stop() { Debug.Log("Sound stopped"); }
	}
}
