using UnityEngine;

/// <summary>
/// Builds a scene's objects by name (Engine.SceneBuilder), as the editor's scene files hold them.
/// </summary>
public static class Scenes {
	
	/// <summary>
	/// The Demo switch of the GameManager a scene creates (the build's inspector value).
	/// </summary>
	public static bool demo;
	
	public static void Build(string name) {
		switch (name) {
			case "TitleMenu":
				TitleMenuScene.Build();
				break;
			case "WorldmapScene":
				WorldmapScene.Build();
				break;
			case "GameScene":
				GameScene.Build();
				break;
		}
	}
	
	/// <summary>
	/// The managers every scene has, unless they are already kept from an earlier scene. SaveGame
	/// comes before SoundManager, whose Awake reads it.
	/// </summary>
	public static void BuildManagers() {
		if (GameManager.GM == null) {
			GameObject gm = new GameObject("GameManager", typeof(GameManager));
			gm.GetComponent<GameManager>().Demo = demo;
		}
		if (SaveGame.SG == null) {
			new GameObject("SaveGame", typeof(SaveGame));
		}
		if (SoundManager.SM == null) {
			GameObject sm = new GameObject("SoundManager", typeof(SoundManager));
			Object.DontDestroyOnLoad(sm);
		}
		if (MsgUtils.I == null) {
			new GameObject("MsgUtils", typeof(MsgUtils));
		}
	}
	
	/// <summary>
	/// The FPS readout, hidden until InputGlobal toggles it.
	/// </summary>
	public static void BuildFPS() {
		GameObject fps = new GameObject("GUIFPS", typeof(GUIText), typeof(FPSCounter));
		fps.guiText.text = "FPS";
		fps.guiText.enabled = false;
	}
	
	/// <summary>
	/// A menu as AbstractMenu reads it: a container with two prototype items and the item
	/// prototype. GUIText positions are viewport coordinates; the menu is scaled so that item
	/// distances are in thousandths of the screen height.
	/// </summary>
	public static T BuildMenu<T>(string name, float y, GameObject guiCam) where T : AbstractMenu {
		GameObject menu = new GameObject(name, typeof(T));
		menu.transform.position = new Vector3(0.5f, y, 0);
		
		GameObject container = new GameObject("Container");
		container.transform.parent = menu.transform;
		container.transform.localPosition = Vector3.zero;
		for (int i=0; i<2; i++) {
			GameObject item = new GameObject("Item" + i);
			item.transform.parent = container.transform;
			item.transform.localPosition = new Vector3(0, -i * 70, 0);
		}
		
		GameObject prototype = new GameObject("MenuItemPrototype", typeof(GUIText), typeof(GuiTextHandler));
		prototype.transform.parent = menu.transform;
		menu.transform.localScale = new Vector3(0.001f, 0.001f, 1);
		
		T m = menu.GetComponent<T>();
		m.container = container;
		m.menuItemPrototype = prototype;
		m.guiCam = guiCam;
		return m;
	}
}
