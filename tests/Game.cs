// A game started through the host, as the program starts it, with the test's own PlayerPrefs file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class Game
{
	public readonly Host host;
	private readonly StringWriter output = new StringWriter();
	public readonly List<string> log = new List<string>();
	public string screen;

	/// <summary>Starts on the title screen; saved data may be written first, as input.</summary>
	public Game(string prefs, bool tutorialDone = false)
	{
		PlayerPrefs.path = prefs;
		Application.throwExceptions = true;
		Application.logMessageReceived += (message, stack, type) => log.Add(message);
		if (tutorialDone)
		{
			PlayerPrefs.SetString("p_tHasDoneTutorial", "True");
			PlayerPrefs.SetString("p_tTutorialClear", "True");
			PlayerPrefs.SetInt("p_tProgress", 8);
		}
		host = new Host(output);
		host.Start();
		screen = host.Screen();
	}

	/// <summary>Runs the commands and returns the screen after the last.</summary>
	public string Do(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands)
			host.Do(command);
		screen = host.Screen();
		return output.ToString().Substring(start);
	}

	public Board Board { get { return GameScene.Singleton.board; } }

	/// <summary>The board's four rows as the screen shows them.</summary>
	public string Grid
	{
		get { return string.Join("\n", screen.Split('\n').Where(l => Regex.IsMatch(l, @"^( +[\d.]+){4}$"))); }
	}

	public League League { get { return Profile.Singleton.League; } }

	public string[] Row(int row)
	{
		return Grid.Split('\n')[row].Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>Undoes the board's recorded scramble, last shift first, with drags.</summary>
	public void Solve()
	{
		foreach (ShiftData shift in Enumerable.Reverse(Board.shiftDataList).ToList())
		{
			int tag = Board.LineAtAxis(shift.lineId, shift.axis)[0].tag;
			Do("drag " + tag + (shift.axis == Tile.Axis.x ? " left " : " down ") + shift.amount);
		}
	}
}
