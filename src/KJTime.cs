using UnityEngine;
using System.Collections.Generic;
using KJ;

/// <summary>
///	Timed actions in three time spaces. Game is paused while a popup is up; UI and System go on.
/// </summary>
public static class KJTime
{
	public enum TimeSpaceType
	{
		Game,
		UI,
		System
	}

	private class TimedAction
	{
		public VoidDelegate action;
		public Object owner;
		public TimeSpaceType space;
		public float delay;
		public float elapsed;
		public int repeat;
		public int count;
		public bool removed;
	}

	private static List<TimedAction> actions = new List<TimedAction>();
	private static HashSet<TimeSpaceType> pausedSpaces = new HashSet<TimeSpaceType>();

	#region Adding And Removing
	/// <summary>
	///	Run the action in the Game time space after delay seconds, then every delay seconds, repeat
	///	times in all; a repeat of 0 runs it until it is removed, a delay of 0 every frame.
	/// </summary>
	public static void Add(VoidDelegate action, float delay, int repeat = 1)
	{
		Add(TimeSpaceType.Game, action, delay, repeat);
	}

	/// <summary>
	///	Run the action in the given time space, as Add does in the Game space.
	/// </summary>
	public static void Add(TimeSpaceType space, VoidDelegate action, float delay, int repeat = 1)
	{
		AddAction(space, action, delay, repeat, action.Target as Object);
	}

	/// <summary>
	///	Run the action every frame until it is removed.
	/// </summary>
	public static void Add(TimeSpaceType space, VoidDelegate action)
	{
		Add(space, action, 0, 0);
	}

	/// <summary>
	///	Call on and off by turns every interval seconds, count times each, then onComplete.
	/// </summary>
	public static void Flash(VoidDelegate on, VoidDelegate off, float interval, int count, VoidDelegate onComplete = null)
	{
		int step = 0;
		VoidDelegate run = () =>
		{
			if (step % 2 == 0)
				on();
			else off();

			if (++step == count * 2 && onComplete != null)
				onComplete();
		};
		AddAction(TimeSpaceType.Game, run, interval, count * 2, on.Target as Object);
	}

	/// <summary>
	///	An action that is there already starts again; no second one is added. An action whose
	///	object has been destroyed no longer runs.
	/// </summary>
	private static void AddAction(TimeSpaceType space, VoidDelegate action, float delay, int repeat, Object owner)
	{
		KJSingleton<KJCore>.Initialize();
		Remove(action);

		TimedAction timedAction = new TimedAction();
		timedAction.action = action;
		timedAction.owner = owner;
		timedAction.space = space;
		timedAction.delay = delay;
		timedAction.repeat = repeat;
		actions.Add(timedAction);
	}

	/// <summary>
	///	Remove the action from whichever time space it is in.
	/// </summary>
	public static void Remove(VoidDelegate action)
	{
		foreach (TimedAction timedAction in actions)
		{
			if (timedAction.action == action)
				timedAction.removed = true;
		}
		actions.RemoveAll(t => t.removed);
	}
	#endregion

	#region Pausing
	public static void Pause(TimeSpaceType space)
	{
		pausedSpaces.Add(space);
	}

	public static void Resume(TimeSpaceType space)
	{
		pausedSpaces.Remove(space);
	}
	#endregion

	#region Run
	/// <summary>
	///	Advance every time space that is not paused by deltaTime; KJCore calls it each frame.
	/// </summary>
	public static void Run(float deltaTime)
	{
		foreach (TimedAction timedAction in actions.ToArray())
		{
			if (timedAction.removed || pausedSpaces.Contains(timedAction.space))
				continue;

			if (!ReferenceEquals(timedAction.owner, null) && timedAction.owner == null)
			{
				timedAction.removed = true;
				continue;
			}

			timedAction.elapsed += deltaTime;
			// A small margin keeps float sums such as 21 frames of 1/60 from missing 0.35.
			if (timedAction.elapsed + 0.0001f < timedAction.delay)
				continue;

			timedAction.elapsed = timedAction.delay > 0 ? timedAction.elapsed - timedAction.delay : 0;

			if (timedAction.repeat != 0 && ++timedAction.count >= timedAction.repeat)
				timedAction.removed = true;

			timedAction.action();
		}
		actions.RemoveAll(t => t.removed);
	}
	#endregion
}
