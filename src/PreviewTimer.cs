/*
 * Counts down once a second from the number in the child "time" text and shows each value; below
 * zero, the player loses a heart every second.
 */
using UnityEngine;
using System.Collections;

public class PreviewTimer : MonoBehaviour {

	TextMesh txtTime;
	
	GameObject _player;
	
	int time;
	
	void Start () {
		
		_player = GameObject.Find("Player");
		
		txtTime = transform.FindChild("time").GetComponent<TextMesh>();
		
		// The child text must hold an integer, or int.Parse throws.
		time = int.Parse(txtTime.text);
		
		StartCoroutine("timeTick");
	}
	
	IEnumerator timeTick () {
		yield return new WaitForSeconds(1);
		
		time--;
		
		if(time < 0)
			_player.GetComponent<PlayerStats>().loseHeart();
		else
			txtTime.text = time.ToString();

		StartCoroutine("timeTick");
	}
	
}
