using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Kept across all scenes: the current map, pause, demo switch, screen ratio and platform, plus
/// small static services (delayed callbacks, screenshots, GUI toggle, level restart).
/// </summary>
public class GameManager : MonoBehaviour {
	
	public static GameManager GM;
	public static GameManager I;
	
	public static int layerEnvironment3D = 8;
	
	public bool Demo;
	public MAP_ID currentMap = MAP_ID.SPACE_SHIP;
	public GAME_STATE state;
	public PLATFORM platform;
	public RATIO ratio;
	public bool restarted;
	
	private bool pause;
	private bool guiHidden;
	private List<GUIText> hiddenTexts = new List<GUIText>();
	private static int screenshotNum;
	
	/// <summary>
	/// While paused the game time stands still (menus read input in LateUpdate and keep working).
	/// </summary>
	public bool Pause {
		get { return pause; }
		set {
			pause = value;
			Time.timeScale = pause ? 0f : 1f;
		}
	}
	
	void Awake() {
		GM = this;
		I = this;
		DontDestroyOnLoad(gameObject);
		UpdateRatio();
	}
	
	void Update() {
		UpdateRatio();
		// A restart counts only for the level it restarted.
		if (Application.loadedLevelName != "GameScene") {
			restarted = false;
		}
	}
	
	/// <summary>
	/// Picks the RATIO nearest to the screen's width/height.
	/// </summary>
	void UpdateRatio() {
		float r = (float)Screen.width / Screen.height;
		float[] values = { 4f/3f, 3f/2f, 16f/10f, 16f/9f };
		RATIO[] ratios = { RATIO.R_4x3, RATIO.R_3x2, RATIO.R_16x10, RATIO.R_16x9 };
		int best = 0;
		for (int i=1; i<values.Length; i++) {
			if (Mathf.Abs(values[i] - r) < Mathf.Abs(values[best] - r)) {
				best = i;
			}
		}
		ratio = ratios[best];
	}
	
	public static void DelayCallback(float seconds, System.Action cb) {
		GM.StartCoroutine(Delay(seconds, cb));
	}
	
	static IEnumerator Delay(float seconds, System.Action cb) {
		yield return new WaitForSeconds(seconds);
		cb();
	}
	
	public static MapInfo GetCurrentMapInfo() {
		return MapInfo.maps[(int)GM.currentMap];
	}
	
	public static Theme GetCurrentTheme() {
		return Theme.themes[(int)GetCurrentThemeID()];
	}
	
	public static THEME_ID GetCurrentThemeID() {
		return GetCurrentMapInfo().themeID;
	}
	
	/// <summary>
	/// Writes the next free screenshot_NNNN.png into the working directory.
	/// </summary>
	public static void CaptureScreenshot() {
		string name;
		do {
			screenshotNum++;
			name = "screenshot_" + screenshotNum.ToString("0000") + ".png";
		} while (File.Exists(name));
		Application.CaptureScreenshot(name);
		print("screenshot " + name);
	}
	
	/// <summary>
	/// Hides every shown GUIText and the GUI camera; the next call shows them again.
	/// </summary>
	public static void ToggleGUI() {
		GM.guiHidden = !GM.guiHidden;
		if (GM.guiHidden) {
			foreach (GUIText t in FindObjectsOfType(typeof(GUIText))) {
				if (t.enabled) {
					t.enabled = false;
					GM.hiddenTexts.Add(t);
				}
			}
		} else {
			foreach (GUIText t in GM.hiddenTexts) {
				if (t != null) {
					t.enabled = true;
				}
			}
			GM.hiddenTexts.Clear();
		}
		GameObject guiCam = GameObject.Find("GUICam");
		if (guiCam != null) {
			guiCam.camera.enabled = !GM.guiHidden;
		}
	}
	
	public static void RestartLevel() {
		GM.restarted = true;
		Application.LoadLevel("GameScene");
	}
}
