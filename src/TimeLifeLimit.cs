/*
 * Destroys the object TimeLimit seconds after start; with randomTimeAfterLimit set, a random zero
 * to two extra seconds is added.
 */
using UnityEngine;
using System.Collections;

public class TimeLifeLimit : MonoBehaviour {
	
	public bool randomTimeAfterLimit = false;
	public float TimeLimit = 3f;
	
	private float activeTime = 0f;
	
	
	
	void Start () {
		StartCoroutine("lifeLimit");
	}
	
	IEnumerator lifeLimit () {
		yield return new WaitForSeconds((randomTimeAfterLimit) ? TimeLimit + Random.Range(0f, 2f) : TimeLimit);
		
		Destroy(gameObject);
	}
}
