/*
 * Moves a platform back and forth along x between its start position minus and plus distance. It
 * adds an APCarrier and drives it through that component's start, fixedUpdate and lateUpdate
 * calls, made from this script's Start, FixedUpdate and LateUpdate.
 */
using UnityEngine;

public class MoveLeftAndRight : APHitable {
	
	public float distance = 10.0f;
	public float speed = 0.5f;

	private float _speed;
	private bool allowed;
	private bool movingLeft = true;
	private bool movingRight;
	
	private float _distanceToPlayer;
	private GameObject _player;
	
	private Vector3 originPos;
	
	private APCarrier _apCarrier;
	
	// Use this for initialization
	void Start () {
		gameObject.AddComponent<APCarrier>();
		// The component is fetched right after being added, because start is called on it at the
		// end of Start.
		_apCarrier = GetComponent<APCarrier>();
		
		_player = GameObject.FindGameObjectWithTag("Player");
		
		originPos = transform.position;
		_speed = speed;
		
		_apCarrier.start();
	}
	
	void FixedUpdate () {
		_apCarrier.fixedUpdate();
		
		// A distance of zero or less switches movement off.
		if (distance > 0) {
			//Allowed is to make sure that the objects do not break rope.
			_distanceToPlayer = Vector3.Distance(_player.transform.position, originPos);
			// The platform moves only while the player is within 80 units of its start position.
			allowed = _distanceToPlayer < 80; 
			
			if (allowed) {
				// Speed is scaled by timeScale: speed 0.5 at timeScale 0.5 moves 0.25 per physics
				// step.
				_speed = Time.timeScale != 1 ? speed * Time.timeScale : speed;
				
				if (movingLeft) {
					// Positions are compared after rounding to one decimal. Starting leftwards
					// with origin x 0, distance 10 and speed 0.5, it takes 20 steps to reach -10
					// and then turns toward 10.
					if (Maths.Round(transform.position.x, 1) <= Maths.Round(originPos.x - distance, 1)) {
						movingLeft = false;
						movingRight = true;
					} else {
						transform.position = new Vector3(transform.position.x - _speed, transform.position.y, transform.position.z);
					}
				} else if (movingRight) {
					if (Maths.Round(transform.position.x, 1) >= Maths.Round(originPos.x + distance, 1)) {
						movingLeft = true;
						movingRight = false;
					} else {
						transform.position = new Vector3(transform.position.x + _speed, transform.position.y, transform.position.z);
					}
				}
			}
		}
	}
	
	void LateUpdate () {
		_apCarrier.lateUpdate();
	}
}
