// Stand-in for the Unity engine (UnityEngine.GameObject): a named, tagged object in the scene holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class GameObject : Object {

		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool keptOnLoad;
		/// <summary>Made while the prefab builder runs: not in the scene, no lifecycle, never found.</summary>
		internal bool isAsset;

		Transform transformComponent;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) {
			this.name = name;
			transformComponent = new Transform();
			transformComponent.gameObject = this;
			components.Add(transformComponent);
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type t in components) {
				AddComponent(t);
			}
		}

		public Transform transform {
			get { return transformComponent; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		// --- active state ---

		public bool activeInHierarchy {
			get {
				for (Transform t = transformComponent; t is not null; t = t.parentTransform) {
					if (!t.gameObject.activeSelfField) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value) {
			if (activeSelfField == value) {
				return;
			}
			activeSelfField = value;
			Engine.ActiveChanged(this);
		}

		// --- finding objects ---

		/// <summary>The first active scene object of that name; "A/B" finds a B whose parent is named A ("/A/B": A is a root).</summary>
		public static GameObject Find(string name) {
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject go in Engine.SceneObjects) {
				if (!go.destroyed && go.activeInHierarchy && MatchesPath(go.transform, parts, fromRoot)) {
					return go;
				}
			}
			return null;
		}

		static bool MatchesPath(Transform t, string[] parts, bool fromRoot) {
			int i = parts.Length - 1;
			for (; i >= 0 && parts[i] != ""; i--) {
				if (t is null || t.gameObject.name != parts[i]) {
					return false;
				}
				t = t.parentTransform;
			}
			return !fromRoot || t is null;
		}

		/// <summary>All active scene objects carrying the tag (an empty array when none).</summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects) {
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) {
					found.Add(go);
				}
			}
			return found.ToArray();
		}

		// --- components ---

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			return c;
		}

		/// <summary>Unity 4: adds the component class of that name (found in the loaded assemblies); null if there is none.</summary>
		public Component AddComponent(string className) {
			Type t = Engine.FindComponentType(className);
			if (t is null) {
				Debug.LogError("AddComponent: script '" + className + "' not found");
				return null;
			}
			return AddComponent(t);
		}

		/// <summary>Puts a made component on this object; Awake runs now (active object) or later (build, clone, activation).</summary>
		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			Engine.ComponentAdded(c);
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) {
					return t;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T t) {
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		/// <summary>Depth first, this object first; only on active objects.</summary>
		public T GetComponentInChildren<T>() {
			if (!activeInHierarchy) {
				return default(T);
			}
			T own = GetComponent<T>();
			if (own != null) {
				return own;
			}
			foreach (Transform child in transformComponent.children.ToArray()) {
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		/// <summary>Depth first, this object first; only on active objects.</summary>
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found) {
			if (!activeInHierarchy) {
				return;
			}
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transformComponent.children.ToArray()) {
				child.gameObject.CollectInChildren(found);
			}
		}

		// Unity 4 shortcut properties
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// --- messages ---

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			Engine.SendMessage(this, methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			Engine.SendMessage(this, methodName, null, options);
		}
	}
}
