/*
 * Drives a jumping, chasing enemy. FixedUpdate measures the player's distance and side, wakes a
 * hidden runFromBack enemy once the player is 20 or more units away on its right, starts a
 * repeating jump coroutine within range, picks animations and facing, and steps the enemy toward
 * the player. LateUpdate caps horizontal speed at 3 once the enemy is following. A bullet or a
 * player touch leads to die, which stops the jumping; the once-only death block then runs and the
 * object is removed after 1 second.
 */
using System;
using UnityEngine;
using System.Collections;

public class Enemy_2 : MonoBehaviour
{
	public int totalHitsBeforeKilled = 2;
	public int bloodAmount = 50;
	public AudioClip killSound;
	public bool runFromBack = false;
	public bool jumpEnable = true;
    public AudioClip audioJump;
    public GameObject blood;
	
	public string anim_idle="fighting_idle";
	public string anim_jump="air_kick";
	public string anim_die="dying";
	public string anim_walk="run";
	
	public float jumpForce = 110f;
	public float jumpMoveForce = 0.3f;
	public bool isSpider = false;
	
	AudioSource	_audioSource;
	int _hitCount = 0;
	Transform enemy_body;
	Animation enemy_body_animation;
	bool _isDead;
	bool _soundPlayed;
	bool _isJumping;
	float _distanceToPlayer;
	bool _isPlayerOnLeft;
	GameObject _player;
	PlayerGun _playergun;
	bool _startedFollow=false;

	BloodGenerate bloodGen;

    EnemyPoints scorePoints;
    public GameObject scoreText;
    public AudioClip scoreSound;
    public GameObject scoreEndEffect;
    public GameObject deathEffect;
	bool _deadEffectAdded=false;
	float jumpDelay=1f;
	
	PathologicalGames.SpawnPool pool;
	Game_InGame_Manager inmanager ;
	
	bool startJumping = false;
	bool runFromBackActive = false;
	void Awake(){
		inmanager = GameObject.Find(Game_InGame_Manager._stage_scripts).GetComponent<Game_InGame_Manager>();
		_player = GameObject.FindGameObjectWithTag ("Player");
		_playergun = _player.GetComponent<PlayerGun> ();
	}
	
