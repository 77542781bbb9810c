/*
 * When the player enters this trigger, sets whether rewinding is allowed and whether history is
 * cleared, then deactivates itself. With start true, rewinding is allowed and history is kept.
 */
using UnityEngine;

public class RewindTrigger : MonoBehaviour {

	public bool start;
	
	private GameObject go;
	
	void Awake() {
		go = gameObject;
	}

	// Use this for initialization
	void Start () {
		go.SetActive(true);
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "Player") {
			Rewind.clearHistory = !start;
			Game_State.rewind_allowed = start;
			go.SetActive(false);
		}
	}
}
