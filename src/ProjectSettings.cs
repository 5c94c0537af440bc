using UnityEngine;

/// <summary>
/// The project's settings as the editor keeps them: the scene and prefab builders and the Input
/// Manager's buttons (INPUT names) and axes.
/// </summary>
public static class ProjectSettings {
	
	public static void Apply() {
		Engine.SceneBuilder = Scenes.Build;
		Engine.PrefabBuilder = Prefabs.Build;
		
		Input.ClearButtons();
		Input.AddButton("Left", "left");
		Input.AddButton("Right", "right");
		Input.AddButton("Up", "up");
		Input.AddButton("Down", "down");
		Input.AddButton("Action", "space", "return");
		Input.AddButton("Action2", "x");
		Input.AddButton("Pause", "escape");
		Input.AddButton("Accelerate", "left shift");
		Input.AddButton("FPS", "g");
		Input.AddAxis("Horizontal", "left", "right");
		// Up is negative, as InputManager reads it.
		Input.AddAxis("Vertical", "up", "down");
	}
}
