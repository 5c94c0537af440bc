/*
 * Global debug keys are read here each frame. The FPS input toggles an on-screen FPS text. Outside
 * demo mode, v toggles the GUI, c takes a screenshot, and d and f set the time scale to quarter
 * speed or normal speed.
 */
using UnityEngine;
using System.Collections;

public class InputGlobal : MonoBehaviour {
	
	public static InputGlobal I;
	
	void Awake() {
		I = this;
	}
	
	void Update () {
		if (InputManager.I.GetInputDown(INPUT.FPS)) {
		    // The FPS text must be an object named GUIFPS.
		    if (GameObject.Find("GUIFPS") != null && !GameManager.I.Demo) {
				GUIText guiTextFPS = GameObject.Find("GUIFPS").GetComponent<GUIText>();
				guiTextFPS.enabled = !guiTextFPS.enabled;
			}
		}
		
		if (!GameManager.I.Demo) {
			if (Input.GetKeyDown("v")) {
				GameManager.ToggleGUI();
			}
			if (Input.GetKeyDown("c")) {
				GameManager.CaptureScreenshot();
			}
			// The chosen time scale stays in effect after the key is released; if both keys are
			// held, d wins.
			if (Input.GetKey("d")) {
				Time.timeScale = 0.25F;
			} else if (Input.GetKey("f")) {
				Time.timeScale = 1.0F;
			}
		}
	}
	
	/// <summary>
	/// The loop has no exit, so it captures every 0.1 seconds until the coroutine is stopped.
	/// </summary>
	IEnumerator CaptureScreen() {
		while (true) {
			GameManager.CaptureScreenshot();
			yield return new WaitForSeconds(0.1F);
		}
	}
}
