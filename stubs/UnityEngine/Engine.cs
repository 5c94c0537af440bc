// Stand-in for the Unity engine (UnityEngine.Engine, host side): scene list, frame loop, lifecycle, coroutines, Destroy, clones, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {

		/// <summary>Builds the objects of a scene by name (the game's Scenes.Build).</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Builds a prefab for a Resources path, or returns null.</summary>
		public static Func<string, GameObject> PrefabBuilder;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>print, Debug.Log and "scene NAME" lines go here.</summary>
		public static TextWriter Out = Console.Out;
		/// <summary>Set by Application.Quit().</summary>
		public static bool QuitRequested;
		/// <summary>Exceptions thrown by game code that the engine caught and logged (as Unity logs them and goes on).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static List<GameObject> objectsSnapshot = new List<GameObject>();
		static bool snapshotStale;
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		static string pendingLevel;
		static int batchDepth;	// > 0 while a scene is built or a clone made: Awake waits until the end
		static int assetDepth;	// > 0 while the prefab builder runs: new objects are assets

		const double Epsilon = 1e-6;

		/// <summary>Live scene objects in creation order (a copy; inactive ones too, assets not).</summary>
		public static List<GameObject> Objects {
			get {
				if (snapshotStale) {
					objectsSnapshot = new List<GameObject>(sceneObjects);
					snapshotStale = false;
				}
				return objectsSnapshot;
			}
		}

		internal static List<GameObject> SceneObjects {
			get { return sceneObjects; }
		}

		/// <summary>Destroys every object (kept ones too, without OnDestroy), clears the caches and puts time, input, screen
		/// and Random back to their start. The builders, ResourcesPath and Out stay.</summary>
		public static void Reset() {
			foreach (GameObject go in sceneObjects) {
				MarkDestroyed(go);
			}
			foreach (Coroutine c in coroutines) {
				c.done = true;
			}
			sceneObjects.Clear();
			snapshotStale = true;
			behaviours.Clear();
			coroutines.Clear();
			pendingAwake.Clear();
			pendingDestroy.Clear();
			pendingLevel = null;
			batchDepth = 0;
			assetDepth = 0;
			Resources.ClearCache();
			Time.Reset();
			Input.Reset();
			Random.Reset();
			Screen.Reset();
			Application.loadedLevelName = "";
			QuitRequested = false;
			Errors.Clear();
		}

		/// <summary>Loads a scene now: destroys every object not kept by DontDestroyOnLoad, prints "scene NAME", builds the
		/// scene with SceneBuilder and then runs Awake of the new scripts.</summary>
		public static void LoadScene(string name) {
			pendingLevel = null;
			DestroyRoots(false);
			Compact();
			Application.loadedLevelName = name;
			Time.LevelLoaded();
			Out.WriteLine("scene " + name);
			BeginBatch();
			try {
				if (SceneBuilder != null) {
					SceneBuilder(name);
				}
			} finally {
				EndBatch();
			}
		}

		/// <summary>The application quits as Unity does: the scene's objects are destroyed with their OnDestroy, then those
		/// kept by DontDestroyOnLoad.</summary>
		public static void Quit() {
			DestroyRoots(false);
			DestroyRoots(true);
			Compact();
		}

		/// <summary>Destroys at once the root objects kept by DontDestroyOnLoad, or the others, with their children.</summary>
		static void DestroyRoots(bool kept) {
			foreach (GameObject go in sceneObjects.ToArray()) {
				if (go.transform.parentTransform is null && go.keptOnLoad == kept) {
					DestroyNow(go, true);
				}
			}
		}

		/// <summary>One frame of 1/60 s scaled by Time.timeScale: input edges, Start, FixedUpdate steps, Update, coroutines,
		/// LateUpdate, then the pending Destroy calls and a pending Application.LoadLevel.</summary>
		public static void Step() {
			Time.NewFrame();
			Input.NewFrame();

			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour mb = behaviours[i];
				if (!mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy) {
					mb.started = true;
					CallMessage(mb, "Start");
				}
			}

			while (Time.NextFixedStep()) {
				RunMessage("FixedUpdate");
			}
			Time.EndFixedSteps();

			RunMessage("Update");
			RunCoroutines();
			RunMessage("LateUpdate");

			DestroyPending();
			if (pendingLevel != null) {
				LoadScene(pendingLevel);
			}
		}

		static void RunMessage(string message) {
			int count = behaviours.Count;
			for (int i = 0; i < count; i++) {
				MonoBehaviour mb = behaviours[i];
				if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) {
					CallMessage(mb, message);
				}
			}
		}

		internal static void RequestLevel(string name) {
			pendingLevel = name;
		}

		// --- objects and components coming and going ---

		internal static void Register(GameObject go) {
			if (assetDepth > 0) {
				go.isAsset = true;
			} else {
				sceneObjects.Add(go);
				snapshotStale = true;
			}
		}

		internal static void ComponentAdded(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is null || c.gameObject.isAsset) {
				return;
			}
			behaviours.Add(mb);
			if (batchDepth > 0) {
				pendingAwake.Add(mb);
			} else if (c.gameObject.activeInHierarchy) {
				Awake(mb);
			}
		}

		/// <summary>After SetActive or a parent change: scripts that became active get their Awake, scripts that became
		/// inactive lose their coroutines.</summary>
		internal static void ActiveChanged(GameObject go) {
			if (go.isAsset || go.destroyed) {
				return;
			}
			bool active = go.activeInHierarchy;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is null || mb.destroyed) {
					continue;
				}
				if (!active) {
					StopAll(mb);
				} else if (!mb.awoken) {
					if (batchDepth > 0) {
						pendingAwake.Add(mb);
					} else {
						Awake(mb);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				ActiveChanged(child.gameObject);
			}
		}

		static void Awake(MonoBehaviour mb) {
			mb.awoken = true;
			CallMessage(mb, "Awake");
		}

		static void BeginBatch() {
			batchDepth++;
		}

		/// <summary>At the end of the outermost build/clone, Awake for the new scripts on active objects, in creation order.</summary>
		static void EndBatch() {
			batchDepth--;
			if (batchDepth > 0) {
				return;
			}
			MonoBehaviour[] list = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (MonoBehaviour mb in list) {
				if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) {
					Awake(mb);
				}
			}
		}

		// --- destroying ---

		internal static void Destroy(Object obj, float delay) {
			if (obj is null || obj.destroyed) {
				return;
			}
			if (obj is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go is not null && go.isAsset) {
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeExact + delay));
		}

		/// <summary>End of frame: destroys what is due (also what OnDestroy calls destroy in turn).</summary>
		static void DestroyPending() {
			while (true) {
				List<Object> due = new List<Object>();
				List<KeyValuePair<Object, double>> later = new List<KeyValuePair<Object, double>>();
				foreach (KeyValuePair<Object, double> entry in pendingDestroy) {
					if (entry.Value <= Time.timeExact + Epsilon) {
						due.Add(entry.Key);
					} else {
						later.Add(entry);
					}
				}
				if (due.Count == 0) {
					break;
				}
				pendingDestroy.Clear();
				pendingDestroy.AddRange(later);
				foreach (Object obj in due) {
					DestroyNow(obj, true);
				}
			}
			Compact();
		}

		static void DestroyNow(Object obj, bool callOnDestroy) {
			if (obj.destroyed) {
				return;
			}
			if (obj is GameObject go) {
				List<GameObject> all = new List<GameObject>();
				CollectTree(go, all);
				foreach (GameObject g in all) {
					foreach (Component c in g.components.ToArray()) {
						if (c is MonoBehaviour mb) {
							StopAll(mb);
							if (callOnDestroy && mb.awoken && !mb.destroyed) {
								CallMessage(mb, "OnDestroy");
							}
						}
					}
				}
				Transform p = go.transform.parentTransform;
				if (p is not null) {
					p.children.Remove(go.transform);
					go.transform.parentTransform = null;
				}
				foreach (GameObject g in all) {
					MarkDestroyed(g);
				}
			} else if (obj is Component c) {
				if (c is MonoBehaviour mb) {
					StopAll(mb);
					if (callOnDestroy && mb.awoken) {
						CallMessage(mb, "OnDestroy");
					}
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void CollectTree(GameObject go, List<GameObject> all) {
			all.Add(go);
			foreach (Transform child in go.transform.children) {
				CollectTree(child.gameObject, all);
			}
		}

		/// <summary>Marks an object, its components and its children destroyed (no messages).</summary>
		internal static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			foreach (Component c in go.components) {
				c.destroyed = true;
				if (c is MonoBehaviour mb) {
					StopAll(mb);
				}
			}
			foreach (Transform child in go.transform.children) {
				MarkDestroyed(child.gameObject);
			}
		}

		static void Compact() {
			if (sceneObjects.RemoveAll(go => go.destroyed) > 0) {
				snapshotStale = true;
			}
			behaviours.RemoveAll(mb => mb.destroyed);
		}

		// --- Instantiate ---

		/// <summary>A clone of a GameObject's hierarchy (or of a component's object, returning the cloned component):
		/// components with their field values, references into the copied hierarchy pointing into the clone.</summary>
		internal static Object Clone(Object original) {
			if (original is null || original.destroyed) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source is null) {
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			BeginBatch();
			try {
				GameObject clone = CloneTree(source, map);
				clone.name = source.name + "(Clone)";
				clone.transform.localPos = source.transform.position;
				clone.transform.localRot = source.transform.rotation;
				foreach (KeyValuePair<object, object> pair in map) {
					if (pair.Key is Component from && !(from is Transform)) {
						CopyFields(from, (Component)pair.Value, map);
					}
				}
				return (Object)map[original];
			} finally {
				EndBatch();
			}
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map) {
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfField = source.activeSelfField;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPos = source.transform.localPos;
			go.transform.localRot = source.transform.localRot;
			go.transform.localScl = source.transform.localScl;
			foreach (Component c in source.components.ToArray()) {
				if (!(c is Transform)) {
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
					map[c] = copy;
				}
			}
			foreach (Transform child in source.transform.children.ToArray()) {
				CloneTree(child.gameObject, map).transform.SetParent(go.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The instance fields a clone copies: those of the component's own classes (not the engine's bases),
		/// leaving out readonly, [NonSerialized] and delegate fields, which Unity does not copy either.</summary>
		static FieldInfo[] FieldsToCopy(Type type) {
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) {
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) {
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map) {
			if (from is Behaviour b) {
				((Behaviour)to).enabled = b.enabled;
			}
			foreach (FieldInfo f in FieldsToCopy(from.GetType())) {
				f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		/// <summary>Objects of the copied hierarchy become their clones; arrays and lists are copied (elements remapped);
		/// anything else is shared.</summary>
		static object Remap(object value, Dictionary<object, object> map) {
			if (value is null) {
				return null;
			}
			if (value is Object) {
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType) {
					for (int i = 0; i < array.Length; i++) {
						copy.SetValue(Remap(array.GetValue(i), map), i);
					}
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) {
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}

		// --- prefabs ---

		/// <summary>Runs the prefab builder in asset mode: what it makes is kept out of the scene.</summary>
		internal static GameObject BuildPrefab(string path) {
			if (PrefabBuilder == null) {
				return null;
			}
			assetDepth++;
			try {
				return PrefabBuilder(path);
			} finally {
				assetDepth--;
			}
		}

		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		/// <summary>The component class of that name in the loaded assemblies (global namespace first, then UnityEngine).</summary>
		internal static Type FindComponentType(string className) {
			Type found;
			if (componentTypes.TryGetValue(className, out found)) {
				return found;
			}
			foreach (string name in new[] { className, "UnityEngine." + className }) {
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
					Type t = asm.GetType(name);
					if (t is not null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) {
						componentTypes[className] = t;
						return t;
					}
				}
			}
			return null;
		}

		// --- calling script methods by name ---

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>A lifecycle message (Awake, Start, Update...): a parameterless method of that name, private ones and
		/// those of base classes too, the most derived first; cached per class.</summary>
		static MethodInfo FindLifecycleMethod(Type type, string name) {
			Dictionary<string, MethodInfo> methods;
			if (!messageCache.TryGetValue(type, out methods)) {
				methods = new Dictionary<string, MethodInfo>();
				messageCache[type] = methods;
			}
			MethodInfo m;
			if (!methods.TryGetValue(name, out m)) {
				for (Type t = type; m is null && t != typeof(MonoBehaviour) && t is not null; t = t.BaseType) {
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[name] = m;
			}
			return m;
		}

		static void CallMessage(MonoBehaviour mb, string name) {
			MethodInfo m = FindLifecycleMethod(mb.GetType(), name);
			if (m is not null) {
				Call(mb, m, false, null);
			}
		}

		/// <summary>Invokes a script method (no parameter, or one getting value); an IEnumerator result starts as a
		/// coroutine. Exceptions are logged and recorded in Errors, as Unity logs them.</summary>
		static void Call(MonoBehaviour mb, MethodInfo m, bool hasValue, object value) {
			try {
				object result = m.Invoke(mb, Arguments(m, hasValue, value));
				if (result is IEnumerator routine && m.ReturnType == typeof(IEnumerator)) {
					StartCoroutine(mb, routine, null);
				}
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		/// <summary>The argument array for a method of 0 or 1 parameter: a missing value becomes the parameter's default;
		/// numbers are converted to the parameter's type (8 for a float parameter).</summary>
		static object[] Arguments(MethodInfo m, bool hasValue, object value) {
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) {
				return null;
			}
			Type pt = ps[0].ParameterType;
			if (!hasValue || value is null) {
				if (!hasValue && ps[0].HasDefaultValue) {
					return new object[] { ps[0].DefaultValue };
				}
				return new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
			}
			if (!pt.IsInstanceOfType(value) && value is IConvertible && (pt.IsPrimitive || pt.IsEnum)) {
				value = pt.IsEnum ? Enum.ToObject(pt, value) : Convert.ChangeType(value, pt);
			}
			return new object[] { value };
		}

		/// <summary>SendMessage: calls the method of that name (0 or 1 parameter) on every script of an active object.</summary>
		internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options) {
			bool received = false;
			if (!go.isAsset && !go.destroyed && go.activeInHierarchy) {
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour mb && !mb.destroyed) {
						MethodInfo m = FindMessageMethod(mb.GetType(), methodName, value);
						if (m is not null) {
							received = true;
							Call(mb, m, value != null, value);
						}
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>A method of that name with 0 or 1 parameter, private and inherited ones too: with a value, one taking it
		/// is preferred; else a parameterless one.</summary>
		static MethodInfo FindMessageMethod(Type type, string name, object value) {
			MethodInfo none = null, one = null, fitting = null;
			for (Type t = type; t != typeof(MonoBehaviour) && t is not null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) {
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) {
						none = none ?? m;
					} else if (ps.Length == 1) {
						one = one ?? m;
						if (value != null && fitting is null && (ps[0].ParameterType.IsInstanceOfType(value)
								|| (value is IConvertible && (ps[0].ParameterType.IsPrimitive || ps[0].ParameterType.IsEnum)))) {
							fitting = m;
						}
					}
				}
			}
			if (value != null) {
				return fitting ?? none ?? one;
			}
			return none ?? one;
		}

		// --- coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName, bool hasValue, object value) {
			MethodInfo method = null;
			for (Type t = mb.GetType(); method is null && t != typeof(MonoBehaviour) && t is not null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == methodName && m.ReturnType == typeof(IEnumerator) && m.GetParameters().Length <= 1) {
						method = m;
						break;
					}
				}
			}
			if (method is null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try {
				routine = (IEnumerator)method.Invoke(mb, Arguments(method, hasValue, value));
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			return StartCoroutine(mb, routine, methodName);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName) {
			if (routine is null) {
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			if (mb.destroyed || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.methodName = methodName;
			c.routine = routine;
			mb.coroutines.Add(c);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		/// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
		static void Advance(Coroutine c) {
			while (!c.done) {
				bool more;
				try {
					more = c.routine.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					more = false;
				}
				if (c.done) {
					return;	// stopped while it ran
				}
				if (!more) {
					Finish(c);
					return;
				}
				object current = c.routine.Current;
				c.readyFrame = Time.frameCount + 1;
				c.readyTime = 0;
				if (current is WaitForSeconds wait) {
					c.readyTime = Time.timeExact + wait.seconds;
				} else if (current is Coroutine other) {
					if (!other.done) {
						c.waitingFor = other;
						other.waiters.Add(c);
						return;
					}
					continue;
				} else if (current is IEnumerator nested) {
					Coroutine child = StartCoroutine(c.owner, nested, null);
					if (child != null && !child.done) {
						c.waitingFor = child;
						child.waiters.Add(c);
						return;
					}
					continue;
				}
				return;
			}
		}

		/// <summary>A finished coroutine lets those that wait for it go on at once.</summary>
		static void Finish(Coroutine c) {
			c.done = true;
			c.owner.coroutines.Remove(c);
			foreach (Coroutine waiter in c.waiters.ToArray()) {
				if (!waiter.done && ReferenceEquals(waiter.waitingFor, c)) {
					waiter.waitingFor = null;
					Advance(waiter);
				}
			}
			c.waiters.Clear();
		}

		internal static void StopCoroutine(Coroutine c) {
			if (c.done) {
				return;
			}
			c.done = true;
			c.owner.coroutines.Remove(c);
			foreach (Coroutine waiter in c.waiters) {
				if (ReferenceEquals(waiter.waitingFor, c)) {
					waiter.waitingFor = null;
					waiter.readyFrame = Time.frameCount + 1;
					waiter.readyTime = 0;
				}
			}
			c.waiters.Clear();
		}

		internal static void StopAll(MonoBehaviour mb) {
			foreach (Coroutine c in mb.coroutines.ToArray()) {
				StopCoroutine(c);
			}
		}

		/// <summary>After Update: every coroutine whose wait is over runs on to its next yield, in start order.</summary>
		static void RunCoroutines() {
			int count = coroutines.Count;
			for (int i = 0; i < count; i++) {
				Coroutine c = coroutines[i];
				if (!c.done && c.waitingFor is null && Time.frameCount >= c.readyFrame && Time.timeExact + Epsilon >= c.readyTime) {
					Advance(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
