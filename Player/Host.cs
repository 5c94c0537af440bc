using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of a run: hands the game's builders to the stand-in, loads the title and steps
/// frames while it carries out one command a line (a key name, hold, release, wait, show, quit).
/// </summary>
public class Host {

	public const int FPS = 60;

	public Host(bool demo) {
		ProjectSettings.Apply();
		Engine.Reset();
		Scenes.demo = demo;
		Engine.LoadScene("TitleMenu");
		Engine.Step();
	}

	/// <summary>Runs commands until the input ends, quit is given or the game quits; then the application quits.</summary>
	public void Run(TextReader input) {
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null) {
			if (!Execute(line)) {
				break;
			}
		}
		Engine.Quit();
	}

	/// <summary>Carries out one command; false when the run is over.</summary>
	public bool Execute(string line) {
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) {
			return true;
		}
		string arg = line.IndexOf(' ') > 0 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
		string cmd = line.IndexOf(' ') > 0 ? line.Substring(0, line.IndexOf(' ')) : line;
		switch (cmd) {
			case "quit":
				return false;
			case "wait":
				Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "hold":
				Input.SetKey(arg, true);
				Engine.Step();
				break;
			case "release":
				Input.SetKey(arg, false);
				Engine.Step();
				break;
			case "show":
				Show(arg);
				break;
			default:
				Input.SetKey(line, true);
				Engine.Step();
				Input.SetKey(line, false);
				Engine.Step();
				break;
		}
		return !Engine.QuitRequested;
	}

	public void Wait(float seconds) {
		int frames = (int)Math.Round(seconds * FPS);
		for (int i = 0; i < frames && !Engine.QuitRequested; i++) {
			Engine.Step();
		}
	}

	/// <summary>Prints every active object whose path contains text.</summary>
	public void Show(string text) {
		foreach (GameObject go in Engine.Objects.ToArray()) {
			if (go == null || !go.activeInHierarchy) {
				continue;
			}
			string path = PathOf(go.transform);
			if (!path.Contains(text)) {
				continue;
			}
			Vector3 p = go.transform.position;
			StringBuilder sb = new StringBuilder(path);
			sb.Append(string.Format(CultureInfo.InvariantCulture, " pos=({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z));
			GUIText guiText = go.GetComponent<GUIText>();
			if (guiText != null && guiText.enabled) {
				sb.Append(" text=\"" + guiText.text + "\"");
			}
			Spritemap sprite = go.GetComponent<Spritemap>();
			if (sprite != null) {
				sb.Append(" sprite=" + sprite.atlasName + "/" + sprite.GetFrameNum());
			}
			Block block = go.GetComponent<Block>();
			if (block != null) {
				sb.Append(" block=" + block.gx + "," + block.gy);
			}
			Gun gun = go.GetComponent<Gun>();
			if (gun != null) {
				sb.Append(" gun=" + gun.label + " hp=" + gun.hp);
			}
			Engine.Out.WriteLine(sb.ToString());
		}
	}

	static string PathOf(Transform t) {
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
