// Stand-in for the Unity engine (UnityEngine.MonoBehaviour, Coroutine, YieldInstruction, WaitForSeconds, SendMessageOptions): scripts and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public enum SendMessageOptions {
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public class YieldInstruction {
	}

	/// <summary>Resumes the coroutine once this many seconds of scaled game time (Time.time) have passed.</summary>
	public sealed class WaitForSeconds : YieldInstruction {

		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>A running coroutine; yield it from another coroutine to wait until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction {

		internal MonoBehaviour owner;
		internal string methodName;	// set when started by name, for StopCoroutine(string)
		internal IEnumerator routine;
		internal bool done;
		// what it waits for: a frame number and a time (both reached), or another coroutine
		internal int readyFrame;
		internal double readyTime;
		internal Coroutine waitingFor;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine() {}
	}

	public class MonoBehaviour : Behaviour {

		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public MonoBehaviour() {}

		/// <summary>Runs routine up to its first yield now; later steps after each frame's Update.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine, null);
		}

		/// <summary>Starts this script's IEnumerator method of that name (no parameter, or one left at its default).</summary>
		public Coroutine StartCoroutine(string methodName) {
			return Engine.StartCoroutine(this, methodName, false, null);
		}

		/// <summary>Starts this script's IEnumerator method of that name with value as its argument.</summary>
		public Coroutine StartCoroutine(string methodName, object value) {
			return Engine.StartCoroutine(this, methodName, true, value);
		}

		/// <summary>Stops the coroutines of this script that were started by that name.</summary>
		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.methodName == methodName) {
					Engine.StopCoroutine(c);
				}
			}
		}

		public void StopAllCoroutines() {
			Engine.StopAll(this);
		}

		/// <summary>Writes the message to Engine.Out, as Debug.Log.</summary>
		public static void print(object message) {
			Debug.Log(message);
		}
	}
}
