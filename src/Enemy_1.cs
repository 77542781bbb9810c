/*
 * Moves an enemy along its x axis by moveRate on each fixed step while attackEnable is set. It
 * dies when the player touches its trigger or when player bullets add up to enough damage. On the
 * first fixed step after death it hides the body, turns off its collider, reports the kill, shows
 * the score, spawns an optional death effect, plays the kill sound and destroys itself 3 seconds
 * later.
 */
using UnityEngine;

public class Enemy_1 : MonoBehaviour
{
	public int totalHitsBeforeKilled = 5;
	public int bloodAmount = 10;
	public AudioClip killSound;

	public float moveRate = -0.05f;
	public bool attackEnable = false;

	AudioSource	_audioSource;
	int _hitCount = 0;
	Transform enemy_body;
	bool _isDead;
	bool _soundPlayed;
	GameObject _player;
	PlayerGun _playergun;

    EnemyPoints scorePoints;
    public GameObject scoreText;
    public AudioClip scoreSound;
    public GameObject scoreEndEffect;
    public GameObject deathEffect;
	bool _deadEffectAdded=false;
	
	PathologicalGames.SpawnPool pool;
	
	Game_InGame_Manager inmanager ;
	void Awake(){
		// The lookups run in Awake so the player and manager references exist before any physics
		// callback; the player must carry a PlayerGun.
		inmanager = GameObject.Find(Game_InGame_Manager._stage_scripts).GetComponent<Game_InGame_Manager>();
		_player = GameObject.FindGameObjectWithTag ("Player");
		_playergun = _player.GetComponent<PlayerGun> ();
	}
	
	void Start()
	{
		pool = PathologicalGames.PoolManager.Pools ["main"];
		enemy_body = transform.FindChild ("enemy_body");
        gameObject.AddComponent<AudioSource>();
        _audioSource = GetComponent<AudioSource>();
        scorePoints = new EnemyPoints(pool,this, gameObject, scoreText, scoreSound, bloodAmount, scoreEndEffect);
	}
	
	void FixedUpdate ()
	{
		if (!_isDead) {
			if(attackEnable)transform.Translate(moveRate * Time.timeScale,0,0);
		}else{
			if (GetComponent<ActiveIfNear> () != null) {
				GetComponent<ActiveIfNear> ().enabled = false;
			}
			
			// _deadEffectAdded makes this block run once, while FixedUpdate keeps entering the
			// dead branch until the object is destroyed.
			if (!_deadEffectAdded) {
				enemy_body.gameObject.SetActive(false);
				collider2D.enabled = false;
				inmanager.enemy_killed (bloodAmount);
                scorePoints.showScore();
                if (deathEffect){
                    pool.Spawn(deathEffect.transform, transform.position, new Quaternion ());
                    }
				playKillSound();
				_deadEffectAdded = true;
				Destroy (gameObject, 3);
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
			// Damage is counted from the gun's bulletDamage rather than per hit: with bulletDamage
			// 2 and the default limit of 5, the third bullet kills.
			_hitCount += _playergun.bulletDamage;
			if (_hitCount >= totalHitsBeforeKilled) {
				die ();
			}
		}
	}
	
	public void die(){
		_isDead = true;
	}
}
