using System;
using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// A one-shot speech bubble. On player entry the trigger collider is turned off, so it fires only
/// once.
/// </summary>
public class SpeechTrigger:MonoBehaviour {
	public string text;
	public float timeOut = 5f;
	public GameObject speechBubble;
	public GameObject parentObject;

	public Vector3 adjustPosition;
	public bool isLeft;

	private GameObject bubble;

	//POOLING
	private SpawnPool pool;

	// Use this for initialization
	void Start () {
		// The "main" pool must exist by Start.
		pool = PoolManager.Pools["main"];
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (speechBubble && parentObject && col.gameObject.tag == "Player") {
			rigidbody2D.isKinematic = true;
			GetComponent<BoxCollider2D>().enabled = false;
			StartCoroutine(show());
		}
	}

	IEnumerator show () {
		bubble = pool.Spawn(speechBubble.transform, Vector3.zero, new Quaternion()).gameObject;
		bubble.transform.parent = parentObject.transform;
		bubble.transform.localPosition = Vector3.zero;
		bubble.transform.localPosition += adjustPosition;
		// Mirrors the bubble graphic when it points left; a bubble taken back from the pool may
		// have been mirrored before.
		bubble.transform.FindChild("bubble").transform.localEulerAngles = new Vector3(0f,isLeft ? 180f : 0f,0f);
		// Wraps the text at 11 characters per line.
		if (bubble.transform.FindChild("txt")) bubble.transform.FindChild("txt").GetComponent<TextMesh>().text = ResolveTextSize(text,11);
		yield return new WaitForSeconds(timeOut);
		pool.Despawn(bubble.transform);
	}

	/// <summary>
	/// Greedy word wrap. "hello there world" at 11 gives "hello\nthere world". A word longer than
	/// lineLength stays whole on its own line.
	/// </summary>
	string ResolveTextSize(string input, int lineLength)
	{
		// Split string by char " "         
		string[] words = input.Split(" "[0]); 
		
		// Prepare result          
		string result = ""; 
		
		// Temp line string           
		string line = ""; 
		
		// for each all words           
		foreach(string s in words) 
		{                  
			
			// Append current word into line        
			string temp = line + " " + s; 
			
			// If line length is bigger than lineLength         
			if(temp.Length > lineLength) 
			{                             
				
				// Append current line into result          
				result += line + "\n"; 
				
				// Remain word append into new line         
				line = s;              
			}                  
			
			// Append current word into current line            
			else              
			{                     
				line = temp;              
			}         
		} 
		
		// Append last line into result            
		result += line; 
		
		// Remove first " " char        
		return result.Substring(1,result.Length-1); 
	}


}
