// The host's part: plays the Unity player for the game. Runs the start, loads Intro, steps frames at 1/60 s,
// applies the player's actions from a script file (or standard input) and prints the game's log.
using System;
using System.IO;

static class Program
{
	static int Main(string[] args)
	{
		string prefs = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "player.prefs");
		Player player = new Player(prefs, 1, Console.WriteLine);
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!player.Act(line)) return 1;
			if (UnityEngine.EngineHost.QuitRequested)
			{
				Console.WriteLine("The game quit.");
				break;
			}
		}
		player.Stop();
		return 0;
	}
}
