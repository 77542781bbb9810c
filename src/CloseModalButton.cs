using UnityEngine;

public class CloseModalButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	
	void OnTouchDown(){
		Destroy(GameObject.Find("GUI_Modal"));
	}
}
