/*
 * Plain data for a placed level object, defaulting to position (1,1), size one, no layer flag and
 * the ARMOR atlas.
 */
using UnityEngine;

public class LevelObject {
	public string name;
	public Vector2 pos, size;
	public bool isBG, isFG;

	public ATLAS_ID atlasID;

	public LevelObject() {
		name = "noname";
		pos = Vector2.one;
		size = Vector2.one;
		isBG = false;
		isFG = false;

		atlasID = ATLAS_ID.ARMOR;
	}
}
