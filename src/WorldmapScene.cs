using UnityEngine;

/// <summary>
/// The WorldmapScene scene: managers, camera, the globe with its map points and marker, the pause
/// menu, the input, and the GUI camera with the two item bars.
/// </summary>
public static class WorldmapScene {
	
	private static float GLOBE_RADIUS = 2f;
	
	public static void Build() {
		Scenes.BuildManagers();
		
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		
		// One point per map on the side of the globe facing the camera, laid out as the neighbours
		// of the map infos run: SpaceShip - Grassland - StoneVillage, Training below Grassland.
		GameObject world = new GameObject("Worldmap", typeof(Worldmap));
		AddMapPoint(world, MAP_ID.SPACE_SHIP, -0.8f, 0.3f);
		AddMapPoint(world, MAP_ID.GRASSLAND, 0f, 0.3f);
		AddMapPoint(world, MAP_ID.STONE_VILLAGE, 0.8f, 0.3f);
		AddMapPoint(world, MAP_ID.TRAINING, 0f, -0.5f);
		GameObject marker = new GameObject("Marker");
		marker.transform.parent = world.transform;
		world.GetComponent<Worldmap>().marker = marker;
		
		GameObject guiCam = new GameObject("GUICamera 2", typeof(Camera));
		guiCam.camera.orthographic = true;
		guiCam.camera.orthographicSize = 270f;
		guiCam.camera.clearFlags = CameraClearFlags.Depth;
		guiCam.camera.cullingMask = 1 << GuiCamera.guiLayer;
		guiCam.camera.depth = 1f;
		AddItemBar(guiCam, "ItemBarInventar", ItemBar.ItemBarType.INVENTAR, -160f);
		AddItemBar(guiCam, "ItemBarSafe", ItemBar.ItemBarType.SAFE, 160f);
		
		WorldMapMenu menu = Scenes.BuildMenu<WorldMapMenu>("WorldMapMenu", 0.55f, guiCam);
		menu.canBeToggled = true;
		
		GameObject input = new GameObject("InputWorldmap", typeof(InputWorldmap));
		input.GetComponent<InputWorldmap>().menu = menu.gameObject;
	}
	
	static void AddMapPoint(GameObject world, MAP_ID id, float x, float y) {
		GameObject point = new GameObject(MapInfo.maps[(int)id].name);
		point.transform.parent = world.transform;
		point.transform.localPosition = new Vector3(x, y, -1f).normalized * GLOBE_RADIUS;
	}
	
	/// <summary>
	/// A bar in GUI units at its shown height. ItemBar.Start hides the renderer of "ItemBarSafeNum"
	/// on both bars while the world map sets up; only the safe's shows a number.
	/// </summary>
	static void AddItemBar(GameObject guiCam, string name, ItemBar.ItemBarType type, float x) {
		GameObject bar = new GameObject(name, typeof(MeshRenderer), typeof(Spritemap), typeof(ItemBar));
		bar.tag = "GUIOverlay";
		bar.layer = GuiCamera.guiLayer;
		bar.transform.parent = guiCam.transform;
		bar.transform.localPosition = new Vector3(x, ItemBar.YPOS, 10f);
		bar.GetComponent<ItemBar>().itemBarType = type;
		
		GameObject num = new GameObject("ItemBarSafeNum", typeof(MeshRenderer));
		if (type == ItemBar.ItemBarType.SAFE) {
			num.AddComponent<Spritemap>();
		}
		num.layer = GuiCamera.guiLayer;
		num.transform.parent = bar.transform;
		num.transform.localPosition = new Vector3(0f, 0f, -0.001f);
	}
}
