/*
 * Spins its object about z at speed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	public float speed = 90f;

	void Update () {
		transform.Rotate(new Vector3(0, 0, speed * Time.deltaTime));
	}
}
