using UnityEngine;

/// <summary>
/// The TitleMenu scene: camera, title, menu, star field, managers, input and the FPS text.
/// </summary>
public static class TitleMenuScene {
	
	public static void Build() {
		Scenes.BuildManagers();
		
		GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(GuiCamera));
		cam.tag = "MainCamera";
		
		new GameObject("TitleScreen", typeof(TitleScreen));
		
		new GameObject("Starfield", typeof(MeshRenderer), typeof(Starfield));
		
		// GUIText positions are viewport coordinates; the menu is scaled so that item distances
		// are in thousandths of the screen height.
		GameObject menu = new GameObject("TitleScreenMenu", typeof(TitleScreenMenu));
		menu.transform.position = new Vector3(0.5f, 0.4f, 0);
		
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
		
		TitleScreenMenu titleMenu = menu.GetComponent<TitleScreenMenu>();
		titleMenu.container = container;
		titleMenu.menuItemPrototype = prototype;
		titleMenu.guiCam = cam;
		
		new GameObject("InputManager", typeof(InputManager));
		new GameObject("InputGlobal", typeof(InputGlobal));
		
		GameObject fps = new GameObject("GUIFPS", typeof(GUIText));
		fps.guiText.text = "FPS";
		fps.guiText.enabled = false;
	}
}
