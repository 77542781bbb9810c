/*
 * Destroys the object once it has moved distanceLimit units from its Start position, checked every
 * physics step.
 */
using System;
using UnityEngine;

public class DistanceLimit : MonoBehaviour
{
	public float distanceLimit = 3f;
	private Vector3 start;
	
	// Use this for initialization
	void Start () {
		start = transform.position;
	}

	void FixedUpdate () {
		if (Vector3.Distance(start,transform.position) >= distanceLimit) {
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
