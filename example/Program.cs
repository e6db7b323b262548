// Starts the game: builds the scene, then reads commands from standard input, one a line, and
// prints what the game shows after each. The first argument, if any, names the file the
// preferences are kept in (default playerprefs.txt in the current directory).

using System;
using UnityEngine;

public static class Program
{
	public static void Main (string[] args)
	{
		PlayerPrefs.Open (args.Length > 0 ? args [0] : "playerprefs.txt");
		var host = new Host ();
		Console.Write (host.Run ("state"));
		string line;
		while ((line = Console.ReadLine ()) != null) {
			string output = host.Run (line);
			if (output == null)
				break;
			Console.Write (output);
		}
	}
}
