/*
 * Counts up to TimeLimit seconds, then hides the sprite, spawns a score point from the pool, plays
 * the clip of the attached AudioSource and schedules its own destruction TimeLimit + 1 seconds
 * later. With randomTimeAfterLimit, the hiding waits a further random 0 to 2 seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Timers;

public class EnemyBlood : MonoBehaviour
{
	public float TimeLimit = 3f;
	bool hasPlayed;
	bool hasScored = false;
	float activeTime = 0;
	public bool randomTimeAfterLimit = false;
	PathologicalGames.SpawnPool pool;

	public GameObject pointClone;

	void Start ()
	{
		pool = PathologicalGames.PoolManager.Pools ["main"];
	}
	
	void Update ()
	{
		// hasPlayed is set inside showBloodPoint, and once it is set the timer check is skipped on
		// later frames.
		if (!hasPlayed) {
			if (activeTime >= TimeLimit) {
				if(randomTimeAfterLimit){
					StartCoroutine(showBloodPointRandom());
				}else{
					gameObject.GetComponent<SpriteRenderer>().enabled = false;
					showBloodPoint();
				}
				return;
			}else{
				activeTime += Time.deltaTime;
			}
		}
	}
	
	void showBloodPoint ()
	{
		if (!hasScored) {
			addScorePoint ();
			audio.PlayOneShot (GetComponent<AudioSource> ().audio.clip);
			hasPlayed = true;
		}
		
		Destroy (gameObject, TimeLimit + 1);
	}
	
	IEnumerator showBloodPointRandom(){
		yield return new WaitForSeconds(UnityEngine.Random.Range(0,2f));
		gameObject.GetComponent<SpriteRenderer>().enabled = false;
		showBloodPoint();
	}
	
	void addScorePoint ()
	{
		if (pointClone) {
                        pointClone = pool.Spawn (pointClone.transform, transform.position, new Quaternion(0, 0,0,0)).gameObject;
		}
		
		hasScored = true;
	}
}
