using System;
using UnityEngine;

/// <summary>
/// The start: builds the game's scene and runs it by commands read from standard input, one a line,
/// printing the screen after each.
/// </summary>
public static class Program {
	public static void Main() {
		Scene scene = Scene.Build();
		scene.Frames(30);
		Console.Write(scene.Screen());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
			string problem = scene.Command(line);
			Console.WriteLine("== " + line.Trim());
			Console.Write(problem ?? scene.Screen());
			if (problem != null) Console.WriteLine();
		}
	}
}
