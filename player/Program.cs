// The start (player/), which stands in for the Unity player: loads the GameField scene, then takes one command a line.
using System;
using System.Linq;

public static class Program
{
	public static void Main(string[] args)
	{
		GamePlayer player = new GamePlayer(args.Contains("--tutorial"));
		Console.WriteLine("commands: " + GamePlayer.Commands);
		Console.WriteLine(player.Screen());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.WriteLine(player.Execute(line));
		}
	}
}
