// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, Touch, TouchPhase): host-set keys and touches, button/axis table, per-frame edges.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>The key codes the game uses (Unity's values); each stands for a Unity key name (P -> "p").</summary>
	public enum KeyCode {
		Escape = 27,
		P = 112,
		T = 116,
		Z = 122,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton8 = 338
	}

	public enum TouchPhase {
		Began = 0,
		Stationary = 2
	}

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {

		static readonly HashSet<string> held = new HashSet<string>();		// host state
		static HashSet<string> frameHeld = new HashSet<string>();			// state of this frame
		static HashSet<string> lastHeld = new HashSet<string>();			// state of the last frame
		static readonly Dictionary<string, string[]> buttons = new Dictionary<string, string[]>();
		static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
		static int lastTouchCount;
		static int frameTouchCount;

		/// <summary>Host-set touch positions (screen pixels), one per finger.</summary>
		public static List<Vector2> touches = new List<Vector2>();

		// --- host side ---

		/// <summary>Holds or releases a key by its Unity name ("space", "left", "a", "joystick button 0"...).</summary>
		public static void SetKey(string unityKeyName, bool down) {
			if (down) {
				held.Add(unityKeyName.ToLowerInvariant());
			} else {
				held.Remove(unityKeyName.ToLowerInvariant());
			}
		}

		/// <summary>Clears the button and axis table.</summary>
		public static void ClearButtons() {
			buttons.Clear();
			axes.Clear();
		}

		/// <summary>An Input-Manager button pressed by any of the keys.</summary>
		public static void AddButton(string button, params string[] keys) {
			buttons[button] = Lower(keys);
		}

		/// <summary>An axis: -1 while negativeKey is held, +1 while positiveKey is, 0 for none or both.</summary>
		public static void AddAxis(string axis, string negativeKey, string positiveKey) {
			axes[axis] = Lower(new[] { negativeKey, positiveKey });
		}

		static string[] Lower(string[] keys) {
			string[] lower = new string[keys.Length];
			for (int i = 0; i < keys.Length; i++) {
				lower[i] = keys[i].ToLowerInvariant();
			}
			return lower;
		}

		/// <summary>Releases all keys and touches (the button and axis table stays).</summary>
		internal static void Reset() {
			held.Clear();
			frameHeld.Clear();
			lastHeld.Clear();
			touches.Clear();
			lastTouchCount = 0;
			frameTouchCount = 0;
		}

		/// <summary>Takes the host state as this frame's state; edges compare it with the last frame's.</summary>
		internal static void NewFrame() {
			lastHeld = frameHeld;
			frameHeld = new HashSet<string>(held);
			lastTouchCount = frameTouchCount;
			frameTouchCount = touches.Count;
		}

		// --- keys ---

		public static bool GetKey(string name) {
			return frameHeld.Contains(name.ToLowerInvariant());
		}

		public static bool GetKeyDown(string name) {
			string key = name.ToLowerInvariant();
			return frameHeld.Contains(key) && !lastHeld.Contains(key);
		}

		public static bool GetKeyUp(string name) {
			string key = name.ToLowerInvariant();
			return !frameHeld.Contains(key) && lastHeld.Contains(key);
		}

		public static bool GetKey(KeyCode key) {
			return GetKey(KeyName(key));
		}

		public static bool GetKeyDown(KeyCode key) {
			return GetKeyDown(KeyName(key));
		}

		public static bool GetKeyUp(KeyCode key) {
			return GetKeyUp(KeyName(key));
		}

		/// <summary>Unity's key name of a KeyCode: "escape", "p", "joystick button 8".</summary>
		static string KeyName(KeyCode key) {
			string name = key.ToString();
			if (name.StartsWith("JoystickButton")) {
				return "joystick button " + name.Substring("JoystickButton".Length);
			}
			return name.ToLowerInvariant();
		}

		// --- buttons and axes ---

		static string[] ButtonKeys(string buttonName) {
			string[] keys;
			if (!buttons.TryGetValue(buttonName, out keys)) {
				throw new ArgumentException("Input Button " + buttonName + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
			}
			return keys;
		}

		static bool AnyHeld(string[] keys, HashSet<string> state) {
			foreach (string k in keys) {
				if (state.Contains(k)) {
					return true;
				}
			}
			return false;
		}

		public static bool GetButton(string buttonName) {
			return AnyHeld(ButtonKeys(buttonName), frameHeld);
		}

		public static bool GetButtonDown(string buttonName) {
			string[] keys = ButtonKeys(buttonName);
			return AnyHeld(keys, frameHeld) && !AnyHeld(keys, lastHeld);
		}

		public static bool GetButtonUp(string buttonName) {
			string[] keys = ButtonKeys(buttonName);
			return !AnyHeld(keys, frameHeld) && AnyHeld(keys, lastHeld);
		}

		/// <summary>-1, 0 or +1 from the axis keys.</summary>
		public static float GetAxisRaw(string axisName) {
			string[] keys;
			if (!axes.TryGetValue(axisName, out keys)) {
				throw new ArgumentException("Input Axis " + axisName + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
			}
			float value = 0f;
			if (frameHeld.Contains(keys[0])) {
				value -= 1f;
			}
			if (frameHeld.Contains(keys[1])) {
				value += 1f;
			}
			return value;
		}

		/// <summary>No joysticks are attached.</summary>
		public static string[] GetJoystickNames() {
			return new string[0];
		}

		// --- touches ---

		public static int touchCount {
			get { return Math.Min(frameTouchCount, touches.Count); }
		}

		/// <summary>Touch i at its host-set position; Began in the first frame it is there, else Stationary.</summary>
		public static Touch GetTouch(int index) {
			Touch t = new Touch();
			t.position = touches[index];
			t.phase = index >= lastTouchCount ? TouchPhase.Began : TouchPhase.Stationary;
			return t;
		}
	}
}
