using UnityEngine;

public class MoveUpAndDown : MonoBehaviour {
	
	public float distance = 10.0f;
	public float speed = 0.5f;
	
	private float _speed;
	private bool allowed;
	private bool movingDown = true;
	private bool movingUp;
	
	private float _distanceToPlayer;
	private GameObject _player;
	
	private Vector3 originPos;
	
	// Use this for initialization
	void Start () {
		_player = GameObject.FindGameObjectWithTag("Player");
		
		originPos = transform.position;
	}
	
	void FixedUpdate () {
		//Allowed is to make sure that the objects do not break rope.
		_distanceToPlayer = Vector3.Distance(_player.transform.position, originPos);
		// Moves only within 80 units of its start point.
		allowed = _distanceToPlayer < 80; 
		
		if (allowed) {
			// The step scales with timeScale, as in MoveLeftAndRight.
			_speed = Time.timeScale != 1 ? speed * Time.timeScale : speed;
			
			// It starts moving down. The turn points are origin y minus and plus distance; with
			// distance 0 the flags just flip and it stays put.
			if (movingDown) {
				if (Maths.Round(transform.position.y, 1) <= Maths.Round(originPos.y - distance, 1)) {
					movingDown = false;
					movingUp = true;
				} else {
					transform.position = new Vector3(transform.position.x, transform.position.y - _speed, transform.position.z);
				}
			} else if (movingUp) {
				if (Maths.Round(transform.position.y, 1) >= Maths.Round(originPos.y + distance, 1)) {
					movingDown = true;
					movingUp = false;
				} else {
					transform.position = new Vector3(transform.position.x, transform.position.y + _speed, transform.position.z);
				}
			}
		}
	}
}
