/*
 * Holds a blade in place until the player comes within distance, then drops it by handing its body
 * to physics. Once it has touched ground, it is pushed left on each fixed step while it stays in
 * contact, and it is removed when the player is disposeDistance or more away.
 */
using UnityEngine;

public class BladeFallAndRun : MonoBehaviour
{
	public float distance = 10;
	public float disposeDistance = 40;
	public AudioClip releaseEffect;
	GameObject player;
	bool isPlayerNear = false;
	bool released = false;
	bool run = false;
	bool forceAllowed = false;
	void Start ()
	{
		if (!audio) // if there is not already an audio source...
			gameObject.AddComponent<AudioSource> (); // add one.
		player = GameObject.FindWithTag ("Player");
	}
	
	void FixedUpdate ()
	{
		// Vector2.Distance drops the z part of both positions, so differences in depth do not
		// count toward the distance.
		isPlayerNear = Vector2.Distance (player.transform.position, gameObject.transform.position) <= distance;
		
		if (isPlayerNear && !released) {
			release ();
		}
		if(run){
			// forceAllowed follows ground contact through the three collision callbacks, so the
			// push stops while the blade is airborne, while run stays set once ground has been
			// touched.
			if(forceAllowed)
				rigidbody2D.AddForce(-Vector3.right * 10 * rigidbody2D.gravityScale * rigidbody2D.mass * Time.timeScale);
			if (Vector2.Distance (player.transform.position, gameObject.transform.position) >= disposeDistance) {
				DestroyImmediate (gameObject);
			}
		}
	}
	
	void release ()
	{
		released = true;
		if (releaseEffect) {
			audio.PlayOneShot (releaseEffect);
		}
		rigidbody2D.isKinematic = false;
	}
	void OnCollisionEnter2D(Collision2D col){
		if(col.gameObject.tag == "ground"){
			run = true;
			forceAllowed = true;
		}
	}
	void OnCollisionStay2D(Collision2D col){
		if(col.gameObject.tag == "ground"){
			forceAllowed = true;
		}	
	}
	
	void OnCollisionExit2D(Collision2D col){
		if(col.gameObject.tag == "ground"){
			forceAllowed = false;
		}	
	}
}
