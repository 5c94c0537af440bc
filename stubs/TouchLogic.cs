// Stand-in for TouchLogic (outside touch-input base script): calls OnTouchBegan when a new touch lands on this object's screen area.
using UnityEngine;

public class TouchLogic : MonoBehaviour {

	/// <summary>Width and height in screen pixels of the touch area, centred on the object's screen point.</summary>
	public Vector2 touchSize = new Vector2(64f, 64f);
	/// <summary>The camera that shows the object; the main camera when none is set.</summary>
	public Camera touchCamera;

	public virtual void Update() {
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began && HitTest(touch.position)) {
				OnTouchBegan();
			}
		}
	}

	public virtual void OnTouchBegan() {
	}

	bool HitTest(Vector2 point) {
		Camera cam = touchCamera != null ? touchCamera : Camera.main;
		if (cam == null) {
			return false;
		}
		Vector3 center = cam.WorldToScreenPoint(transform.position);
		Rect area = new Rect(center.x - touchSize.x / 2f, center.y - touchSize.y / 2f, touchSize.x, touchSize.y);
		return area.Contains(point);
	}
}
