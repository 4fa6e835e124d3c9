// Entry point of the console player: settings from the command line or the environment, then
// commands from a script file or standard input.
using System;
using System.IO;

static class Program
{
	static int Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? "player-data";
		string country = Environment.GetEnvironmentVariable("GAME_COUNTRY") ?? "us";
		string fbName = Environment.GetEnvironmentVariable("GAME_FB_NAME") ?? "Player";
		string script = null;
		int seed = Environment.TickCount;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--data": data = args[i + 1]; break;
				case "--country": country = args[i + 1]; break;
				case "--fbname": fbName = args[i + 1]; break;
				case "--script": script = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		var player = Player.Start(data, country, fbName, seed);
		TextReader input = script != null ? new StreamReader(script) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (script != null) Console.WriteLine("> " + line);
			if (!player.Execute(line, Console.Out)) break;
		}
		UnityEngine.PlayerPrefs.Save();
		return 0;
	}
}
