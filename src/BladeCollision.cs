/*
 * Turns a spark particle system and a looping sound on and off while this object touches colliders
 * with a chosen tag. During contact it moves the sparks to the first contact point on each physics
 * step. An empty tag matches any collider.
 */
using UnityEngine;

public class BladeCollision : MonoBehaviour {
	public ParticleSystem spark;
	public AudioClip soundEffect;
	public string limitSparksToTag = "Player";
	// Use this for initialization
	void Start () {		
		// Adds an AudioSource when none exists so the later audio calls always have a source;
		// looping keeps the sound going until OnCollisionExit2D stops it.
		if (!audio)
			gameObject.AddComponent<AudioSource>();
		
		audio.playOnAwake =false;
		audio.loop = true;
		if (soundEffect)
			audio.clip = soundEffect;
		
		spark.enableEmission = false;
		
		// Child particle systems have their own emission flags, so each one is toggled along with
		// the parent.
		foreach (Transform child in spark.transform)
			child.particleSystem.enableEmission = false;
	}
	
	void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.tag == limitSparksToTag || limitSparksToTag == string.Empty)
		{
			spark.enableEmission = true;
			foreach (Transform child in spark.transform)
				child.particleSystem.enableEmission = true;
		}
	}
	
	void OnCollisionStay2D(Collision2D collision) {
		if (collision.gameObject.tag == limitSparksToTag || limitSparksToTag == string.Empty)
		{
			if (collision.contacts.Length > 0) {
				// Only the first contact point is used, and the sound starts only when it is not
				// already playing.
				spark.gameObject.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, -6.0f);
				if (!audio.isPlaying)
					audio.Play();
			}
		}
	}
	
	void OnCollisionExit2D(Collision2D collision) {
		if (collision.gameObject.tag == limitSparksToTag || limitSparksToTag == string.Empty)
		{
			spark.enableEmission = false;
			foreach (Transform child in spark.transform) {
				child.particleSystem.enableEmission = false;
			}
			
			if (audio.isPlaying)
				audio.Stop();
		}
	}
}
