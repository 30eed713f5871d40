// The game's host: starts the game (args: [dataFolder] [offline]), then reads the player's commands from standard input.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : "PlayerData", !(args.Length > 1 && args[1] == "offline"));
		string line;
		while ((line = Console.ReadLine()) != null && Host.Run(line)) { }
		Host.Stop();
	}
}
