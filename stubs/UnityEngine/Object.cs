// Stand-in for the Unity engine (UnityEngine.Object): base of everything the engine owns; a destroyed object equals null.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {

		string objectName = "";

		/// <summary>Set when the engine has really destroyed the object (at the end of the frame of Destroy).</summary>
		internal bool destroyed;

		public Object() {}

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		// --- null semantics: a destroyed object compares equal to null, as Unity ---

		static bool IsNull(Object o) {
			return o is null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public override bool Equals(object other) {
			if (other == null || other is Object) {
				return this == (Object)other;
			}
			return false;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>"name (Type)" as Unity prints objects; "null" once destroyed.</summary>
		public override string ToString() {
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		// --- creating and destroying ---

		public static Object Instantiate(Object original) {
			return Engine.Clone(original);
		}

		/// <summary>Destroys a GameObject (with its children) or a component at the end of the frame, or t seconds later.</summary>
		public static void Destroy(Object obj, float t) {
			Engine.Destroy(obj, t);
		}

		public static void Destroy(Object obj) {
			Engine.Destroy(obj, 0f);
		}

		/// <summary>Keeps the object (its root GameObject) through Application.LoadLevel.</summary>
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is not null) {
				go.keptOnLoad = true;
			}
		}

		/// <summary>The scene's objects and components of that type on active objects, in creation order.</summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects) {
				if (go.destroyed || !go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					found.Add(go);
				}
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c)) {
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		/// <summary>Copy of a non-GameObject asset (material, text...), for Instantiate.</summary>
		internal Object ShallowCopy() {
			return (Object)MemberwiseClone();
		}
	}
}
