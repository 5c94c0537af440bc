using System;
using System.Collections;
using UnityEngine;

public class InputManager : MonoBehaviour {
	
	public enum GAMEPAD { XBOX = 0, PS3 = 1, GENERIC = 2 };
	public static InputManager I;
	public int gamepads;
	public bool hasGamepads;
	public GAMEPAD gamepad;

	private float axisX;
	private float axisY;
	/// <summary>
	/// A threshold of 1.0 means the raw axis must be at full deflection to count.
	/// </summary>
	private float threshold = 1.0f;
	/// <summary>
	/// Number of consecutive frames the stick has been past the threshold in that direction, or 0
	/// when it is not.
	/// </summary>
	public int aXLeft;
	public int aXRight;
	public int aYUp;
	public int aYDown;
	
	
	//called at the end of Awake() and Update()
	public virtual void AwakeHandler() {}
	public virtual void UpdateHandler() {}
	
	
	public bool GetInput(INPUT input) {
		// The button name is the enum name, so each INPUT value needs an entry of the same name in
		// Unity's input settings, or Input.GetButton throws.
		return Input.GetButton(input.ToString()) || GetGamepad(input);
	}

	public bool GetInputDown(INPUT input) {
		return Input.GetButtonDown(input.ToString()) || GetGamepadDown(input);
	}
	
	public bool GetInputUp(INPUT input) {
		// Reads only the named button; gamepad release is not included here.
		return Input.GetButtonUp(input.ToString());
	}
	
	
	bool GetGamepad (INPUT input) {
		switch (input) {
			case INPUT.Left:	return aXLeft >= 1;
			case INPUT.Right:	return aXRight >= 1;
			case INPUT.Up:		return aYUp >= 1;
			case INPUT.Down:	return aYDown >= 1;
			case INPUT.Action:	return Input.GetKey(GetJoystickCode(INPUT.Action));
			case INPUT.Action2:	return Input.GetKey(GetJoystickCode(INPUT.Action2));
			// Pause also answers the P and Escape keys in this gamepad path.
			case INPUT.Pause:	return Input.GetKey(KeyCode.P) || Input.GetKey(KeyCode.Escape);
			case INPUT.Accelerate:	return Input.GetKey(KeyCode.JoystickButton8);
		}
		return false;
	}

	bool GetGamepadDown (INPUT input) {
		switch (input) {
			// Example: holding left gives counters 1, 2, 3 and so on, so this is true only on the
			// first frame of the push.
			case INPUT.Left:	return aXLeft == 1;
			case INPUT.Right:	return aXRight == 1;
			case INPUT.Up:		return aYUp == 1;
			case INPUT.Down:	return aYDown == 1;
			case INPUT.Action:	return Input.GetKeyDown(GetJoystickCode(INPUT.Action));
			case INPUT.Action2:	return Input.GetKeyDown(GetJoystickCode(INPUT.Action2));
			case INPUT.Pause:	return Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape);
			case INPUT.Accelerate:	return Input.GetKeyDown(KeyCode.JoystickButton8);
		}
		return false;
	}
	
	bool GetGamepadUp (INPUT input) {
		switch (input) {
			// True on every frame the direction is not held, not only on the frame it is released.
			case INPUT.Left:	return aXLeft < 1;
			case INPUT.Right:	return aXRight < 1;
			case INPUT.Up:		return aYUp < 1;
			case INPUT.Down:	return aYDown < 1;
			case INPUT.Action:	return Input.GetKeyUp(GetJoystickCode(INPUT.Action));
			case INPUT.Action2:	return Input.GetKeyUp(GetJoystickCode(INPUT.Action2));
			case INPUT.Pause:	return Input.GetKeyUp(KeyCode.P) || Input.GetKeyUp(KeyCode.Escape);
			case INPUT.Accelerate:	return Input.GetKeyUp(KeyCode.JoystickButton8);
		}
		return false;
	}
	
	/// <summary>
	/// XBOX uses button 0 for Action and button 2 for Action2, and PS3 uses 2 and 1. GENERIC and
	/// every other input fall through to button 0.
	/// </summary>
	KeyCode GetJoystickCode(INPUT input) {
		switch (input) {
			case INPUT.Action:
				switch (gamepad) {
					case GAMEPAD.XBOX:	return KeyCode.JoystickButton0;
					case GAMEPAD.PS3:	return KeyCode.JoystickButton2;
				}
			break;
			case INPUT.Action2:
				switch (gamepad) {
					case GAMEPAD.XBOX:	return KeyCode.JoystickButton2;
					case GAMEPAD.PS3:	return KeyCode.JoystickButton1;
				}
			break;
		}
		return KeyCode.JoystickButton0;
	}
	
	void Awake () {
		I = this;
		// The layout stays at the field's value unless the first joystick's name contains a
		// particular driver string, in which case it switches to PS3.
		gamepads = Input.GetJoystickNames().Length;
		hasGamepads = gamepads > 0;
		if (hasGamepads) {
			print("gamepad found " + Input.GetJoystickNames()[0]);
			if (Input.GetJoystickNames()[0].IndexOf("MotioninJoy") != -1) {
				gamepad = GAMEPAD.PS3;
			}
		}
		AwakeHandler();
	}
	
	IEnumerator CaptureScreen() {
		while (true) {
			GameManager.CaptureScreenshot();
			yield return new WaitForSeconds(0.1F);
		}
	}
	
	void Update () { 
		axisX = Input.GetAxisRaw("Horizontal");
		// Negative vertical input counts as Up here, and positive vertical input counts as Down.
		axisY = Input.GetAxisRaw("Vertical");
		
		if (axisX <= -threshold) {
 			aXLeft++;
		} else {
 			aXLeft = 0;
		}
		if (axisX >= threshold) {
 			aXRight++;
		} else {
 			aXRight = 0;
		}
		if (axisY <= -threshold) {
 			aYUp++;
		} else {
 			aYUp = 0;
		} 
		if (axisY >= threshold) {
 			aYDown++;
		} else {
 			aYDown = 0;
		}
		
		// The subclass hook runs after the counters are updated, so it sees this frame's values.
		UpdateHandler();
	}
}
