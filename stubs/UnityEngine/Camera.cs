// Stand-in for the Unity engine (UnityEngine.Camera, CameraClearFlags, TransparencySortMode): nothing is drawn; the camera keeps
// its settings and maps points between world and screen (orthographic or perspective, around its transform).
using System;

namespace UnityEngine {

	public enum CameraClearFlags {
		Skybox = 1,
		Depth = 3
	}

	public enum TransparencySortMode {
		Default = 0,
		Orthographic = 2
	}

	public class Camera : Behaviour {

		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public TransparencySortMode transparencySortMode = TransparencySortMode.Default;

		/// <summary>The first enabled camera on an active object tagged "MainCamera", in creation order; null if none.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.Objects) {
					if (go == null || !go.activeInHierarchy || go.tag != "MainCamera") {
						continue;
					}
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) {
						return c;
					}
				}
				return null;
			}
		}

		/// <summary>Unity 4's older name for main.</summary>
		public static Camera mainCamera {
			get { return main; }
		}

		/// <summary>The whole screen.</summary>
		public Rect pixelRect {
			get { return new Rect(0f, 0f, Screen.width, Screen.height); }
		}

		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }
		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		Vector3 lastPos;
		float lastTime = -1f;
		Vector3 lastVelocity;

		/// <summary>World units per second the camera moved. Nothing calls the camera each frame, so it is measured
		/// on read: the move since the previous read divided by the game time between the two (Time.time). Read once a
		/// frame (as Cloud does) this is the last frame's velocity; the first read gives zero, a second read in the
		/// same frame repeats the value.</summary>
		public Vector3 velocity {
			get {
				Vector3 pos = transform.position;
				float now = Time.time;
				if (lastTime < 0f || now < lastTime) {
					lastVelocity = Vector3.zero;
				} else if (now > lastTime) {
					lastVelocity = (pos - lastPos) / (now - lastTime);
				} else {
					return lastVelocity;
				}
				lastPos = pos;
				lastTime = now;
				return lastVelocity;
			}
		}

		/// <summary>Screen pixels (origin bottom left) and z = distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent(local.z);
			float w = pixelWidth, h = pixelHeight;
			float sx = half.x == 0f ? w / 2f : (local.x / half.x + 1f) * w / 2f;
			float sy = half.y == 0f ? h / 2f : (local.y / half.y + 1f) * h / 2f;
			return new Vector3(sx, sy, local.z);
		}

		/// <summary>The world point at screen pixel (x, y) that lies z units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector2 half = HalfExtent(position.z);
			float w = pixelWidth, h = pixelHeight;
			float lx = w == 0f ? 0f : (position.x / w * 2f - 1f) * half.x;
			float ly = h == 0f ? 0f : (position.y / h * 2f - 1f) * half.y;
			return transform.position + transform.rotation * new Vector3(lx, ly, position.z);
		}

		/// <summary>Half the width and height of the view at distance z in front of the camera.</summary>
		Vector2 HalfExtent(float z) {
			float halfH = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfH * aspect, halfH);
		}
	}
}
