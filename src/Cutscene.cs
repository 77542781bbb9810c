/*
 * Loads sceneName through a black AutoFade transition timeOut seconds after start; an empty name
 * does nothing.
 */
using UnityEngine;
using System.Collections;

public class Cutscene : MonoBehaviour {
	public string sceneName = string.Empty;
	
	public float timeOut = 5.0f;
	// Use this for initialization
	void Start () {
		if (sceneName != string.Empty)
			StartCoroutine("startLife");
	}
	
	IEnumerator startLife() {
		yield return new WaitForSeconds(timeOut);
		AutoFade.LoadLevel(sceneName, 1f, 1f, Color.black);
	}	
}
