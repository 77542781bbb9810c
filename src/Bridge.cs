/*
 * Keeps a chain of joint objects shaped as a walkable edge and can drop it after the player
 * passes. Each frame Update turns every joint along the chain and copies the joints' local
 * positions into the EdgeCollider2D that Awake adds. When breakable and not done, once the
 * player's x passes the bridge x plus breakableDistance, breakBridge sets done, plays the sound,
 * waits, then hands one end joint to physics. RewindableElement clears done during a rewind so the
 * bridge can break again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class Bridge : MonoBehaviour {

	public bool breakable;
	public float breakableDistance;

	public bool breakEnd;
	public float breakDelayAfterSound = 1.0f;

	public AudioClip breakSound;

	[HideInInspector]
	public bool done;
	
	public GameObject[] joints;
	private GameObject _player;
	
	private EdgeCollider2D edgeCol;
	private Vector2[] edgePoints;
	
	void Awake() {
		_player = GameObject.FindWithTag("Player");
		edgeCol = gameObject.AddComponent<EdgeCollider2D>();
		
		// Shifts the box collider centre of the first and last joints up by half their height.
		joints[0].GetComponent<BoxCollider2D>().center = new Vector2(0, joints[0].GetComponent<BoxCollider2D>().size.y/2);
		joints[joints.Length-1].GetComponent<BoxCollider2D>().center = new Vector2(0, joints[joints.Length-1].GetComponent<BoxCollider2D>().size.y/2);
		
		edgePoints = new Vector2[joints.Length];
	}
	
	void Update() {
		
		for (int i = 0; i < joints.Length; i ++) {
			if (i+1 < joints.Length) {
				// Each joint faces away from the next one; the last joint reuses the direction of
				// the pair before it. Zeroing x and y keeps only a turn about the z axis.
				Quaternion __newRotation = Quaternion.LookRotation(joints[i].transform.position-joints[i+1].transform.position, Vector3.forward);
				__newRotation.x = 0;
				__newRotation.y = 0;
				
				joints[i].transform.rotation = __newRotation;
			} else if (i-1 < joints.Length) {
				Quaternion __newRotation = Quaternion.LookRotation(joints[i-1].transform.position-joints[i].transform.position, Vector3.forward);
				__newRotation.x = 0;
				__newRotation.y = 0;
				
				joints[i].transform.rotation = __newRotation;
			}
			
			// EdgeCollider2D points are in the bridge's local space, which localPosition matches
			// only for joints parented directly to the bridge.
			edgePoints[i] = joints[i].transform.localPosition;
		}
		
		edgeCol.points = edgePoints;
		
		// The done check comes after the collider update, so the edge keeps following the joints
		// while they fall.
		if (done) {
			return;
		}
		
		if (breakable) {
			if (_player.transform.position.x > transform.position.x + breakableDistance) {
				StartCoroutine(breakBridge());
			}
		}
	}
	
	IEnumerator breakBridge() {
		// Set before the wait, so Update does not start a second coroutine during the delay.
		done = true;
		
		if (breakSound) {
			audio.PlayOneShot(breakSound);
		}
		
		yield return new WaitForSeconds(breakDelayAfterSound);
		
		// breakEnd chooses which end joint comes loose: the first joint when false, the last when
		// true.
		if (!breakEnd) {
			joints[0].rigidbody2D.isKinematic = false;
		} else {
			joints[joints.Length-1].rigidbody2D.isKinematic = false;
		}
	}
}
