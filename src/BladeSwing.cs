/*
 * Plays the swing animation while the player is within minDistanceBeforeAnimate and rewinds it
 * otherwise; playDirectionChangeAudio plays the directionChange clip when it is called from
 * outside.
 */
using UnityEngine;

public class BladeSwing : MonoBehaviour
{
	public float minDistanceBeforeAnimate = 40;
	public AudioClip directionChange;
	GameObject player;
	bool isPlayerNear = false;
	
	void Start ()
	{
		if (!audio) // if there is not already an audio source...
			gameObject.AddComponent<AudioSource> (); // add one.
		player = GameObject.FindWithTag ("Player");
	}
	
	void FixedUpdate ()
	{
		isPlayerNear = Vector2.Distance (player.transform.position, gameObject.transform.position) <= minDistanceBeforeAnimate;

		if (isPlayerNear) {
			if(!animation.isPlaying){
				animation.Play();
			}
		}else{
			if(animation.isPlaying){
				// Rewinding on every step while the player is out of range holds the clip at its
				// first frame.
				animation.Rewind();	
			}
		}
	}
	
	public void playDirectionChangeAudio(){
		if (directionChange) {
			audio.PlayOneShot (directionChange);
		}		
	}
}
