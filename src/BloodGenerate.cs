/*
 * Spawns a one-time burst of blood copies one unit along the source object's up axis and pushes
 * each copy with a random force. The coroutine runs on the MonoBehaviour passed in, so it stops if
 * that behaviour's object is disabled or destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public class BloodGenerate
{
	MonoBehaviour _m;
	GameObject _from;
	GameObject _bloodOriginal;
	GameObject _blood;
	float _bloodSpeed = 1f;
	int _bloodAmount = 20;
	bool _bloodGenerated;

	public BloodGenerate (MonoBehaviour m,GameObject from,GameObject blood,float speed,int bloodAmount)
	{
		_m = m;
		_from = from;
		_bloodOriginal = blood;
		_bloodSpeed = speed;
		_bloodAmount = bloodAmount;
	}

	public void generateBlood ()
	{
		if (!_bloodGenerated) {
			_m.StartCoroutine(showBloodPointRandom());
			_bloodGenerated = true;
		}
	}

	IEnumerator showBloodPointRandom ()
	{
		// This is integer division: 20 gives 10 spawns, and 21 also gives 10.
		for (int i = 0; i < _bloodAmount / 2 ; i++) {

			Vector2 force = new Vector2();
			Quaternion bloodRotation = new Quaternion(UnityEngine.Random.Range(0f,90f),UnityEngine.Random.Range(0f + i ,90f + i),UnityEngine.Random.Range(0f,90f),_from.transform.rotation.w);
			_blood = (GameObject)GameObject.Instantiate(_bloodOriginal,_from.transform.position + _from.transform.up, bloodRotation);

			// For i from 0 to 9, copies 0 and 5 are pushed along their right axis and copy 6 along
			// its negated right axis. The rest are pushed along their up axis and get their
			// collider enabled.
			if (i % 5 == 0) {
				force = (Vector2)(_blood.transform.right * UnityEngine.Random.Range(-1f,1f) * _bloodSpeed);
			} else if (i % 6 == 0) {
				force = (Vector2)(-(_blood.transform.right * UnityEngine.Random.Range(-1f,1f) * _bloodSpeed));
			} else {
				force = (Vector2)(_blood.transform.up * UnityEngine.Random.Range(-1f,1f) * _bloodSpeed);
				_blood.collider2D.enabled = true;
			}
			_blood.rigidbody2D.AddForce(force);
			if (_bloodAmount > _bloodAmount / 1.5) yield return new WaitForSeconds(0f);
		}
	}
}
