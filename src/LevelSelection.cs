/*
 * Horizontal level picker. Each swipe moves the selected index by one, clamped to 0 through
 * totalLevels, and sets the target x to minus spacer times the index. Update eases toward that
 * target and then enables the selected level's collider after 0.2 seconds, while a swipe disables
 * all colliders first.
 */
using UnityEngine;
using System.Collections;



public class LevelSelection : MonoBehaviour {
	
	bool swiped = false;
	float speed = 10.0f;
	float spacer = 23.0f;
	int levelCurrent = 0;	
	int totalLevels = 4;
	float goal;
	
	public GameObject[] levels;
	

	// Use this for initialization
	void Start () {
	
	}
	
		
	// Update is called once per frame
	void Update () {
		
		if(swiped){
			
			// Lerp only approaches the goal, so rounding to the nearest integer is what ends the
			// slide. The y and z positions are always forced to 0.
			if(Mathf.RoundToInt(transform.position.x) == goal){
				swiped = false;
				
				StartCoroutine(activateLevel());
							
			}else{
				transform.position = new Vector3(Mathf.Lerp(transform.position.x, goal, speed * Time.deltaTime), 0, 0);
			
			}
		}
	}
	
	void OnGesture(Gesture gesture)
	{
		switch(gesture.type)
		{	
			case GestureType.Swipe:
				if(!swiped){
					
					// deactivate all colliders again
					foreach (GameObject go in levels) {
					if(go.collider != null)
						go.collider.enabled = false;
					}
					
					// A rightward swipe lowers the index and a leftward one raises it. For
					// example, a right swipe at index 2 gives index 1 and a goal of -23.
					if(Vector2.Dot(gesture.direction, new Vector2(1, 0)) > 0.5f && !swiped){
						levelCurrent--;
						if(levelCurrent < 0)
							levelCurrent = 0;
						
						goal = -(spacer * levelCurrent);
						swiped = true;
					}
					
					if(Vector2.Dot(gesture.direction, new Vector2(-1, 0)) > 0.5f && !swiped){
						levelCurrent++;
						if(levelCurrent > totalLevels)
							levelCurrent = totalLevels;
						
						goal = -(spacer * levelCurrent);
						swiped = true;
					}
				}
				break;	
			
		}
	}
	
	IEnumerator activateLevel()
	{
		yield return new WaitForSeconds(0.2f);
		int c = 0;
		foreach (GameObject go in levels) {
			// Only the first two entries of levels are visited, so colliders from index 2 onward
			// stay disabled after any swipe.
			if(c < 2){
				if(go.collider != null)
					go.collider.enabled = c == levelCurrent;
				
				c++;
			}
		}
	}
}
