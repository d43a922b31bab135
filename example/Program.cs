using System;

// The example: builds the scene, then plays the commands read from standard input, one a line.
public static class Program
{
	public static void Main()
	{
		var player = new Player(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null) player.Run(line);
	}
}
