// The start: dotnet run --project host -- [scene] [input-file]
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		Game game = new Game(Console.Out);
		game.start(args.Length > 0 ? args[0] : "LoadScene");
		TextReader input = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null && game.command(line)) {}
	}
}
