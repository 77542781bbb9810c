using UnityEngine;
using System.Collections;

public class PlayerStats : MonoBehaviour {

	public AudioClip heartDeduct = null;
	public AudioClip heartAdd = null;
	public AudioClip bloodPop = null;
	public AudioClip dying = null;

	GameObject _camera;
	GameObject _player;
	APCharacterController _player_controller;
	Animator _player_animator;
	GameObject[] player_hearts;

	Rewind rewind;
	bool dieByHearts = false;
	public bool dieByFall = false;
	bool deathEffectPlaying = false;
	bool deathEffectPlayed = false;

	public GameObject blood;
	public bool reloading_level = false;

	void Awake(){
		_camera = GameObject.Find("Main Camera");
		_player = this.gameObject;
		_player_controller = _player.GetComponent<APCharacterController>();
		_player_animator = _player.transform.Find("Render/Character").gameObject.GetComponent<Animator>();
		player_hearts = GameObject.FindGameObjectsWithTag("Player_Heart");
		rewind = new Rewind(this);
		gotoCheckpoint();
		StartCoroutine("disableGodMode");
	}

	void Start(){
		dieByFall = false;
		dieByHearts = false;
		Game_State.player_powerup_godmode = false;
		_player_controller.disableSlowMo();
		// The score is zeroed on every scene start, so reloadLevel has to report it before
		// loading.
		Game_Data.data_stage_score = 0;
		StartCoroutine("disableGodMode");
	}
	/*--------------------------------------------------------
	* GAME LOGIC
	* -------------------------------------------------------
	*/
	// Update is called once per frame
	void Update () {

		//Ignore layer collisions between player and player_platform if player is jumping and has airJumps available
		//refer to Layers in Project Setting->Tag and Layers
		Physics2D.IgnoreLayerCollision(11,12,(_player.rigidbody2D.velocity.y>0 && _player_controller.m_jump.m_airJumpCount > 0));

		if(deathEffectPlaying){
			deathEffect();
		}

		// Dropping below the camera's playerMaxY counts as death. dieByFall stops this from firing
		// again on later frames until a rewind has ended.
		if(_player.transform.position.y < _camera.GetComponent<SmoothFollow2DC>().playerMaxY && !Game_State.player_dead && !dieByFall){
			Game_State.player_dead = true;
			dieByFall = true;
			if(!Game_State.rewind_allowed){
				//Rewind rewinds the fall! So reload must be done once REWIND button is released.
				reloadLevel();
			}

		}
	}

