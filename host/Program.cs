// Host: the start. Does Unity's part and no more: registers the scene builders, loads "Menu", runs the player
// loop and reads typed commands on standard input (see Commands), one a line, until `quit` or end of input.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.RegisterAll();
		Engine.LoadScene("Menu");
		Commands.Settle();
		bool echo = Console.IsInputRedirected;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (echo && line.Trim().Length > 0)
				Console.WriteLine("> " + line.Trim());
			try
			{
				if (!Commands.Execute(line, Console.Out))
					break;
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
		}
		return 0;
	}
}
