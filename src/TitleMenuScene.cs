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
		
		Scenes.BuildMenu<TitleScreenMenu>("TitleScreenMenu", 0.4f, cam);
		
		new GameObject("InputManager", typeof(InputManager));
		new GameObject("InputGlobal", typeof(InputGlobal));
		
		Scenes.BuildFPS();
	}
}
