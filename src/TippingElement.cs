/*
 * A tipping platform that lets physics move the player while the player is in its trigger and
 * makes the player kinematic again on exit. It creaks when it rotates while touching ground, and
 * it can clamp its own speed.
 */
using UnityEngine;

public class TippingElement : MonoBehaviour {
	
	[HideInInspector]
	public bool done = false;
	private bool doTip = false;
	private GameObject _player;

	public AudioClip creeking;
	private float rotationZ;
	private bool creekAllowed = false;
	
	public bool allowMaxVelocity = false;
	private bool _allowMaxVelocity;
	public float maxVelocity = 0.5f;
	
	// Use this for initialization
	void Start () {
		_player = GameObject.FindGameObjectWithTag("Player");
		// This is the quaternion's z part, not an angle. Near zero rotation, the 0.05 threshold
		// below is about 5.7 degrees around z.
		rotationZ = transform.localRotation.z;
		if (!audio) gameObject.AddComponent<AudioSource>();
		audio.playOnAwake = false;
		_allowMaxVelocity = allowMaxVelocity;
	}
	
	void LateUpdate () {
		if (!done && doTip) {
			_player.rigidbody2D.isKinematic = false;
			doTip = false;
			done = true;
		}
		if (!audio.isPlaying && creekAllowed && !Rewind.isRewinding) {
			if (transform.localRotation.z > rotationZ + 0.05f || transform.localRotation.z < rotationZ - 0.05f) {
				if (!audio.isPlaying) audio.PlayOneShot(creeking);
				rotationZ = transform.localRotation.z;
			}
		}
		// The flag is cleared every frame, so a creak needs ground contact reported by
		// OnCollisionStay2D since the previous LateUpdate.
		creekAllowed = false;
		if (allowMaxVelocity) {
			// Each axis is clamped to ±maxVelocity: with 0.5, a velocity of (1.2, -0.8) becomes
			// (0.5, -0.5).
			if (rigidbody2D.velocity.x > maxVelocity) rigidbody2D.velocity = new Vector2(maxVelocity,rigidbody2D.velocity.y);
			else if (rigidbody2D.velocity.x < -maxVelocity) rigidbody2D.velocity = new Vector2(-maxVelocity,rigidbody2D.velocity.y);
			if (rigidbody2D.velocity.y > maxVelocity) rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x,maxVelocity);
			else if (rigidbody2D.velocity.y < -maxVelocity) rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x,-maxVelocity);
			if (rigidbody2D.angularVelocity > maxVelocity) rigidbody2D.angularVelocity = maxVelocity;
		}
	}

	
	void OnCollisionStay2D (Collision2D col) {
		if (col.gameObject.tag == "ground") {
			creekAllowed = true;
		}
	}
	
	void OnCollisionExit2D (Collision2D col) {
		if (col.gameObject.tag == "ground") audio.Stop();
	}

	void OnTriggerStay2D (Collider2D col) {
		if (col.gameObject.tag == "Player") {
			doTip = true;
			// Restores the Inspector setting on entry. Exit turns clamping off, so after the first
			// exit clamping runs only while the player is inside.
			allowMaxVelocity = _allowMaxVelocity;
		}
	}

	void OnTriggerExit2D (Collider2D col) {
		if (col.gameObject.tag == "Player") {
			doTip = false;
			_player.rigidbody2D.isKinematic = true;
			allowMaxVelocity = false;
			done = false;
		}
	}
}
