// Start of the game without Unity: registers the game's scenes (Scenes.cs), loads the loader scene and runs the player stand-in on typed commands (stdin or the file args[0]).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Start();
		if (args.Length > 0)
			using (var file = new StreamReader(args[0])) Player.Run(file, Console.Out, true);
		else
			Player.Run(Console.In, Console.Out);
		return 0;
	}
}
