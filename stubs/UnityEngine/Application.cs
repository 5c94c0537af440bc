// Stand-in for the Unity engine (UnityEngine.Application): scene loading by name, quitting, the save folder.
using System;
using System.IO;

namespace UnityEngine {

	public static class Application {

		/// <summary>The scene last loaded ("" before the first).</summary>
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Loads the scene at the end of this frame (Engine.LoadScene): every object not kept by
		/// DontDestroyOnLoad goes, the scene is built anew.</summary>
		public static void LoadLevel(string name) {
			Engine.RequestLevel(name);
		}

		/// <summary>Only sets Engine.QuitRequested; the host ends the run.</summary>
		public static void Quit() {
			Engine.QuitRequested = true;
		}

		/// <summary>The folder for saved data: env var GAME_DATA_DIR if set, else "savedata" in the working directory.
		/// Made when read.</summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path)) {
					path = Path.Combine(Directory.GetCurrentDirectory(), "savedata");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}
}
