/*
 * Empties the TextMesh at start and, after startDelay, shows its original text one character at a
 * time, playing typeSound for each letter and doneSound at the end; it can then destroy the
 * object.
 */
using UnityEngine;
using System.Collections;

public class TextAutoType : MonoBehaviour {

	TextMesh txt;
	string text, str;
	
	bool started;
	
	
	public AudioClip typeSound;
	public AudioClip doneSound;
	public float startDelay = 1f;
	public float letterDelay = 0.2f;
	
	public bool removeOnceDone;
	public float delayBeforeRemove = 1f;
	
	
	void Start () {
		if(!audio) gameObject.AddComponent<AudioSource>();
		
		txt = GetComponent<TextMesh>();
		
		text = txt.text;
		txt.text = string.Empty;
		
		StartCoroutine("autoType");
	}
	
	IEnumerator remove () {
		yield return new WaitForSeconds(delayBeforeRemove);
		
		Destroy(gameObject);
		
		StopCoroutine("remove");
	}
	
	
	IEnumerator autoType () {
		yield return new WaitForSeconds(startDelay);
		
		str = string.Empty;
		// Example: "Hi" with letterDelay 0.2 shows "H", then "Hi" 0.2 s later, and doneSound plays
		// a further 0.2 s after that, since each letter, including the last, is followed by a
		// wait.
		for(int i = 0; i < text.Length; i++) {
			str += text[i];
			txt.text = str;
			
			if(typeSound) audio.PlayOneShot(typeSound);
			
			yield return new WaitForSeconds(letterDelay);
		}
		
		if(doneSound) audio.PlayOneShot(doneSound);
		
		// The removal delay starts once typing has finished, after the last letter.
		if(removeOnceDone)
			StartCoroutine("remove");
		
		StopCoroutine("autoType");
	}
	
	
}
