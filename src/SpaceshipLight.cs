using UnityEngine;
using System.Collections.Generic;

// The spaceship's lights (level objects 'shipLight', Spritemaps of atlas SPACESHIP_LIGHT): frame 1
// is the normal light, frames 2-4 turn as the red alert light.
public class SpaceshipLight : MonoBehaviour {

	static int[] RED_ALERT_FRAMES = new int[] { 2, 3, 4, 3 };

	public static void StartRedAlert() {
		foreach (Spritemap light in FindLights()) {
			light.Play(light.AddAnim(RED_ALERT_FRAMES, 0.15f, true), true);
		}
	}

	public static void StopRedAlert() {
		foreach (Spritemap light in FindLights()) {
			light.Stop();
			light.SetFrameNum(1);
		}
	}

	static List<Spritemap> FindLights() {
		List<Spritemap> lights = new List<Spritemap>();
		foreach (Spritemap s in FindObjectsOfType(typeof(Spritemap))) {
			if (s.atlasName == ATLAS_ID.SPACESHIP_LIGHT.ToString()) {
				lights.Add(s);
			}
		}
		return lights;
	}
}
