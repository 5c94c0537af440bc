using UnityEngine;

/// <summary>
/// One save slot: the sound switches, the language code (Texts/&lt;language&gt;), the last map and
/// the safe's contents (ItemBar.MAX_SLOTS entries, null for an empty slot).
/// </summary>
public class SaveData {
	public bool musicOn = true;
	public bool soundOn = true;
	public string language = "en";
	public MAP_ID lastMap = MAP_ID.SPACE_SHIP;
	public SafeObject[] safe = new SafeObject[ItemBar.MAX_SLOTS];
}