	void FixedUpdate(){
		// Capture stops once the hearts run out, so the death itself is not recorded into the
		// rewind history.
		if(!dieByHearts){
			if(Game_State.rewind_allowed) { //Capture player and objects postions
				rewind.capture();
			}
			if(Rewind.clearHistory){ //Clear all the captured positions
				rewind.clearRewind();
			}
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		onCollision(col);
	}

	/*--------------------------------------------------------
	 * Get AddForce when colliding with: enemy
	 * then
	 * Player loses Heart
	 * -------------------------------------------------------
	 */
	private void onCollision(Collision2D col){
		if(col.gameObject.tag == "enemy" || col.gameObject.tag == "enemy_bullet"){
			if(col.gameObject.rigidbody2D != null){
				// Pushes the enemy away from the player with 500 units of force along the
				// normalized direction.
				col.gameObject.rigidbody2D.AddForce((Vector2)(col.transform.position - transform.position).normalized*500);

			}
			loseHeart();
		}
	}

	/*--------------------------------------------------------
	 * Deduct health according to player_heart amount
	 * Also if last heart player dies and restarts
	 * Function:
	 * 	loseHeart
	 * 	addHeart
	 * 	retoreHearts
	 * -------------------------------------------------------
	 */
	public void loseHeart(){

		if(!Game_State.player_dead && !Game_State.player_powerup_godmode){
			////when player has one heart
			if(!player_hearts[(player_hearts.Length - 2)].activeSelf ){
				dieByHearts = true;
				Game_State.player_dead = true;
				GameObject.Find("GUI Camera").SendMessage("disableControls", SendMessageOptions.DontRequireReceiver);
				audio.PlayOneShot(dying);
				// The death path returns before the loop, so the last heart is switched off here.
				player_hearts[(player_hearts.Length - 1)].SetActive(false);
				deathEffectPlaying = true;
				StartCoroutine(respawnFromDeath());
				return;
			}
			for (int i = 0; i < player_hearts.Length; i++) {
				if(player_hearts[i].activeSelf){
					player_hearts[i].SetActive(false);
					// Shake, vibration, invulnerability and the hit animation only run when
					// heartDeduct is assigned. The heart is removed either way.
					if(heartDeduct != null){
						_camera.SendMessage("DoShakeBig");
						Handheld.Vibrate();
						if(heartDeduct){
							audio.PlayOneShot(heartDeduct);
						}
						// The hit grants 1.5 s of invulnerability, which disableGodMode ends.
						Game_State.player_powerup_godmode = true;
						StartCoroutine("disableGodMode");
						_player_controller.playCustomAnimation = true;
						_player_animator.Play("GettingHit");
						StartCoroutine("stopHitAnimation");
					}
					return;
				}
			}
		}
	}

	IEnumerator stopHitAnimation(){
		// Gives animation control back to the controller 0.24 s after GettingHit starts.
		yield return new WaitForSeconds(0.24f);
		_player_controller.playCustomAnimation = false;
	}

	public void addHeart(){
		if(!Game_State.player_dead){
			// Restores the highest-index inactive heart first, which is the reverse of the order
			// loseHeart uses.
			for(int i=player_hearts.Length-1; i>=0; i--){
				if(player_hearts[i] && !player_hearts[i].activeSelf){
					player_hearts[i].SetActive(true);
					if(heartAdd){
						audio.PlayOneShot(heartAdd);
					}
					return;
				}
			}
		}
	}

	public void restoreHearts(){
		foreach(GameObject heart in  player_hearts){
			heart.SetActive(true);
		}
	}

	IEnumerator disableGodMode(){

		// player_dead is cleared at once. Only godmode waits the 1.5 s.
		Game_State.player_dead = false;
		yield return new WaitForSeconds(1.5f);
		Game_State.player_powerup_godmode = false;
	}

	IEnumerator respawnFromDeath(){

		// Lets the death effect show for 4 s before the scene reloads.
		yield return new WaitForSeconds(4.0f);
		Game_State.player_dead = false;
		Game_State.player_powerup_godmode = false;
		dieByHearts = false;
		reloadLevel();
	}

	/*---------------------------------------------------------
	 * Player DIes(game over) form the following event
	 * - pos < minx or maxY of player (SmoothFollow)
	 * - player hearts == 0 (All hits)
	 * Funcion:
	 * - reloadLevel: reloads Current Scene
	 * - disableGodMode: Invincible!
	 * - deathEffect: OnCollision
	 * - respawnFromDeath: reRun the level and check for rewind
	 * ---------------------------------------------------------
	 */
	public void deathEffect(){

		// This runs every Update while deathEffectPlaying is set, so the flag keeps the setup to a
		// single pass.
		if(!deathEffectPlayed){
			deathEffectPlayed = true;
			Game_State.player_powerup_godmode = false;

			Game_InGame_Manager.pool.Spawn(blood.transform,transform.position,new Quaternion());



			// Controller, motor, collider and physics are all stopped so the hidden player neither
			// moves nor takes hits while waiting for the reload.
			GetComponent<APCharacterController>().enabled = false;
			GetComponent<APCharacterMotor>().enabled = false;
			GetComponent<BoxCollider2D>().enabled = false;
			rigidbody2D.velocity = new Vector2();
			rigidbody2D.isKinematic = true;
			audio.PlayOneShot(bloodPop);
			_camera.SendMessage("DoShake");
			rigidbody2D.gravityScale = 0;
			transform.FindChild("Render").gameObject.SetActive(false);
		}

	}
	public void reloadLevel(){
		// Stops the fall path and respawnFromDeath from both starting a load. The flag stays set
		// until the new scene replaces this component.
		if(!reloading_level){
			reloading_level = true;
			GameObject.Find("GUI Camera").SendMessage("enableControls", SendMessageOptions.DontRequireReceiver);
			_player_controller.disableSlowMo();
			Game_State.player_dead = false;
			Game_State.player_powerup_godmode = false;
			if(Social.localUser.authenticated){

				string leaderboard = Game_State.leaderboard_storymode;
				if(Game_State.current_level == Game_Data.data_level_survival){
					leaderboard = Game_State.leaderboard_survival;
				}
				// A survival score of 4000 or more also reports the survival achievement before
				// the score.
				if(Game_Data.data_stage_score >= 4000 && Game_State.current_level == Game_Data.data_level_survival){

					Social.ReportProgress (Game_State.achievement_survivalscore, 100.0f, (bool successSurvival) => {
						Social.ReportScore ((long)Game_Data.data_stage_score, leaderboard, (bool success) => {
							// Loading waits for the Social callbacks and runs whether or not the
							// report succeeded.
							reloadNow();
						});
					});
				} else {
					Social.ReportScore ((long)Game_Data.data_stage_score, leaderboard, (bool success) => {
						reloadNow();
					});
				}
	        }else{
				reloadNow();
			}
		}
	}
	void reloadNow(){
		// Only level 1 outside survival restarts in place. Every other case returns to the main
		// menu.
		if(Game_State.survival || Game_State.current_level != 1){
			Application.LoadLevel ("menu_main");
		}else {
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	//Load before reloading level just to make sure the checkpoint system works
	//do not activate the checkpoint trigger again
	void gotoCheckpoint(){
		// Runs from Awake in the reloaded scene. Every layer 16 object left of checkpoint x + 25
		// is destroyed: a checkpoint at x = 100 removes those below 125.
		if(Game_State.checkpoint){
			GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
			foreach(GameObject obj in objs){

				if(obj.tag == "Player"){

					obj.transform.position = Game_State.checkpoint_position;
					Camera.main.transform.position = new Vector3(Game_State.checkpoint_position.x,Camera.main.transform.position.y,Camera.main.transform.position.z);
				}

				if(obj.layer == 16){
					if(obj.transform.position.x < Game_State.checkpoint_position.x + 25){
						Destroy (obj);
					}
				}
			}
			// The checkpoint is used once. A later reload without a new checkpoint starts from the
			// scene's own positions.
			Game_State.checkpoint = false;
			Game_State.checkpoint_position = Vector3.zero;
		}
		System.GC.Collect ();
	}
}
