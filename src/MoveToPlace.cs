/*
 * Moves an object to a target local position after a delay. startTimer runs only once: it starts
 * the move coroutine and builds the target. The coroutine waits time seconds and then lets Update
 * ease the object toward the target.
 */
using UnityEngine;
using System.Collections;

public class MoveToPlace : MonoBehaviour {

	public Vector3 moveTo;
	public float time = 5;
	public float speed = 1.0f;
	
	private bool started;
	private bool done;
	private Vector3 _moveTo;
	
	private bool moving;
	
	// Use this for initialization
	void Start () {
	}
	
	public void startTimer() {
		if (!started) {
			started = true;
			StartCoroutine(move());
			
			// Any target component equal to zero keeps the current local value. For example,
			// moveTo (0, 5, 0) from (2, 1, 0) gives (2, 5, 0).
			_moveTo = new Vector3(moveTo.x == 0 ? transform.localPosition.x : moveTo.x, moveTo.y == 0 ? transform.localPosition.y : moveTo.y, moveTo.z == 0 ? transform.localPosition.z : moveTo.z);
		}
	}
	
	void Update() {
		if (!done && moving) {
			// Each frame covers the fraction speed of the remaining gap: 1 jumps in one frame,
			// while 0.1 closes 10% of the gap per frame.
			transform.localPosition = Vector3.Lerp(transform.localPosition, _moveTo, speed);
			
			// Movement stops once every axis rounds to the same integer as the target, so it can
			// stop up to half a unit short.
			done = Mathf.RoundToInt(transform.localPosition.x) == Mathf.RoundToInt(_moveTo.x) && Mathf.RoundToInt(transform.localPosition.y) == Mathf.RoundToInt(_moveTo.y) && Mathf.RoundToInt(transform.localPosition.z) == Mathf.RoundToInt(_moveTo.z);
			moving = !done;
		}
	}
	
	IEnumerator move() {
		yield return new WaitForSeconds(time);
		
		moving = true;
	}
}
