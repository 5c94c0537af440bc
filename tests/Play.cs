using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the Player does and types commands into it; returns what it printed.
/// </summary>
public class Play {

	public readonly StringWriter output = new StringWriter();
	public readonly Host host;

	/// <summary>A fresh save folder unless one is handed in (a second start of the same game).</summary>
	public Play(bool demo = false, string saveDir = null) {
		SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(SaveDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", SaveDir);
		Engine.Out = output;
		host = new Host(demo);
	}

	public string SaveDir { get; private set; }

	/// <summary>Starts at the title, enters the map as the world map does and runs seconds on.</summary>
	public static Play InLevel(MAP_ID map, float seconds = 5f, bool demo = false) {
		Play play = new Play(demo);
		GameManager.GM.currentMap = map;
		Application.LoadLevel("GameScene");
		play.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
		return play;
	}

	/// <summary>Starts at the title and takes PLAY to the world map.</summary>
	public static Play OnWorldmap(string saveDir = null) {
		Play play = new Play(false, saveDir);
		Assert.Contains("scene WorldmapScene", play.Do("space", "space", "wait 3"));
		return play;
	}

	/// <summary>Steps frames until done, at most seconds of game time.</summary>
	public static void Until(Func<bool> done, float seconds = 20f) {
		for (int i = 0; i < seconds * Host.FPS && !done(); i++) {
			Engine.Step();
		}
		Assert.True(done());
	}

	/// <summary>Runs the commands and returns only what they printed.</summary>
	public string Do(params string[] commands) {
		int start = output.GetStringBuilder().Length;
		foreach (string c in commands) {
			if (!host.Execute(c)) {
				break;
			}
		}
		return output.ToString().Substring(start);
	}

	public string Show(string text = "") {
		return Do("show " + text);
	}
}
