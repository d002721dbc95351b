// Starts the game as the engine would: the title scene first, then one typed command a line.
using System;

public static class Program
{
	public static void Main()
	{
		Host host = new Host(Console.Out);
		host.Start();
		string line;
		while ((line = Console.ReadLine()) != null && host.Do(line))
		{
		}
		host.Quit();
	}
}
