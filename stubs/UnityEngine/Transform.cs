// Stand-in for the Unity engine (UnityEngine.Transform, Space): local/world position, rotation, scale and the parent/children hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space {
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable {

		internal Vector3 localPos = Vector3.zero;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform() {}

		// --- local values ---

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 localScale {
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 localEulerAngles {
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		// --- world values ---

		public Vector3 position {
			get { return parentTransform is null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform is null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>The world scale, ignoring rotation (as Unity's approximation).</summary>
		public Vector3 lossyScale {
			get { return parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		/// <summary>A point of this transform's space in world space (scale, then rotation, then position, up the parents).</summary>
		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
			return parentTransform is null ? p : parentTransform.TransformPoint(p);
		}

		/// <summary>A world point in this transform's space.</summary>
		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = parentTransform is null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Divide(p.x, localScl.x), Divide(p.y, localScl.y), Divide(p.z, localScl.z));
		}

		static float Divide(float a, float b) {
			return b == 0f ? 0f : a / b;
		}

		// --- moving ---

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self) {
			Rotate(Quaternion.Euler(eulerAngles), relativeTo);
		}

		/// <summary>Turns angle degrees about axis (in own space for Space.Self, else in world space).</summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) {
			Rotate(Quaternion.AngleAxis(angle, axis), relativeTo);
		}

		void Rotate(Quaternion q, Space relativeTo) {
			if (relativeTo == Space.Self) {
				localRot = localRot * q;
			} else {
				rotation = q * rotation;
			}
		}

		/// <summary>Turns position and rotation angle degrees about the world axis through point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		/// <summary>Unity 4's obsolete form: turns angle radians (not degrees) about the world axis through the own position.</summary>
		public void RotateAround(Vector3 axis, float angle) {
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
		}

		/// <summary>Turns the forward (z) axis to the world point, up towards worldUp.</summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 forward = worldPosition - position;
			if (forward != Vector3.zero) {
				rotation = Quaternion.LookRotation(forward, worldUp);
			}
		}

		// --- hierarchy ---

		/// <summary>Setting it keeps the world position, rotation and (roughly) scale, as Unity; the child goes last.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				SetParent(value);
				position = pos;
				rotation = rot;
				Vector3 ps = parentTransform is null ? Vector3.one : parentTransform.lossyScale;
				localScl = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
			}
		}

		/// <summary>Moves this transform under newParent without touching the local values.</summary>
		internal void SetParent(Transform newParent) {
			if (ReferenceEquals(newParent, parentTransform)) {
				return;
			}
			for (Transform t = newParent; t is not null; t = t.parentTransform) {
				if (ReferenceEquals(t, this)) {
					Debug.LogError("Can't make '" + name + "' a child of itself or of its own child");
					return;
				}
			}
			if (parentTransform is not null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent is not null) {
				newParent.children.Add(this);
			}
			Engine.ActiveChanged(gameObject);
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		/// <summary>The direct child of that name, or a path "a/b" of children; null if none.</summary>
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in t.children) {
					if (child.gameObject.name == part) {
						next = child;
						break;
					}
				}
				if (next is null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		/// <summary>Unity 4's name for Find.</summary>
		public Transform FindChild(string name) {
			return Find(name);
		}

		/// <summary>foreach over the children, by index as Unity.</summary>
		public IEnumerator GetEnumerator() {
			for (int i = 0; i < children.Count; i++) {
				yield return children[i];
			}
		}
	}
}
