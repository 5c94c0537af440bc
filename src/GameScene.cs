using UnityEngine;

/// <summary>
/// The GameScene: cameras, the level and its managers, HUD, pause menu, backdrop and the ship
/// objects of the space levels. Awake runs in this order, so the managers come before BlockLevel,
/// whose Awake reads the GameManager, Camera3D and the main camera.
/// </summary>
public static class GameScene {
	
	public static void Build() {
		Scenes.BuildManagers();
		
		new GameObject("Camera3D", typeof(Camera));
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.camera.orthographic = true;
		// Where the field is seen (BlockLevel's 16:9 cameraPos); scripts that never move the camera keep it.
		cam.transform.position = new Vector3(21.01f, 13.23f, -19.40789f);
		// The HUD camera: item bars and their flying entries live in its space.
		GameObject guiCam = new GameObject("GUICamera 2", typeof(Camera));
		guiCam.camera.orthographic = true;
		guiCam.camera.orthographicSize = 240f;
		guiCam.camera.depth = 1f;
		
		new GameObject("BlockLevel", typeof(BlockLevel));
		new GameObject("BlockField", typeof(BlockField));
		new GameObject("GameSim", typeof(GameSim));
		new GameObject("GunUtils", typeof(GunUtils));
		new GameObject("InputGame", typeof(InputGame));
		new GameObject("InputGlobal", typeof(InputGlobal));
		
		GameObject gradient = new GameObject("GradientBackground", typeof(MeshFilter), typeof(MeshRenderer), typeof(GradientBackground));
		gradient.GetComponent<GradientBackground>().gradientLayer = 9;
		
		// HUD: the two item bars and the top limit get the GUIOverlay broadcasts.
		AddItemBar("ItemBarInventar", ItemBar.ItemBarType.INVENTAR, -221f);
		GameObject safe = AddItemBar("ItemBarSafe", ItemBar.ItemBarType.SAFE, 221f);
		Prefabs.Sprite("ItemBarSafeNum", safe.transform);
		// A touch button over each safe slot (27 apart from -123, as ItemBar lays them out), a slot wide on the GUI camera's screen.
		float slotPixels = 24f * Screen.height / (2f * guiCam.camera.orthographicSize);
		for (int i=1; i<=ItemBar.MAX_SLOTS; i++) {
			GameObject button = new GameObject("SafeButton" + i, typeof(SafeButton));
			button.transform.parent = safe.transform;
			button.transform.localPosition = new Vector3(-123f + (i - 1) * 27f, 0, 0);
			SafeButton sb = button.GetComponent<SafeButton>();
			sb.num = i;
			sb.touchCamera = guiCam.camera;
			sb.touchSize = new Vector2(slotPixels, slotPixels);
		}
		new GameObject("ItemBarText", typeof(GUIText), typeof(ItemBarText));
		GameObject toplimit = Prefabs.Sprite("Toplimit", null, typeof(MeshFilter), typeof(Toplimit));
		toplimit.tag = "GUIOverlay";
		
		Scenes.BuildMenu<IngameMenu>("IngameMenu", 0.5f, guiCam).canBeToggled = true;
		
		Prefabs.Sprite("Aim", null, typeof(Aim));
		new GameObject("StarFieldGame", typeof(ParticleSystem), typeof(StarFieldGame));
		new GameObject("Starfield", typeof(MeshRenderer), typeof(Starfield));
		new GameObject("StarsAni", typeof(ParticleSystem));
		new GameObject("Spaceship", typeof(MeshRenderer));
		
		// The damaged engine of the crashed ship hums on the first level; it plays on awake.
		GameObject engine = new GameObject("EngineSound", typeof(AudioSource));
		engine.audio.clip = (AudioClip)Resources.Load("Audio/Sound/" + SOUND_ID.DamagedEngine);
		engine.audio.loop = true;
		engine.audio.volume = SOUND_ID.DamagedEngine_vol;
		engine.audio.Play();
		
		for (int i=1; i<=4; i++) {
			new GameObject("SpeechBubble" + i, typeof(GUIText), typeof(GuiSpeechBubble), typeof(GuiSpeechBubbleFollow));
		}
		
		// The ship's board computer (BoardComputer.I), a fixed screen on the wall of the cargo hold.
		if (GameManager.GetCurrentMapInfo().themeID == THEME_ID.DeepSpace) {
			GameObject computer = (GameObject)Object.Instantiate(Resources.Load(GunUtils.PATH + "BoardComputer"));
			computer.GetComponent<BoardComputer>().gx = 4;
			computer.GetComponent<BoardComputer>().gy = 15;
			computer.transform.position = new Vector3(4, 15, BlockField.GetLayer(LAYER.COMPUTER));
		}
		
		// The ship's textured quads, which the space levels tint and fade.
		new GameObject("PreAlphaText", typeof(MeshFilter), typeof(MeshRenderer));
		GameObject pressSpaceBar = new GameObject("PressSpaceBar", typeof(MeshRenderer), typeof(AudioSource));
		pressSpaceBar.audio.mute = true;
		// SpaceShip slides the hint in from here to x 60, and out once space is pressed.
		pressSpaceBar.transform.position = new Vector3(75f, 0, 0);
		GameObject confirm = new GameObject("Confirm", typeof(MeshRenderer));
		confirm.transform.parent = pressSpaceBar.transform;
		new GameObject("CockpitFG", typeof(MeshFilter), typeof(MeshRenderer));
		new GameObject("CabinFG", typeof(MeshFilter), typeof(MeshRenderer));
		new GameObject("CargoFGTex", typeof(MeshFilter), typeof(MeshRenderer));
		new GameObject("CargoFGTex2", typeof(MeshFilter), typeof(MeshRenderer));
		new GameObject("LeakParticle", typeof(ParticleSystem)).particleSystem.playOnAwake = false;
		new GameObject("Sparks", typeof(ParticleSystem)).particleSystem.playOnAwake = false;
		
		Scenes.BuildFPS();
	}
	
	static GameObject AddItemBar(string name, ItemBar.ItemBarType type, float x) {
		GameObject bar = Prefabs.Sprite(name, null, typeof(MeshFilter), typeof(ItemBar));
		bar.GetComponent<ItemBar>().itemBarType = type;
		bar.transform.position = new Vector3(x, 262f, 0);
		bar.tag = "GUIOverlay";
		return bar;
	}
}
