/*
 * When the Player enters this trigger, cam's field of view steps by zoomSpeed each frame toward
 * zoomTo, or back to its starting value if zoomToNormal is set.
 */
using UnityEngine;

public class Zooming : MonoBehaviour {
	public float zoomTo;
	public bool zoomToNormal;
	public float zoomSpeed = 0.1f;
	public Camera cam;
	
	private float _original_zoom;
	private float _zoomTo;
	private bool _zooming;
	
	// Use this for initialization
	void Start () {
		_original_zoom = cam.fieldOfView;
		_zoomTo = zoomTo;
	}
	
	void Update () {
		if (_zooming) {
			// Example: from 60 toward 50 at 0.1 per frame takes about 100 frames; Min and Max keep
			// the last step from overshooting, and equality stops zooming.
			float zTo = zoomToNormal ? _original_zoom : _zoomTo;
			if (cam.fieldOfView < zTo) {
				cam.fieldOfView = Mathf.Min(cam.fieldOfView + zoomSpeed, zTo);
			} else if (cam.fieldOfView > zTo) {
				cam.fieldOfView = Mathf.Max(cam.fieldOfView - zoomSpeed, zTo);
			} else {
				cam.fieldOfView = zTo;
				_zooming = false;
			}
			
			cam.fieldOfView = Maths.Round(cam.fieldOfView, 2);
		}
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "Player")
			_zooming = true;
	}
}
