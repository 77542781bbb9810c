/*
 * Holds an object until the player comes within range, then makes its rigidbody dynamic so it
 * falls. Once it lands on ground it is pushed sideways and plays a looping sound. fromBack
 * reverses both the release condition and the push direction. While running, it is removed when
 * the player gets disposeDistance away.
 */
using UnityEngine;

public class FallAndRun : MonoBehaviour {

	public AudioClip releaseEffect;
	public AudioClip groundTouchLoop;
	public AudioClip groundImpact;

	public float distance = 10.0f;
	public float disposeDistance = 40.0f;
	public bool shakeOnFall = true;

	public bool fromBack = false;

	GameObject player;
	AudioSource aud;
	bool isPlayerNear;
	bool released;
	bool run;
	bool forceAllowed;
	bool shakeOnFallDone;

	void Start(){
		if (!audio) aud = gameObject.AddComponent<AudioSource>();
		else aud = audio;
		player = GameObject.FindWithTag ("Player");
	}

	void FixedUpdate(){
		if (!fromBack) {
			isPlayerNear = Vector2.Distance (player.transform.position, transform.position) <= distance;
		} else {
			// In fromBack mode, release needs the player both farther than distance and to the
			// right of the object.
			isPlayerNear = Vector2.Distance (player.transform.position, transform.position) > distance && player.transform.position.x > transform.position.x;
		}
		
		if (isPlayerNear && !released)
			release ();

		if (run) {
			if (forceAllowed) {
				if (!fromBack) {
					// Scaling by gravityScale and mass gives an acceleration of 10 × gravityScale
					// whatever the mass, e.g. 20 for a scale of 2.
					rigidbody2D.AddForce (-Vector3.right * 10.0f * rigidbody2D.gravityScale * rigidbody2D.mass);
				} else {
					rigidbody2D.AddForce (Vector3.right * 10.0f * rigidbody2D.gravityScale * rigidbody2D.mass);
				}
				if (groundTouchLoop && !aud.isPlaying) {
					aud.clip = groundTouchLoop;
					aud.loop = true;
					aud.Play ();
				}
			}
			if (Vector2.Distance (player.transform.position, transform.position) >= disposeDistance) {
				DestroyImmediate (gameObject.gameObject);
			}
		}
	}

	void release(){
		released = true;
		if(releaseEffect) aud.PlayOneShot (releaseEffect);
		rigidbody2D.isKinematic = false;
	}

	void OnCollisionEnter2D(Collision2D col){
		if(col.gameObject.tag == "ground"){
			run = true;
			forceAllowed = true;
			// The camera shake and impact sound happen only on the first ground landing.
			if(shakeOnFall && !shakeOnFallDone){
				shakeOnFallDone = true;
				GameObject.Find("Main Camera").SendMessage("DoShakeBig");
				if(groundImpact) aud.PlayOneShot(groundImpact);
			}
		}					
	}

	void OnCollisionStay2D(Collision2D col){
		if(col.gameObject.tag == "ground"){
			// Stay turns the push back on after any Exit, so force is applied only while touching
			// ground.
			forceAllowed = true;
		}			
	}

	void OnCollisionExit2D(Collision2D col){
		if(col.gameObject.tag == "ground")
			forceAllowed = false;		
	}
}
