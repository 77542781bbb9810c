/*
 * On the player's first trigger entry, plays the trap animation and open sound and fades every
 * cover sprite to 15% opacity.
 */
using UnityEngine;

public class SpikeTrap : MonoBehaviour {
	
	public AudioClip trapOpenSound;
	Animation _trapAnimation;
	GameObject _cover;
	bool trapReleased;

	// Use this for initialization
	void Start () {
		if(!audio)
			gameObject.AddComponent<AudioSource>();
		_trapAnimation = transform.FindChild("anitrap2").gameObject.GetComponent<Animation> ();
		_cover = transform.FindChild("cover").gameObject;
	}
	
	void OnTriggerEnter2D(Collider2D col){
		if (col.gameObject.tag == "Player" && !trapReleased) {
			_trapAnimation.Play();
			if (trapOpenSound) audio.PlayOneShot(trapOpenSound);
			foreach (Transform child in _cover.transform) {
				child.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0.15f);
			}
			
		}
	}
	void OnTriggerExit2D(Collider2D col){
		if (col.gameObject.tag == "Player") {
			// The trap is marked released only on exit, so re-entering before then replays it.
			trapReleased = true;
		}
	}
}
