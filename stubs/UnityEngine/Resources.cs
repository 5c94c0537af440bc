// Stand-in for the Unity engine (UnityEngine.Resources): assets by path from files under Engine.ResourcesPath or Engine.PrefabBuilder, cached.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public static class Resources {

		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>The asset at path (no extension, '/' separated, any case): a file `path.*` (.xml/.txt -> TextAsset,
		/// .wav -> AudioClip), else the prefab the builder makes; null if none.</summary>
		public static Object Load(string path) {
			Object asset;
			if (!cache.TryGetValue(path, out asset)) {
				asset = LoadFile(path);
				if (asset is null) {
					asset = Engine.BuildPrefab(path);
				}
				cache[path] = asset;
			}
			return asset;
		}

		/// <summary>As Load, but null unless the asset is of that type.</summary>
		public static Object Load(string path, Type systemTypeInstance) {
			Object asset = Load(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>Forgets the loaded assets; the cached prefabs count as destroyed.</summary>
		internal static void ClearCache() {
			foreach (Object asset in cache.Values) {
				if (asset is GameObject go) {
					Engine.MarkDestroyed(go);
				} else if (asset is not null) {
					asset.destroyed = true;
				}
			}
			cache.Clear();
		}

		static Object LoadFile(string path) {
			string file = FindFile(path);
			if (file == null) {
				return null;
			}
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant()) {
				case ".wav":
					asset = AudioClip.FromWav(file);
					break;
				default:
					asset = new TextAsset(File.ReadAllText(file));
					break;
			}
			if (asset is not null) {
				asset.name = Path.GetFileNameWithoutExtension(file);
			}
			return asset;
		}

		static readonly string[] Extensions = { ".xml", ".txt", ".wav" };

		/// <summary>The file for a resource path, its folders and name matched without regard to case; null if none.</summary>
		static string FindFile(string path) {
			string dir = Engine.ResourcesPath;
			string[] parts = path.Split('/');
			string name = parts[parts.Length - 1];
			if (name == "" || !Directory.Exists(dir)) {
				return null;
			}
			for (int i = 0; i < parts.Length - 1; i++) {
				dir = Entry(Directory.GetDirectories(dir), parts[i], "");
				if (dir == null) {
					return null;
				}
			}
			string[] files = Directory.GetFiles(dir);
			foreach (string ext in Extensions) {
				string file = Entry(files, name, ext);
				if (file != null) {
					return file;
				}
			}
			return null;
		}

		static string Entry(string[] entries, string name, string ext) {
			foreach (string entry in entries) {
				if (string.Equals(Path.GetFileName(entry), name + ext, StringComparison.OrdinalIgnoreCase)) {
					return entry;
				}
			}
			return null;
		}
	}
}
