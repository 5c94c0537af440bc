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
}
