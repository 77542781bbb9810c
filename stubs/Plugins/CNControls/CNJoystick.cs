// Replacement of the CN Controls asset's CNJoystick: an on-screen stick driven by a pointer drag.
using UnityEngine;

public class CNJoystick : MonoBehaviour {
	public float pixelRadius = 100f;
	public Vector2 position { get; private set; }

	Vector3 pressPoint;
	bool pressed;

	void Update () {
		if (Input.GetMouseButtonDown(0) && UnderPointer()) {
			pressed = true;
			pressPoint = Input.mousePosition;
		}
		if (pressed && Input.GetMouseButton(0)) {
			Vector2 drag = (Input.mousePosition - pressPoint) / pixelRadius;
			position = drag.magnitude > 1 ? drag.normalized : drag;
		} else {
			pressed = false;
			position = Vector2.zero;
		}
	}

	bool UnderPointer () {
		Camera cam = null;
		for (Transform t = transform; t != null && cam == null; t = t.parent) cam = t.GetComponent<Camera>();
		return cam && collider2D && Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition)) == collider2D;
	}
}
