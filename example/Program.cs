// The host's part: the program's start. Commands, one a line, come from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Host.Start();
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null) Console.Write(Host.Command(line));
		// Closing the player writes PlayerPrefs, as Unity does on quit.
		PlayerPrefs.Save();
	}
}
