/*
 * Marks a checkpoint the first time the player touches its trigger: it shows the Torch child,
 * plays the optional sound and stores in Game_State a respawn point five units left of the player.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

	public AudioClip soundEffect;
	
	private GameObject _player;
	private GameObject checkedItDisplay;
	private GameObject boundry;
	private bool done;

	void Awake() {
	}

	// Use this for initialization
	void Start () {
		_player = GameObject.FindGameObjectWithTag("Player");
		checkedItDisplay = transform.FindChild("Torch").gameObject;
		boundry = transform.FindChild("boundry").gameObject;
		
		checkedItDisplay.SetActive(false);
		
		// Adds an AudioSource if one is missing, so the later audio calls have a component to use.
		if (!audio) {
			gameObject.AddComponent<AudioSource>();	
		}
		
		audio.playOnAwake = false;
		
		boundry.SetActive(false);
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "Player" && !done) {
			done = true;
			
			if (soundEffect) {
				audio.PlayOneShot(soundEffect);
			}
			
			checkedItDisplay.SetActive(true);
			Game_State.checkpoint = true;
			// For example, a player at (20, 3, 0) gives a checkpoint position of (15, 3, 0).
			Game_State.checkpoint_position = _player.transform.position - new Vector3(5, 0, 0);
		}
	}
}
