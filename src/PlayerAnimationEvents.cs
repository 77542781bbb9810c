/*
 * Plays walk and jump sounds when animation events call walk or jump, adds an AudioSource in Start
 * if the object lacks one, and can put the animator back in Stand.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimationEvents : MonoBehaviour {

	public AudioClip audio_walk;
	public AudioClip audio_jump;

	private Animator _anim;

	bool audio_jump_allowed = true;

	// Use this for initialization
	void Start () {
		if(audio == null)
		{
			this.gameObject.AddComponent<AudioSource>();
		}

		_anim = GetComponent<Animator>();
	}

	public void startNormalAnimations ()
	{
		if(_anim != null)
		{
			_anim.Play("Stand");
		}
	}
	
	public void walk(AnimationEvent e)
	{
		if(audio_walk != null)
		{
			audio.PlayOneShot(audio_walk);
		}
	}

	public void jump(AnimationEvent e)
	{
		if(audio_jump != null)
		{
			// A jump sound needs an idle source and is then blocked for 0.1 s, so jump events
			// close together give one sound.
			if(!audio.isPlaying && audio_jump_allowed == true)
			{
				audio.PlayOneShot(audio_jump);
				audio_jump_allowed = false;
				StartCoroutine(allowJumpAudioAgain());
			}		
		}
	}

	IEnumerator allowJumpAudioAgain()
	{
		yield return new WaitForSeconds(0.1f);
		audio_jump_allowed = true;
	}
	
}
