/*
 * Keeps the renderer hidden until delay passes, then shows it and tweens its scale from scaleFrom
 * with iTween, timing two sounds against the tween.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Renderer))]

public class PlaceSprite : MonoBehaviour {

	public AudioClip placementSound;
	public AudioClip moveSound;
	
	public Vector3 scaleFrom;
	public float scaleDuration = 3f;
	
	public float delay;
	
	private GameObject _g;
	
	void Awake () {
		_g = gameObject;
		
		if(audio == null)
			gameObject.AddComponent<AudioSource>();
			
		if(_g.renderer)
			_g.renderer.enabled = false;
	}
	
	void Start () {
		StartCoroutine(startPlacement());
	}
	
	IEnumerator startPlacement () {
		yield return new WaitForSeconds(delay);
		
		// With scaleFrom left at zero, the renderer stays hidden and neither sound plays.
		if(scaleFrom != Vector3.zero) {
			if(_g.renderer)
				_g.renderer.enabled = true;
				
			iTween.ScaleFrom(gameObject, iTween.Hash ("scale", scaleFrom, "time", scaleDuration));
			
			StartCoroutine(playPlacementSound(placementSound, scaleDuration));
			// With scaleDuration 3, the move sound plays after 0.6 s and the placement sound after
			// 3 s, when the tween ends.
			StartCoroutine(playPlacementSound(moveSound, scaleDuration/5));
		}
	}
	
	IEnumerator playPlacementSound (AudioClip aClip, float timeout) {
		yield return new WaitForSeconds(timeout);
		
		if(aClip)
			audio.PlayOneShot(aClip);
		
	}
}
