using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts of the save's language: Resources/Texts/&lt;language&gt;/Menu and, after LoadLevel, the
/// level's own file (key=value lines). LANG names the language, LANG_NEXT gives the code of the
/// next one; both are entries of the Menu file.
/// </summary>
public class MsgUtils : MonoBehaviour {
	
	public static MsgUtils I;
	
	private Dictionary<string, string> texts = new Dictionary<string, string>();
	private string language;
	private string level;
	
	void Awake() {
		I = this;
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// The text of key in the current language, or the key itself when there is none.
	/// </summary>
	public string Msg(string key) {
		if (language != SaveGame.SG.GetSaveGame().language) {
			Load();
		}
		string text;
		if (texts.TryGetValue(key, out text)) {
			return text;
		}
		return key;
	}
	
	public void LoadLevel(string mapName) {
		level = mapName;
		Load();
	}
	
	void Load() {
		language = SaveGame.SG.GetSaveGame().language;
		texts.Clear();
		Read("Menu");
		if (level != null) {
			Read(level);
		}
	}
	
	void Read(string file) {
		TextAsset asset = (TextAsset)Resources.Load("Texts/" + language + "/" + file, typeof(TextAsset));
		if (asset == null) {
			return;
		}
		foreach (string line in asset.text.Split('\n')) {
			int i = line.IndexOf('=');
			if (i > 0) {
				texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
			}
		}
	}
}
