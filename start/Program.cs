// Start of the game without Unity: registers the scenes and runs the player stand-in on typed commands (stdin or a file).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Application.RegisterScene("Empty", () => { });
		Application.LoadLevel("Empty");
		if (args.Length > 0)
			using (var file = new StreamReader(args[0])) Player.Run(file, Console.Out, true);
		else
			Player.Run(Console.In, Console.Out);
		return 0;
	}
}
