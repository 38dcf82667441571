/*
 * Builds the level and prints its screen after a first step. It then runs each line of standard
 * input as a command and prints the screen again; an unrecognised line gets only an error message.
 */
using System;
using System.Linq;
using UnityEngine;

// Builds the level and plays it from commands on standard input, one a line.
public static class Program {
	public static void Main() {
		Level level = new Level();
		level.Run(0.02f);
		Console.WriteLine(level.Screen());
		for (string line; (line = Console.ReadLine()) != null;) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float[] n = w.Skip(1).Select(s => float.TryParse(s, out float f) ? f : float.NaN).ToArray();
			bool numbers = !n.Any(float.IsNaN);
			if (w.Length == 3 && w[0] == "click" && numbers) {
				level.Click(n[0], n[1]);
			} else if (w.Length == 5 && w[0] == "swipe" && numbers) {
				level.Swipe(n[0], n[1], n[2], n[3]);
			} else if (w.Length == 2 && w[0] == "run" && numbers) {
				level.Run(n[0]);
			} else if (w.Length == 2 && (w[0] == "press" || w[0] == "release") && Enum.TryParse(w[1], true, out KeyCode key) && !numbers) {
				level.Press(key, w[0] == "press");
			} else if (line.Trim() == "gizmos") {
				Engine.DrawGizmos();
				Gizmos.drawn.ForEach(Console.WriteLine);
			} else {
				Console.WriteLine("unknown command: " + line);
				continue;
			}
			Console.WriteLine(level.Screen());
		}
	}
}
