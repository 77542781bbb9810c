/*
 * Keeps the camera's x equal to the target's x while pinning y and z to their starting values. It
 * also fits the viewport to a centered 16:9 rectangle at start.
 */
using UnityEngine;
using System.Collections;

public class SmoothFollow2DC_LEVEL : MonoBehaviour {
	public GameObject target;
	
	private float _yPos;
	private float _zPos;
	
	void Awake () {
		useGUILayout = false;	
	}
	
	void Start () {		
		// Y and Z are captured once here and reused on every pass.
		_yPos = transform.position.y;
		_zPos = transform.position.z;
		
		StartCoroutine(UpdateRoutine());
		
		//FORCE CAMERA WIDTH IS____________________________________________
		float targetaspect = 16.0f / 9.0f;
		float windowaspect = (float)Screen.width / (float)Screen.height;
		// Example: a square screen gives scaleheight 0.5625, so the rect is 0.5625 high at y
		// 0.21875.
		float scaleheight = windowaspect / targetaspect;
		
		Camera _c = GetComponent<Camera>();
		
		if (scaleheight < 1.0f) {
			Rect rect = _c.rect;
			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
			_c.rect = rect;
		}
		else
		{
			float scalewidth = 1.0f / scaleheight;
			
			Rect rect = _c.rect;
			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
			_c.rect = rect;
		}
		//END_____________________________________________________________
	}
	
	/// <summary>
	/// Each pass sets x, waits Time.fixedDeltaTime and then starts a fresh copy of itself, so the
	/// camera updates about once per physics step; with no target the camera stays put.
	/// </summary>
	private IEnumerator UpdateRoutine() {
		if (target) {
			transform.position = new Vector3(target.transform.position.x, _yPos, _zPos);
		}
		
		yield return new WaitForSeconds(Time.fixedDeltaTime);
		
		StartCoroutine(UpdateRoutine());
	}
}
