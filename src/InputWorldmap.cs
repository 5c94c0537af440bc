/*
 * World-map input, built on InputManager. While the game isn't paused, direction inputs move to
 * neighbouring maps and Action enters the current map. The q/w and a/s keys rotate the world
 * object, and e/r move the camera along its local z axis.
 */
using UnityEngine;

public class InputWorldmap : InputManager {

	GameObject worldBase;
	public GameObject menu;
	
	public override void AwakeHandler() {
		// The world object is looked up by name once at startup and reused for rotation.
		worldBase = GameObject.Find("Worldmap");
	}
	
    public override void UpdateHandler() {
		
		// The pause menu sets this flag, so map navigation is blocked while it is open.
		if (GameManager.GM.Pause) {
			return;
		}
		// Only one direction is taken per frame, checked in the order left, right, up, down.
		if (InputManager.I.GetInputDown(INPUT.Left)) {
			Worldmap.gotoNextMap("left");
		} else if (InputManager.I.GetInputDown(INPUT.Right)) {
			Worldmap.gotoNextMap("right");
		} else if (InputManager.I.GetInputDown(INPUT.Up)) {
			Worldmap.gotoNextMap("top");
		} else if (InputManager.I.GetInputDown(INPUT.Down)) {
			Worldmap.gotoNextMap("bottom");
		}
		
		if (InputManager.I.GetInputDown(INPUT.Action)) {
			Worldmap.EnterMap();
		}
		
		Vector3 rotAxis = new Vector3(0,0,0); 
		float rot = 0;
		float sp = 0.4f;
		bool hasRot = false;
		
		if (Input.GetKey("q")) {
			rot = sp * -1;
			rotAxis.y = 1.0f;
			hasRot = true;
		} else if (Input.GetKey("w")) {
			rot = sp * 1;
			rotAxis.y = 1.0f;
			hasRot = true;
		}
		
		// If both key pairs are held, this branch overwrites rot while the axis keeps both
		// components. Example: q+s gives rot 0.4 around (1,1,0).
		if (Input.GetKey("a")) {
			rot = sp * -1;
			rotAxis.x = 1.0f;
			hasRot = true;
		} else if (Input.GetKey("s")) {
			rot = sp * 1;
			rotAxis.x = 1.0f;
			hasRot = true;
		}
		
		if (Input.GetKey("e")) {
			Vector3 pos = Camera.mainCamera.transform.localPosition;
			// Moves the camera 5 units per second.
			pos.z += 5 * Time.deltaTime;
			Camera.mainCamera.transform.localPosition = pos;
			
		} else if (Input.GetKey("r")) {
			Vector3 pos = Camera.mainCamera.transform.localPosition;
			pos.z -= 5 * Time.deltaTime;
			Camera.mainCamera.transform.localPosition = pos;
		}
		
		if (hasRot) {
			worldBase.transform.RotateAround(rotAxis, rot * Time.deltaTime);
		}
	}
}
