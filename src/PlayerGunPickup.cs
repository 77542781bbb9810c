/*
 * A gun pickup that acts the first time a Player-tagged collider enters its trigger. It writes its
 * four gun flags into Game_State, hides its gun child and has the player's PlayerGun apply them.
 * It then launches upward and destroys itself after two seconds.
 */
using UnityEngine;
using System.Collections;

public class PlayerGunPickup : MonoBehaviour {

	public AudioClip soundEffect;
	GameObject _gunpickup;
	GameObject _player;
	PlayerGun _playerGunComp;

	//guns
	public bool single = true;
	public bool fastSingle = false;
	public bool Spread = false;
	public bool Bazooka = false;
	bool _done = false;

	void Awake(){

	}
	// Use this for initialization
	void Start () {

		this.gameObject.AddComponent<AudioSource>();
		_player = GameObject.Find ("Player");
		_playerGunComp = _player.GetComponent<PlayerGun>();
		_gunpickup = transform.FindChild ("gun").gameObject;
	}

	void OnTriggerEnter2D(Collider2D col){
		if((col.gameObject.tag == "Player") && !_done){

			if(soundEffect){
				audio.PlayOneShot(soundEffect);
			}
			// Set before anything else so repeat triggers during the two seconds before
			// destruction are ignored.
			_done = true;
			Game_State.player_gun_single = single;
			Game_State.player_gun_fastsingle = fastSingle;
			Game_State.player_gun_spread = Spread;
			Game_State.player_gun_bazooka = Bazooka;

			_gunpickup.SetActive(false);
			_playerGunComp.setGun();
			StartCoroutine(gunAnim());
		}
	}

	IEnumerator gunAnim(){
		rigidbody2D.AddForce(Vector2.up*5000);
		GetComponent<BoxCollider2D>().enabled = false;
		yield return new WaitForSeconds(2);
		Destroy (this.gameObject);
	}
}
