/*
 * After each frame's updates, zeroes the 2D body's motion and restores its starting local
 * position.
 */
using UnityEngine;

public class StayInPlace : MonoBehaviour {
	Vector3 localPos;
	
	void Start () {
		localPos = transform.localPosition;
	}
	void LateUpdate () {
		rigidbody2D.angularVelocity = 0f;
		rigidbody2D.velocity = new Vector2(0f, 0f);
		transform.localPosition = localPos;
	}
}
