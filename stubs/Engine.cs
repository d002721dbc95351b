// Stand-in for the Unity engine's player loop: the host calls Engine.Step once a frame, which
// sends Start and Update to the scripts; each frame is Time.deltaTime, 1/60 s. The engine's own class has
// no such name; it is the host's handle on the stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static List<Action> answers = new List<Action>();
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The root objects of the scene and of those kept between scenes, in order.</summary>
		public static IEnumerable<GameObject> Roots
		{
			get
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null) yield return go;
			}
		}

		/// <summary>Runs one frame of 1/60 s: answers of outside services, Start, then Update.</summary>
		public static void Step()
		{
			List<Action> due = answers;
			answers = new List<Action>();
			foreach (Action answer in due) answer();

			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(o => o.destroyed);
			MonoBehaviour[] frame = behaviours.ToArray();
			foreach (MonoBehaviour b in frame)
			{
				if (!b.started && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in frame)
			{
				if (b.started && !b.destroyed && b.gameObject.activeInHierarchy)
					Send(b, "Update");
			}
		}

		/// <summary>Lets an outside service answer on the next frame, as a real one would.</summary>
		internal static void Later(Action answer)
		{
			answers.Add(answer);
		}

		internal static void Awake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Send(b, "Awake");
		}

		internal static void AwakeTree(GameObject go)
		{
			if (!go.active || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b) Awake(b);
			foreach (Transform child in go.transform.children.ToArray())
				AwakeTree(child.gameObject);
		}

		private static void Send(MonoBehaviour b, string message)
		{
			Type type = b.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[(type, message)] = method;
			}
			try
			{
				method?.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				if (Application.throwExceptions) throw;
			}
		}

		/// <summary>Destroys the scene's objects, keeping those marked DontDestroyOnLoad.</summary>
		internal static void Unload()
		{
			foreach (GameObject go in Roots)
				if (!go.persistent) go.DestroyTree();
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		// The stand-in's own setting: a script's exception ends the run instead of only being logged.
		public static bool throwExceptions;

		internal static void Log(string message, LogType type)
		{
			Console.Error.WriteLine(message);
			logMessageReceived?.Invoke(message, string.Empty, type);
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

		/// <summary>The host says how a scene is built; scenes are not files here.</summary>
		public static void Register(string sceneName, Action build)
		{
			builders[sceneName] = build;
		}

		public static void LoadScene(string sceneName)
		{
			Engine.Unload();
			builders[sceneName]();
		}
	}
}
