// Stand-in for the Unity engine (UnityEngine.Component, Behaviour): a part of a GameObject; Behaviour can be switched off.

namespace UnityEngine {

	public class Component : Object {

		public Component() {}

		/// <summary>Set by the engine when the component is put on an object.</summary>
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		/// <summary>The name of its GameObject.</summary>
		public override string name {
			get { return gameObject is null ? base.name : gameObject.name; }
			set {
				if (gameObject is null) {
					base.name = value;
				} else {
					gameObject.name = value;
				}
			}
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}

		// Unity 4 shortcut properties
		public Renderer renderer { get { return gameObject.renderer; } }
		public Camera camera { get { return gameObject.camera; } }
		public GUIText guiText { get { return gameObject.guiText; } }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			gameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			gameObject.SendMessage(methodName, options);
		}
	}

	public class Behaviour : Component {

		/// <summary>A disabled behaviour gets no Start/Update/LateUpdate/FixedUpdate (its coroutines run on).</summary>
		public bool enabled = true;
	}
}
