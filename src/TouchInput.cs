using UnityEngine;

/// <summary>
/// Sits on the GUI camera and turns the pointer into touches and swipes: a press sends OnTouchDown
/// to the object whose 2D collider lies under it, a long enough drag sends OnGesture to every
/// active object.
/// </summary>
public class TouchInput : MonoBehaviour {

	public float minSwipeLength = 50f;

	Camera _cam;
	Vector2 _start;

	void Start () {
		_cam = GetComponent<Camera>();
	}

	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			_start = Input.mousePosition;
			Collider2D hit = Physics2D.OverlapPoint(_cam.ScreenToWorldPoint(Input.mousePosition));
			if (hit) hit.gameObject.SendMessage("OnTouchDown", SendMessageOptions.DontRequireReceiver);
		}
		if (Input.GetMouseButtonUp(0)) {
			Vector2 drag = (Vector2)Input.mousePosition - _start;
			if (drag.magnitude >= minSwipeLength) {
				Gesture gesture = new Gesture(GestureType.Swipe, _start, drag.normalized);
				foreach (GameObject go in FindObjectsOfType<GameObject>()) {
					go.SendMessage("OnGesture", gesture, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