	void Start()
	{
		pool = PathologicalGames.PoolManager.Pools ["main"];
		enemy_body = transform.FindChild ("enemy_body");
		enemy_body_animation = enemy_body.GetComponent<Animation> ();
		// ClampForever holds the dying pose on its last frame instead of looping it.
		enemy_body_animation [anim_die].wrapMode = WrapMode.ClampForever;
		rigidbody2D.fixedAngle = true;
        gameObject.AddComponent<AudioSource>();
        _audioSource = GetComponent<AudioSource>();
        scorePoints = new EnemyPoints (pool,this, gameObject, scoreText, scoreSound, bloodAmount, scoreEndEffect);
		
		// A runFromBack enemy starts hidden, with its collider off and its body kinematic, until
		// FixedUpdate activates it.
		if (runFromBack) {
			collider2D.enabled = false;
			rigidbody2D.isKinematic = true;
			enemy_body.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Runs as a loop that restarts itself by name: each pass pushes a grounded enemy up and toward
	/// the player, waits jumpDelay, then starts itself again, so a single StopCoroutine("jump") in
	/// die ends the chain. _isJumping is cleared only by a ground collision, so no new push is
	/// given in mid-air.
	/// </summary>
	IEnumerator jump(){
		if(!_isJumping){
			startJumping = true;
			if(!isSpider){
				// The force is divided by fixedDeltaTime so that jumpForce acts like an impulse:
				// at a 0.02 step, 110 becomes a force of 5500 on each axis.
				rigidbody2D.AddForce(new Vector2(_isPlayerOnLeft ? -1 : 1,1f)*jumpForce /Time.fixedDeltaTime);
			}else{	
				// Integer Random.Range excludes its upper bound, so a spider's horizontal part is
				// 0 or 1 (or 0 or -1 toward the left), and some of its jumps go straight up.
				rigidbody2D.AddForce(new Vector2(_isPlayerOnLeft ? -UnityEngine.Random.Range(0,2) : UnityEngine.Random.Range(0,2),1f)*jumpForce /Time.fixedDeltaTime);
			}
			_isJumping = true;
            if (audioJump)
                _audioSource.PlayOneShot(audioJump);
			jumpDelay = 1;
		}
		
		yield return new WaitForSeconds(jumpDelay);
		StartCoroutine("jump");
	}
	
	void LateUpdate(){
		if(_startedFollow){
			// Capping the speed here, after the frame's physics steps, keeps a chasing enemy's x
			// velocity between -3 and 3 however hard the jumps push it.
			if(rigidbody2D.velocity.x > 3f){
				rigidbody2D.velocity = new Vector2(3f, rigidbody2D.velocity.y);
			}
			if(rigidbody2D.velocity.x < -3f){
				rigidbody2D.velocity = new Vector2(-3f, rigidbody2D.velocity.y);
			}
		}
	}
	
	void FixedUpdate ()
	{
		_distanceToPlayer = Vector3.Distance (_player.transform.position, transform.position);
		_isPlayerOnLeft = _player.transform.position.x < transform.position.x;
		if (!_isDead) {
			
			if(runFromBack && !runFromBackActive){
				if(!_isPlayerOnLeft && _distanceToPlayer >= 20f ){
					runFromBackActive = true;
					collider2D.enabled = true;
					rigidbody2D.isKinematic = false;
					enemy_body.gameObject.SetActive (true);
				}
			}
			
			if(enemy_body.gameObject.activeSelf){
				if (jumpEnable && !startJumping) {
					// Spiders start jumping within 10 units and other enemies within 30;
					// startJumping makes this happen only once, after which the coroutine keeps
					// itself going.
					if (_distanceToPlayer <= (isSpider ? 10f : 30f) && !_isJumping) {
						StartCoroutine ("jump");
					}
				}
				
				if (!_startedFollow) {
					enemy_body_animation.Play (_isJumping ? anim_jump : anim_idle, PlayMode.StopAll);
				}else{
					enemy_body_animation.Play (_isJumping ? anim_jump : anim_walk, PlayMode.StopAll);
				}
				
				if(isSpider){
					enemy_body.transform.eulerAngles = new Vector3 (0, _isPlayerOnLeft ? -90 : 90, 0);
					
					if (_distanceToPlayer <= 30f || _startedFollow) {
						_startedFollow = true;
						if(!_isJumping){
							// Translating relative to the player transform moves the enemy along
							// the player's x axis by 0.05 per step, scaled by timeScale, and only
							// between jumps.
							transform.Translate (new Vector3 ((_isPlayerOnLeft ? -0.05f : 0.05f)*Time.timeScale, 0, 0), _player.transform);
						}
					}
				}else{
					if (!enemy_body_animation.IsPlaying(anim_idle)) {
						enemy_body.transform.eulerAngles = new Vector3 (0, _isPlayerOnLeft ? -90 : 90, 0);
					}
					else {
						// While idling, a non-spider enemy faces 180 instead of -90 when the
						// player is on its left.
						enemy_body.transform.eulerAngles = new Vector3 (0, _isPlayerOnLeft ? 180 : 90, 0);
					}
					
					if(!runFromBack){
						if (_distanceToPlayer <= 30f || _startedFollow) {
							_startedFollow = true;
							if(!_isJumping){
								transform.Translate (new Vector3 ((_isPlayerOnLeft ? -0.04f : 0.04f)*Time.timeScale, 0, 0), _player.transform);
							}
						}
					}else{
						_startedFollow = true;
						if (_distanceToPlayer <= 50f || _startedFollow) {
							_startedFollow = true;
							if(!_isJumping){
								transform.Translate (new Vector3 ((_isPlayerOnLeft ? -0.06f : 0.06f)*Time.timeScale, 0, 0), _player.transform);
							}
						}
						
						// A runner that ends up more than 50 units from the player is destroyed
						// without running the death block.
						if(_distanceToPlayer > 50f){
							Destroy(gameObject);	
						}
					}
				}
			}
		} else {
			enemy_body_animation.Play (anim_die, PlayMode.StopAll);
		}
		
		if(_isDead){
			if (GetComponent<ActiveIfNear> () != null) {
				GetComponent<ActiveIfNear> ().enabled = false;
			}
			
			if (!_deadEffectAdded) {
				enemy_body.gameObject.SetActive(false);
				collider2D.enabled = false;
				inmanager.enemy_killed (bloodAmount);
                scorePoints.showScore();
                if (deathEffect)
                    pool.Spawn(deathEffect.transform, transform.position, new Quaternion());
				playKillSound();
				_deadEffectAdded = true;
				Destroy (gameObject, 1.0F);
			}
		}
	}
	
	void playKillSound() {
		if (killSound != null && !_soundPlayed && !_audioSource.isPlaying) {
			_audioSource.PlayOneShot (killSound);
			_soundPlayed = true;	
		}
	}
	
	void OnTriggerEnter2D(Collider2D col){
		if (col.gameObject.tag == _player.tag && !_isDead) {
			_player.GetComponent <APCharacterController>().touchJump(true);
			_player.GetComponent <APCharacterController>().resetJumpCount();
			die ();
		}
	}
	
	void OnCollisionEnter2D(Collision2D col){
		if(col.gameObject.tag == "player_bullet"){
			_hitCount+=_playergun.bulletDamage;
			if (_hitCount >= totalHitsBeforeKilled) {
				die ();
			}
		}
		
		if (col.gameObject.tag == "ground") {
		
			_isJumping = false;
		}
	}
	
	void die(){
		_isJumping = false;
		StopCoroutine("jump");
		_isDead = true;
	}
}
