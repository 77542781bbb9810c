/*
 * On Awake, hides the renderer, or disables the AudioSource when isAudio is set, and restores it
 * after delayTime, plus up to 2 s more when randomTimeAfterDelay is set. With isAudio off and no
 * renderer, nothing happens.
 */
using UnityEngine;

public class DelayStart : MonoBehaviour {

	GameObject _g;
	public float delayTime = 3f;
	public bool randomTimeAfterDelay;
	public bool isAudio;

	void Awake () {
		_g = gameObject;
		if (isAudio) {
			audio.enabled = false;
			StartCoroutine("delayStart");


		} else if (_g.renderer != null) {
			_g.renderer.enabled = false;
			StartCoroutine("delayStart");
		}
	}

	System.Collections.IEnumerator delayStart () {
		yield return new WaitForSeconds(randomTimeAfterDelay ? delayTime + Random.Range(0f,2f) : delayTime);
		if (isAudio) {
			audio.enabled = true;
			audio.Play();
		} else if (_g.renderer != null) {
			_g.renderer.enabled = true;
		}
	}

}
