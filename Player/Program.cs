using System;
using System.Linq;

/// <summary>
/// The start: runs the game from its title screen with commands read from standard input.
/// Usage: Player [--demo] &lt; commands
/// </summary>
public static class Program {

	public static int Main(string[] args) {
		Host host = new Host(args.Contains("--demo"));
		host.Run(Console.In);
		return 0;
	}
}
