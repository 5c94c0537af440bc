// Stand-in for the Unity engine (UnityEngine.Application): scene loading by name, quitting, the save folder,
// screenshots (nothing is drawn: a blank placeholder image is written).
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

		/// <summary>A 1x1 transparent PNG, the placeholder for every screenshot.</summary>
		static readonly byte[] BlankPng = {
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
			0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
			0x89, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x00, 0x01, 0x00, 0x00,
			0x05, 0x00, 0x01, 0x0D, 0x0A, 0x2D, 0xB4, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE,
			0x42, 0x60, 0x82
		};

		/// <summary>Writes the screenshot file (the blank placeholder image).</summary>
		public static void CaptureScreenshot(string filename) {
			File.WriteAllBytes(filename, BlankPng);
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
