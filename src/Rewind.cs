/*
 * Wraps every rigidbody object tagged ground or player (compared in lower case) in a
 * RewindableElement, and each capture calls RewindUpdate on them. Static fields are shared with
 * other code: while isRewinding is set and the owner has an APCharacterController, capture moves
 * MovementIndex back 8 per call at scene pitch 2.4, otherwise forward 1 at pitch 1. Setting
 * clearHistory asks clearRewind to wipe every element, which then resets the flag. The constructor
 * resets all statics, so each new instance restarts the count.
 */
using UnityEngine;
using System;
using System.Collections;

public class Rewind
{
	GameObject mainCamera;
	ArrayList rewinds = new ArrayList();
	public static int MovementIndex = 0;
	MonoBehaviour _mb;
	public static int totalElements = 0;
	public static int totalElementsDone = 0;
	public static bool isRewinding = false;
	public static bool clearHistory = false;
	RewindableElement[] rewindData = null;
	APCharacterController _player_controller;
	public Rewind(MonoBehaviour mb)
	{
		_mb = mb; 
		_player_controller = _mb.GetComponent<APCharacterController> ();
		mainCamera = GameObject.Find("Main Camera");
		MovementIndex = 0;
		totalElements = 0;
		totalElementsDone = 0;
		isRewinding = false;
		clearHistory = false;
		rewinds = new ArrayList();
		getAllRewindableElement ();
	}
	
	
	/**
	 * capturing the values for rewind 
	 **/
	public void capture() 
	{
		// If no elements were found, the scene is searched again on every capture.
		if(totalElements == 0){
			getAllRewindableElement();
		}
		//if that is enabled add the position's player
		foreach(RewindableElement rewind in rewinds)
		{
			GameObject g = rewind.getGameObject();
			if(g && g.rigidbody2D != null){
				rewind.RewindUpdate();
			}
		}


		if(_player_controller){ //To reset audio pitch back to normal
			if(isRewinding){
				MovementIndex -= 8;
				_player_controller.setSceneAudioPitch(2.4f);
			}else{
				MovementIndex ++;
				_player_controller.setSceneAudioPitch(1.0f);
			}
		}
	}

	public void clearRewind(){
		foreach(RewindableElement rewind in rewinds)
		{
			rewind.clearHistory();
		}
		clearHistory = false;
	}

	private void getAllRewindableElement()
	{
		rewinds.Clear ();
		GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
		
		foreach (GameObject obj in objs) { 
			if (obj.rigidbody2D != null) {
				if(obj.tag.ToLower() == "ground" || obj.tag.ToLower() == "player"){
					RewindableElement re = new RewindableElement(_mb,obj);
					rewinds.Add(re);
				}
			}
		}
		totalElements = rewinds.Count;
	}
}
