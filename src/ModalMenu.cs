/*
 * While this object exists, controls on "GUI Camera" are disabled; destroying it re-enables them,
 * and neither call fails if no receiver exists.
 */
using UnityEngine;

public class ModalMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (GameObject.Find("GUI Camera") != null)
		{
       		GameObject.Find("GUI Camera").SendMessage("disableControls", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnDestroy () {
		if (GameObject.Find("GUI Camera") != null)
		{
       		GameObject.Find("GUI Camera").SendMessage("enableControls", SendMessageOptions.DontRequireReceiver);
		}
	}
}
