/*
 * Passes a touch on this button to the object tagged Player, running every action whose flag is
 * set, so one touch can trigger several.
 */
using UnityEngine;

public class OnscreenButton : MonoBehaviour {
	public bool jump;
	public bool glide;
	public bool attack;
	public bool shoot;
	
	APCharacterController player;
	PlayerGun playerGun;
	
	void Start () {
		// Both lookups need an object tagged Player that carries both components.
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<APCharacterController>();
		playerGun = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGun>();
	}
	
	public void OnTouchDown () {
		
		bool active = true;
		
		if (jump) player.touchJump(active);
		if (glide) player.touchGlide(active);
		if (attack) player.touchMeleeAttack(active);
		if (shoot) playerGun.shootAction();
	}
}
