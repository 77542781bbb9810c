/*
 * Runs a stationary caster. While attackEnable is set and the player is within 35 units, it
 * repeats a magicAttack coroutine: wait attackRate, play the attack animation, then fire a pooled
 * projectile through EnemyAttacks. _attacking allows only one coroutine at a time, and die stops
 * it by name. After death the body is hidden, the kill is reported and scored once, and the object
 * is destroyed after more than 3 seconds of fixed steps.
 */
using UnityEngine;
using System.Collections;

public class Enemy_3 : MonoBehaviour
{
	public int totalHitsBeforeKilled = 2;
	public float attackRate = 2f;
	public int bloodAmount = 50;
	public AudioClip killSound;
	public GameObject blood;
	public GameObject attackobject;
	public bool attackEnable = false;
	
	AudioSource	_audioSource;
	int _hitCount = 0;
	Transform enemy_body;
	Animation enemy_body_animation;
	bool _isDead;
	float _deadAnimationTimer=0;
	bool _soundPlayed;
	EnemyAttacks attacks;
	float _distanceToPlayer;
	bool _isPlayerOnLeft=false;
	GameObject _player;
	PlayerGun _playergun;

    EnemyPoints scorePoints;
    public GameObject scoreText;
    public AudioClip scoreSound;
    public GameObject scoreEndEffect;
    public GameObject deathEffect;
	PathologicalGames.SpawnPool pool;
	
	bool _deadEffectAdded=false;
	bool _attacking=false;

	Transform _t;
	float _curRotation;
	
	Game_InGame_Manager inmanager ;
	void Awake(){
		// The transform is cached in _t and reused for the distance and facing checks on every
		// step.
		_t = transform;
		inmanager = GameObject.Find(Game_InGame_Manager._stage_scripts).GetComponent<Game_InGame_Manager>();
		_player = GameObject.FindGameObjectWithTag ("Player");
		_playergun = _player.GetComponent<PlayerGun> ();
	}
	void Start()
	{
		pool = PathologicalGames.PoolManager.Pools ["main"];
		enemy_body = transform.FindChild ("enemy_body");
		enemy_body_animation = enemy_body.GetComponent<Animation> ();
		enemy_body_animation ["dying"].wrapMode = WrapMode.ClampForever;
		attacks = new EnemyAttacks ();
		enemy_body_animation.Play("idle");
        gameObject.AddComponent<AudioSource>();
        _audioSource = GetComponent<AudioSource>();
        scorePoints = new EnemyPoints(pool,this, gameObject, scoreText, scoreSound, bloodAmount, scoreEndEffect);
	}
	
	void FixedUpdate ()
	{
		_distanceToPlayer = Vector3.Distance (_player.transform.position, _t.position);
		_isPlayerOnLeft = _player.transform.position.x < _t.position.x;
		
		if (!_isDead) {
			if(attackEnable){
                // The enemy turns to yaw 270 or 90 only while the attack animation plays, so it
                // faces the player when casting and otherwise keeps its last facing.
                _curRotation = _isPlayerOnLeft ? 270 : 90;
				if (enemy_body_animation.IsPlaying ("magic_attack")) {
					if(_t.eulerAngles.y != _curRotation ){
						_t.eulerAngles = new Vector3 (0, _curRotation, 0);
					}
				}
				
				if (_distanceToPlayer <= 35 && !_attacking) {
					StartCoroutine ("magicAttack");
					_attacking = true;
				}
			}else{
				enemy_body_animation.Play ("idle", PlayMode.StopAll);
			}
		}
		
		if(_isDead){
			if (GetComponent<ActiveIfNear> () != null) {
				GetComponent<ActiveIfNear> ().enabled = false;
			}
			
			if (!_deadEffectAdded) {
				enemy_body.gameObject.SetActive(false);
				collider2D.enabled = false;
				// Sleep halts the simulation of the hidden body while it waits to be destroyed.
				rigidbody2D.Sleep();
				inmanager.enemy_killed (bloodAmount);
                scorePoints.showScore();
                if (deathEffect)
                pool.Spawn(deathEffect.transform, _t.position, new Quaternion());
                
				playKillSound();
				_deadEffectAdded = true;
			}
			
			// Time.deltaTime read inside FixedUpdate gives the fixed step, so this counts physics
			// time since death.
			_deadAnimationTimer += Time.deltaTime;
			if(_deadAnimationTimer > 3){
				Destroy(gameObject);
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
			_hitCount += _playergun.bulletDamage;
			if (_hitCount >= totalHitsBeforeKilled) {
				die ();
			}
		}
	}
	
	void die(){
		_attacking = false;
		StopCoroutine("magicAttack");
		_isDead = true;
	}
	
	IEnumerator magicAttack(){
		yield return new WaitForSeconds(attackRate);
		// PlayNow starts the attack clip at once, and CompleteOthers queues idle to follow when
		// that clip ends.
		enemy_body_animation.PlayQueued ("magic_attack", QueueMode.PlayNow, PlayMode.StopAll);
		enemy_body_animation.PlayQueued ("idle", QueueMode.CompleteOthers, PlayMode.StopAll);
		yield return new WaitForSeconds(0.2f);
		
		// The bullet spawns 1.2 units above the enemy with a spacer of 0 and is pushed along the
		// enemy's forward axis with a force of 1800, scaled by timeScale.
		attacks.magicAttack(pool, _t,new Vector3 (0, 1.2f, 0), attackobject, 30 * 60, 0, false, _isPlayerOnLeft);
		
		// Clearing _attacking lets the next in-range FixedUpdate start another cycle, so shots
		// come about every attackRate + 0.2 seconds.
		_attacking = false;
	}
}
