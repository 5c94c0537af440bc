using UnityEngine;

/// <summary>
/// What a map is made of: its map file (Resources/Maps/name, also the level text file), theme and
/// music, and its neighbours on the world map (null where a side has none). MapInfo.maps is
/// indexed by MAP_ID; every map is reachable from SPACE_SHIP.
/// </summary>
public class MapInfo {
	
	public static MapInfo[] maps = CreateMaps();
	
	public string name;
	public THEME_ID themeID;
	public string musicID;
	public MAP_ID? left;
	public MAP_ID? right;
	public MAP_ID? top;
	public MAP_ID? bottom;
	
	public MapInfo(string name, THEME_ID themeID, string musicID) {
		this.name = name;
		this.themeID = themeID;
		this.musicID = musicID;
	}
	
	static MapInfo[] CreateMaps() {
		MapInfo[] m = new MapInfo[System.Enum.GetValues(typeof(MAP_ID)).Length];
		m[(int)MAP_ID.SPACE_SHIP] = new MapInfo("SpaceShip", THEME_ID.DeepSpace, MUSIC_ID.SPACESHIP);
		m[(int)MAP_ID.GRASSLAND] = new MapInfo("Grassland", THEME_ID.Day, MUSIC_ID.DAY);
		m[(int)MAP_ID.STONE_VILLAGE] = new MapInfo("StoneVillage", THEME_ID.Dawn, MUSIC_ID.SUNSET);
		m[(int)MAP_ID.TRAINING] = new MapInfo("Training", THEME_ID.Night, MUSIC_ID.NIGHT);
		
		// SPACE_SHIP - GRASSLAND - STONE_VILLAGE from left to right, TRAINING below GRASSLAND.
		m[(int)MAP_ID.SPACE_SHIP].right = MAP_ID.GRASSLAND;
		m[(int)MAP_ID.GRASSLAND].left = MAP_ID.SPACE_SHIP;
		m[(int)MAP_ID.GRASSLAND].right = MAP_ID.STONE_VILLAGE;
		m[(int)MAP_ID.GRASSLAND].bottom = MAP_ID.TRAINING;
		m[(int)MAP_ID.STONE_VILLAGE].left = MAP_ID.GRASSLAND;
		m[(int)MAP_ID.TRAINING].top = MAP_ID.GRASSLAND;
		return m;
	}
}
