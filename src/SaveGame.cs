using UnityEngine;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Keeps MAX_SAVE_DATA slots and the current slot in one file under Application.persistentDataPath,
/// read in Awake and written by Save.
/// </summary>
public class SaveGame : MonoBehaviour {
	
	public static SaveGame SG;
	public static SaveGame I;
	public static int MAX_SAVE_DATA = 3;
	public static string FILE_NAME = "savegame.json";
	
	public int current;
	private SaveData[] slots;
	
	private class SaveFile {
		public int current;
		public SaveData[] slots;
	}
	
	private static JsonSerializerOptions options = new JsonSerializerOptions {
		IncludeFields = true,
		WriteIndented = true,
		Converters = { new JsonStringEnumConverter() }
	};
	
	void Awake() {
		SG = this;
		I = this;
		DontDestroyOnLoad(gameObject);
		Load();
	}
	
	string FilePath {
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}
	
	/// <summary>
	/// A missing or unreadable file gives fresh slots.
	/// </summary>
	void Load() {
		slots = new SaveData[MAX_SAVE_DATA];
		current = 0;
		if (File.Exists(FilePath)) {
			try {
				SaveFile file = JsonSerializer.Deserialize<SaveFile>(File.ReadAllText(FilePath), options);
				if (file != null && file.slots != null) {
					for (int i=0; i<slots.Length && i<file.slots.Length; i++) {
						slots[i] = file.slots[i];
					}
					current = Mathf.Clamp(file.current, 0, MAX_SAVE_DATA - 1);
				}
			} catch (JsonException e) {
				Debug.Log("savegame unreadable, starting anew: " + e.Message);
			}
		}
		for (int i=0; i<slots.Length; i++) {
			if (slots[i] == null) {
				slots[i] = new SaveData();
			}
			if (slots[i].safe == null || slots[i].safe.Length < ItemBar.MAX_SLOTS) {
				SafeObject[] safe = new SafeObject[ItemBar.MAX_SLOTS];
				if (slots[i].safe != null) {
					slots[i].safe.CopyTo(safe, 0);
				}
				slots[i].safe = safe;
			}
		}
	}
	
	public SaveData GetSaveGame() {
		return slots[current];
	}
	
	public SafeObject[] GetSafe() {
		return GetSaveGame().safe;
	}
	
	/// <summary>
	/// Starts the current slot's game anew (last map, safe); the music, sound and language
	/// settings stay.
	/// </summary>
	public void Reset() {
		SaveData old = GetSaveGame();
		SaveData data = new SaveData();
		data.musicOn = old.musicOn;
		data.soundOn = old.soundOn;
		data.language = old.language;
		slots[current] = data;
		Save();
	}
	
	public void Save() {
		SaveFile file = new SaveFile();
		file.current = current;
		file.slots = slots;
		File.WriteAllText(FilePath, JsonSerializer.Serialize(file, options));
	}
	
	public void SaveCurrentMap() {
		GetSaveGame().lastMap = GameManager.GM.currentMap;
		Save();
	}
}
