/*
 * A switch that fires once when the Player, or a player bullet if shootable, enters its trigger.
 * It shakes the main camera, plays its sound and pooled effect, turns off its collider, removes
 * its Rotate component and sets done. On the next Update it reveals buttonAction and starts its
 * MoveToPlace timer.
 */
using UnityEngine;
using PathologicalGames;

public class StageButton : MonoBehaviour {
	[HideInInspector]
	public bool done = false;
	[HideInInspector]
	public bool doneCall = false;
	public bool shootable = false;
	private GameObject _player;
	public GameObject buttonAction;
	public AudioClip buttonSound;
	public GameObject buttonPressEffect;

	public bool showItemBefore = false;

	//POOLING
	private SpawnPool pool;
	
	// Use this for initialization
	void Start () {
		pool = PoolManager.Pools["main"];

		_player = GameObject.FindGameObjectWithTag("Player");
		if (!showItemBefore && buttonAction) buttonAction.SetActive(false);
		if (!shootable) rigidbody2D.isKinematic = false;
	}

	void Update () {
		// doneCall limits this to one run. done is public, so setting it from elsewhere also
		// triggers the action.
		if (done && !doneCall) {
			if (buttonAction) { 
				buttonAction.SetActive(true);
				if (buttonAction.GetComponent<MoveToPlace>()) {
					buttonAction.GetComponent<MoveToPlace>().startTimer();
				}
			}
			doneCall = true;
		}
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (!done) {
			if (col.gameObject.tag == "Player" || 
			    				(shootable && col.gameObject.tag == "player_bullet") ) {
				GameObject.Find("Main Camera").SendMessage("DoShakeBig");
				if (buttonSound) audio.PlayOneShot(buttonSound);
				if (buttonPressEffect) pool.Spawn(buttonPressEffect.transform, transform.position, new Quaternion());
				gameObject.rigidbody2D.collider2D.enabled = false;
				Destroy(gameObject.GetComponent<Rotate>());
				done = true;
			}
		}
	}
}
