/*
 * Drives an enemy that stays at its starting x position and moves only vertically. Each physics
 * step it measures the player's distance and side. While alive and with attacking enabled, it
 * faces the player and jumps on a timer. A bullet hit or a player touch only sets the dead flag
 * through die. FixedUpdate then runs the one-time death work (hide body, disable collider, report
 * the kill, show score, effect, sound) and destroys the object about three seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy_4 : MonoBehaviour
{

    public AudioClip killSound;
    public GameObject blood;

    public bool attackEnable;
    /// <summary>
    /// Seconds that build up only while Attack runs; set back to zero each time a jump is
    /// scheduled.
    /// </summary>
    private float _attackRateTimer;

    /// <summary>
    /// Compared against the summed bullet damage, so with a bulletDamage of 2 the default 4 is
    /// reached on the second hit.
    /// </summary>
    public int totalHitsBeforeKilled = 4;
    public int bloodAmount = 30;
    public float attackRate = 2f;

    private Transform enemy_body;

    private AudioSource _audioSource;

    private int _hitCount;

    private bool _isDead;
    float _deadAnimationTimer;
    private bool _soundPlayed;

    private float _distanceToPlayer;
    private bool _isPlayerOnLeft;

    private GameObject _player;
    private PlayerGun _playergun;

    /// <summary>
    /// X position taken in Start; every living physics step snaps the enemy back to it.
    /// </summary>
    private float origPosX;

    BloodGenerate bloodGen;

    // score
    EnemyPoints scorePoints;
    public GameObject scoreText;
    public AudioClip scoreSound;
    public GameObject scoreEndEffect;
    public GameObject deathEffect;
    PathologicalGames.SpawnPool pool;
    Game_InGame_Manager inmanager;

    bool _deadEffectAdded;

    void Awake()
    {
        inmanager = GameObject.Find(Game_InGame_Manager._stage_scripts).GetComponent<Game_InGame_Manager>();
        _player = GameObject.FindGameObjectWithTag("Player");
        _playergun = _player.GetComponent<PlayerGun>();
    }

    // Use this for initialization
    void Start()
    {
        pool = PathologicalGames.PoolManager.Pools["main"];
       
        enemy_body = transform.FindChild("enemy_body");
        gameObject.AddComponent<AudioSource>();
        _audioSource = gameObject.GetComponent<AudioSource>();

        scorePoints = new EnemyPoints(pool, this, gameObject, scoreText, scoreSound, bloodAmount, scoreEndEffect);
        origPosX = transform.position.x;

    }
    void FixedUpdate()
    {
        _distanceToPlayer = Vector3.Distance(_player.transform.position, transform.position);
        _isPlayerOnLeft = _player.transform.position.x < transform.position.x;

        if (gameObject == null) return;

        if (!_isDead)
        {
            // attackEnable is set by bumping into an object tagged "enemy" and cleared when a jump
            // is scheduled, so each jump needs a fresh enable.
            if (attackEnable && _distanceToPlayer <= 35f)
                Attack();
        }

        if (gameObject == null) return;

        if (_isDead) {
            if (GetComponent<ActiveIfNear>() != null) GetComponent<ActiveIfNear>().enabled = false;
            if (!_deadEffectAdded){
                enemy_body.gameObject.SetActive(false);
                collider2D.enabled = false;

                inmanager.enemy_killed(bloodAmount);

                scorePoints.showScore();

                if (deathEffect) pool.Spawn(deathEffect.transform, transform.position, new Quaternion());

                playKillSound();

                _deadEffectAdded = true;
            }
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts physics
            // time toward the 3-second removal.
            _deadAnimationTimer += Time.deltaTime;
            if (_deadAnimationTimer > 3f)  { 
                Destroy(gameObject);
            }
        } else {
            // Zeroing horizontal velocity and restoring origPosX leaves gravity and the jump force
            // as the only movement.
            rigidbody2D.velocity = new Vector2(0f, rigidbody2D.velocity.y);
            transform.position = new Vector3(origPosX, transform.position.y, transform.position.z);
        }
    }

    void playKillSound()
    {
        if (killSound != null && !_soundPlayed && !_audioSource.isPlaying) {
            _audioSource.PlayOneShot(killSound);
            _soundPlayed = true;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == _player.tag && !_isDead)
        {
            _player.GetComponent<APCharacterController>().touchJump(true);
            _player.GetComponent<APCharacterController>().resetJumpCount();
            die();
        }
    }

    void OnCollisionEnter2D(Collision2D col){
        if (col.gameObject.tag == "player_bullet")
        {
            _hitCount += _playergun.bulletDamage;
            if (_hitCount >= totalHitsBeforeKilled) die();
         }
        if (col.gameObject.tag == "enemy")
        {
            attackEnable = true;
        }
    }

    void die(){
        _isDead = true;
    }

    void Attack()
    {
        // Turns the body to y 270 when the player is to the left and 90 otherwise.
        enemy_body.eulerAngles = new Vector3(0f, _isPlayerOnLeft ? 270f : 90f, 0f);
        
        // With attackRate 2 and a 0.02 fixed step, about 100 in-range steps pass before the first
        // jump.
        if (_attackRateTimer >= attackRate)
            StartCoroutine(delayedJump());

        _attackRateTimer += Time.fixedDeltaTime;
    }

    IEnumerator delayedJump(){
        // Runs at once, before the first yield, so Attack stops being called on the next step and
        // the timer restarts immediately.
        attackEnable = false;
        _attackRateTimer = 0;
        yield return new WaitForSeconds(0.5f);
            // The push scales with gravityScale, so a gravityScale of 2 doubles it to 1100 along
            // the enemy's up axis.
            rigidbody2D.AddForce(transform.up * 550f * rigidbody2D.gravityScale);
    }
}
