// Starts the game and reads typed commands: from standard input, or from the file given with --script.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string dataDir = null, serverUrl = null, script = null;
		// A flag takes the next argument as its value and skips it, and a flag given last gets
		// null. Any other argument prints the usage and returns 2 before the game boots.
		for (int i = 0; i < args.Length; i++) {
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i]) {
				case "--data": dataDir = value; i++; break;
				case "--server": serverUrl = value; i++; break;
				case "--script": script = value; i++; break;
				default:
					Console.Error.WriteLine("usage: Player [--data DIR] [--server URL] [--script FILE]");
					return 2;
			}
		}

		TextReader input = script != null ? new StreamReader(script) : Console.In;
		Player.Boot(dataDir, serverUrl);
		string line;
		// The loop stops on Host.QuitRequested, at the end of input, or at a line reading quit.
		// The final Do("quit") resets the host however the loop ended.
		while (!Host.QuitRequested && (line = input.ReadLine()) != null && line.Trim() != "quit") {
			string answer = Player.Do(line);
			if (answer.Length > 0) Console.WriteLine(answer);
		}
		Player.Do("quit");
		return 0;
	}
}
