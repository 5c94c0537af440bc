// Stand-in for iTween (outside tweening script): Hash, MoveTo, MoveBy, RotateTo, ScaleTo and Stop as the game calls them; each tween is a component on its target.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour {

	// what the tween changes: "move" (position), "rotate" (euler angles) or "scale" (local scale)
	string kind;
	// MoveBy: the amount is added frame by frame, so the object still follows its parent and other moves
	bool relative;
	bool isLocal;
	Hashtable args;
	float time;
	float delay;
	string easeType;

	float elapsed;
	bool begun;
	bool finished;
	// the axes the tween drives (x, y, z); the others keep whatever they are
	bool[] axes = new bool[3];
	Vector3 from;
	Vector3 to;
	float lastEase;

	/// <summary>Pairs of key and value; keys are lower-cased ("isLocal" and "islocal" are the same key).</summary>
	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		}
		return hash;
	}

	/// <summary>Moves to "position" or to the given "x"/"y"/"z" (world space, or local with "islocal").</summary>
	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, "move", false, args);
	}

	/// <summary>Moves by "amount" or by the given "x"/"y"/"z".</summary>
	public static void MoveBy(GameObject target, Hashtable args) {
		Launch(target, "move", true, args);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time) {
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	/// <summary>Turns to "rotation" or to the given "x"/"y"/"z" euler angles, the short way round.</summary>
	public static void RotateTo(GameObject target, Hashtable args) {
		Launch(target, "rotate", false, args);
	}

	/// <summary>Scales to the given "x"/"y"/"z" local scale.</summary>
	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, "scale", false, args);
	}

	/// <summary>Ends every tween on the object where it is, without callbacks.</summary>
	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.Dispose();
		}
	}

	/// <summary>A new tween replaces a running one of the same kind on the object.</summary>
	static void Launch(GameObject target, string kind, bool relative, Hashtable args) {
		foreach (iTween running in target.GetComponents<iTween>()) {
			if (running.kind == kind) {
				running.Dispose();
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.relative = relative;
		tween.args = args;
		tween.time = args.Contains("time") ? ToFloat(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? ToFloat(args["delay"]) : 0f;
		tween.isLocal = args.Contains("islocal") && Convert.ToBoolean(args["islocal"]);
		tween.easeType = args.Contains("easetype") ? args["easetype"].ToString() : "linear";
	}

	static float ToFloat(object value) {
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	void Dispose() {
		finished = true;
		Destroy(this);
	}

	void Update() {
		if (finished) {
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < delay) {
			return;
		}
		if (!begun) {
			Begin();
		}
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		if (t < 1f) {
			Apply(Ease(t));
		} else {
			Complete();
		}
	}

	/// <summary>Start and end values, taken when the delay is over.</summary>
	void Begin() {
		begun = true;
		from = Current();
		Vector3 goal = relative ? Vector3.zero : from;
		string whole = kind == "move" ? (relative ? "amount" : "position") : (kind == "rotate" ? "rotation" : null);
		if (whole != null && args.Contains(whole)) {
			goal = (Vector3)args[whole];
			axes[0] = axes[1] = axes[2] = true;
		}
		string[] names = { "x", "y", "z" };
		for (int i = 0; i < 3; i++) {
			if (args.Contains(names[i])) {
				goal[i] = ToFloat(args[names[i]]);
				axes[i] = true;
			}
		}
		if (kind == "rotate") {
			for (int i = 0; i < 3; i++) {
				goal[i] = from[i] + Mathf.DeltaAngle(from[i], goal[i]);
			}
		}
		to = goal;
	}

	/// <summary>Sets the driven axes for the eased progress e (0 = start, 1 = end).</summary>
	void Apply(float e) {
		Vector3 value = Current();
		for (int i = 0; i < 3; i++) {
			if (!axes[i]) {
				continue;
			}
			if (relative) {
				value[i] += to[i] * (e - lastEase);
			} else {
				value[i] = from[i] + (to[i] - from[i]) * e;
			}
		}
		lastEase = e;
		Set(value);
	}

	/// <summary>The exact end value, then removal and the "oncomplete" message.</summary>
	void Complete() {
		Apply(1f);
		if (!relative) {
			Vector3 value = Current();
			for (int i = 0; i < 3; i++) {
				if (axes[i]) {
					value[i] = to[i];
				}
			}
			Set(value);
		}
		Dispose();
		string message = args["oncomplete"] as string;
		if (message == null) {
			return;
		}
		GameObject receiver = args["oncompletetarget"] as GameObject;
		if (ReferenceEquals(receiver, null)) {
			receiver = gameObject;
		}
		if (args["oncompleteparams"] != null) {
			receiver.SendMessage(message, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		} else {
			receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	Vector3 Current() {
		switch (kind) {
			case "rotate": return isLocal ? transform.localEulerAngles : transform.eulerAngles;
			case "scale": return transform.localScale;
			default: return isLocal ? transform.localPosition : transform.position;
		}
	}

	void Set(Vector3 value) {
		switch (kind) {
			case "rotate":
				if (isLocal) {
					transform.localEulerAngles = value;
				} else {
					transform.eulerAngles = value;
				}
				break;
			case "scale":
				transform.localScale = value;
				break;
			default:
				if (isLocal) {
					transform.localPosition = value;
				} else {
					transform.position = value;
				}
				break;
		}
	}

	float Ease(float t) {
		switch (easeType) {
			case "easeInQuad": return t * t;
			case "easeOutQuad": return t * (2f - t);
			case "easeInOutQuad": return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			default: return t;
		}
	}
}
