/*
 * Drops a wall once the player gets past it, then freezes it again after it lands on ground.
 */
using UnityEngine;

public class FallingWall : MonoBehaviour {

	public AudioClip fallingSound;
	
	public float distanceBeforeFall = 2.0f;
	
	[HideInInspector] public bool done;
	
	private GameObject _player;
	private Rigidbody2D _rigibody2D;

	// Use this for initialization
	void Start () {
		_player = GameObject.FindGameObjectWithTag("Player");
		_rigibody2D = GetComponent<Rigidbody2D>();
	}
	
	void Update() {
		if (!done) {
			// With the default distance of 2, a wall at x 10 falls once the player's x exceeds 12,
			// because a non-kinematic body is moved by gravity.
			if (_player.transform.position.x > transform.position.x + distanceBeforeFall) {
				_rigibody2D.isKinematic = false;
			}
		} else {
			// After landing, done makes the wall kinematic again so it stays where it landed.
			if (!_rigibody2D.isKinematic) {
				_rigibody2D.isKinematic = true;	
			}
		}
	}
	
	void OnCollisionEnter2D(Collision2D col) {
		if (col.gameObject.tag == "ground") {
			GameObject.Find("Main Camera").SendMessage("DoShakeBig");
			
			if (fallingSound) {
				audio.PlayOneShot(fallingSound);
			}
			
			done = true;
		}
	}
}
