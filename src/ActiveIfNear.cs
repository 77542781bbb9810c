/*
 * Keeps an object dormant until the object named "Player" comes within distanceToActive of it.
 * Start deactivates each descendant and disables each other MonoBehaviour on the object. A
 * coroutine then checks the distance every half second and switches all of them, and the
 * Rigidbody2D's sleep state, on or off together. isActive holds the current state, so a switch
 * runs only when the state changes.
 */
using System.Collections;
using UnityEngine;

public class ActiveIfNear : MonoBehaviour
{
	public float distanceToActive = 40f;
	public bool dontDisableAgain = false;
	GameObject _player;
	float _distanceToPlayer;

	bool _hasRigidbody2D;
	Rigidbody2D gRigidbody2D;
	[HideInInspector]
	public bool isActive;

	Component[] allScripts;
	Transform[] children;

	void Start ()
	{
		_player = GameObject.Find("Player");
		// Only descendants active at this point are captured, since GetComponentsInChildren skips
		// inactive objects by default. The array also holds this object's own Transform, which is
		// why the instance-ID checks are needed.
		children = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform child in children) {
			if (child.GetInstanceID() != transform.GetInstanceID()) child.gameObject.SetActive(false);
		}
		allScripts = gameObject.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour script in allScripts) {
			if (script.GetType() != typeof(ActiveIfNear)) script.enabled = false;
		}
		isActive = false;

		if (rigidbody2D) {
			gRigidbody2D = rigidbody2D;
			_hasRigidbody2D = true;
		}
		StartCoroutine(doActiveIfNear());
	}

	IEnumerator doActiveIfNear ()
	{
		while (gameObject.activeSelf) {
			_distanceToPlayer = Vector2.Distance(_player.transform.position, transform.position);

			// A distance equal to distanceToActive counts as near. With 40, a distance of 40
			// activates and 40.1 deactivates, unless dontDisableAgain is set.
			if (_distanceToPlayer <= distanceToActive && !isActive) {
				isActive = true;
				startRigidbody2D();
				foreach (Transform child in children) {
					if (child != null && child.GetInstanceID() != transform.GetInstanceID()) child.gameObject.SetActive(isActive);
				}
				foreach (MonoBehaviour script in allScripts) {
					if ((script != null) && (script.GetType() != typeof(ActiveIfNear))) script.enabled = isActive;
				}
			} else if (_distanceToPlayer > distanceToActive && isActive && !dontDisableAgain) {
				isActive = false;
				sleepRigidbody2D();
				foreach (Transform child in children) {
					if (child != null && child.GetInstanceID() != transform.GetInstanceID()) child.gameObject.SetActive(isActive);
				}
				foreach (MonoBehaviour script in allScripts) {
					if ((script != null) && (script.GetType() != typeof(ActiveIfNear)) && (script != null)) script.enabled = isActive;
				}
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	void sleepRigidbody2D ()
	{
		if (_hasRigidbody2D) {
			gRigidbody2D.Sleep();
		}
	}

	void startRigidbody2D ()
	{
		if (_hasRigidbody2D) {
			gRigidbody2D.WakeUp();
		}
	}
}
