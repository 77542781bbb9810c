/*
 * Controls a ground enemy that walks along x toward the player once attackEnable is set. It throws
 * a projectile on a repeating timer through a magicAttack overload that also receives this
 * component and the player's transform. _attacking keeps a single attack coroutine alive: it waits
 * attackRate seconds, starts the throwing clip with idle queued after it, and fires 0.2 seconds
 * later. Bullet damage or a player trigger touch calls die, which cancels the pending throw.
 * FixedUpdate then plays dying, performs the one-time death effects and destroys the object about
 * three seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy_7 : MonoBehaviour
{
    public AudioClip killSound;
    public GameObject blood;
    public GameObject attackobject;

    public bool attackEnable;
    private float _attackRateTimer;

    /// <summary>
    /// Summed bullet damage must reach this; with bulletDamage 2, the default takes two hits.
    /// </summary>
    public int totalHitsBeforeKilled = 4;
    public int bloodAmount = 70;
    public bool canMove = true;
    public float attackRate = 2f;

    AudioSource _audioSource;

    private int _hitCount;
    private Transform enemy_body;
    private Animation enemy_body_animation;

    private bool _isDead;
    float _deadAnimationTimer;
    private bool _soundPlayed;

    EnemyAttacks attacks;

    private float _distanceToPlayer;
    private bool _isPlayerOnLeft;

    private GameObject _player;
    private PlayerGun _playergun;

    BloodGenerate bloodGen;

    // score
    EnemyPoints scorePoints;
    public GameObject scoreText;
    public AudioClip scoreSound;
    public GameObject scoreEndEffect;
    public GameObject deathEffect;
    PathologicalGames.SpawnPool pool;
    Game_InGame_Manager inmanager;

    Transform _t;

    bool _deadEffectAdded;

    /// <summary>
    /// Prevents a second magicAttack from starting while one is still waiting to fire.
    /// </summary>
    bool _attacking;
    float _curRotation;

    void Awake()
    {
        _t = transform;
        inmanager = GameObject.Find(Game_InGame_Manager._stage_scripts).GetComponent<Game_InGame_Manager>();
        _player = GameObject.FindGameObjectWithTag("Player");
        _playergun = _player.GetComponent<PlayerGun>();
    }

    // Use this for initialization
    void Start()
    {
        pool = PathologicalGames.PoolManager.Pools["main"];

        enemy_body = _t.FindChild("enemy_body");
        enemy_body_animation = enemy_body.GetComponent<Animation>();
        // The dying clip holds its final frame instead of looping.
        enemy_body_animation["dying"].wrapMode = WrapMode.ClampForever;
        attacks = new EnemyAttacks();
        enemy_body_animation.Play("zombie_idle");
        gameObject.AddComponent<AudioSource>();
        _audioSource = gameObject.GetComponent<AudioSource>();

        // score
        scorePoints = new EnemyPoints(pool, this, gameObject, scoreText, scoreSound, bloodAmount, scoreEndEffect);
    }
    void FixedUpdate()
    {
        _distanceToPlayer = Vector3.Distance(_player.transform.position, _t.position);
        _isPlayerOnLeft = _player.transform.position.x < _t.position.x;

        if (gameObject == null) return;

        if (!_isDead)
        {
            if (attackEnable)
            {
                _curRotation = _isPlayerOnLeft ? 270f : 90f;
                // Facing is updated only while throwing plays: 270 with the player on the left, 90
                // otherwise.
                if (enemy_body_animation.IsPlaying("throwing")) if (_t.eulerAngles.y != _curRotation)
                    _t.eulerAngles = new Vector3(0f, _curRotation, 0f);

                // Distance gates only the start of an attack; an attack already under way fires
                // regardless.
                if (_distanceToPlayer <= 35f && !_attacking)
                {
                    StartCoroutine("magicAttack");
                    _attacking = true;
                }

                if (canMove)
                {
                    float speed = 2f * Time.fixedDeltaTime;
                    // Chases only the player's x at 2 units per second; an enemy at x 0 with the
                    // player at x 5 reaches 0.04 after one 0.02-second step.
                    _t.position = Vector3.MoveTowards(transform.position, new Vector3(_player.transform.position.x, _t.position.y, _t.position.z), speed);
                }
            }
            else
            {
                // When not attacking, idle is requested every step on its layer.
                enemy_body_animation.Play("zombie_idle", PlayMode.StopSameLayer);
            }
        }
        else {
            enemy_body_animation.Play("dying", PlayMode.StopSameLayer);
        }

        if (gameObject == null) return;

        if (_isDead) {
            if (GetComponent<ActiveIfNear>() != null) GetComponent<ActiveIfNear>().enabled = false;
            if (!_deadEffectAdded){
                enemy_body.gameObject.SetActive(false);
                collider2D.enabled = false;
                // Sleeping the rigidbody keeps the hidden object still until it is destroyed.
                rigidbody2D.Sleep();

                inmanager.enemy_killed(bloodAmount);

                scorePoints.showScore();

                if (deathEffect) pool.Spawn(deathEffect.transform, _t.position, new Quaternion());

                playKillSound();

                _deadEffectAdded = true;
            }
            // Counts fixed-step time, since Time.deltaTime equals it inside FixedUpdate.
            _deadAnimationTimer += Time.deltaTime;
            if (_deadAnimationTimer > 3f){
                Destroy(gameObject);
            }
        }
    }

    void playKillSound()
    {
        if (killSound != null && !_soundPlayed && !_audioSource.isPlaying)
        {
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

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "player_bullet")
        {
            _hitCount += _playergun.bulletDamage;
            // Damage adds up across hits until it reaches totalHitsBeforeKilled.
            if (_hitCount >= totalHitsBeforeKilled) die();
        }
    }

    void die()
    {
        _attacking = false;
        // The string name matches the StartCoroutine call, so the waiting throw is cancelled.
        StopCoroutine("magicAttack");
        _isDead = true;
    }

    IEnumerator magicAttack()
    {
        yield return new WaitForSeconds(attackRate);
        // The throwing clip plays now, and zombie_idle is queued to follow it.
        enemy_body_animation.PlayQueued("throwing", QueueMode.PlayNow, PlayMode.StopSameLayer);
        enemy_body_animation.PlayQueued("zombie_idle", QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        yield return new WaitForSeconds(0.2f);
        // This overload also receives this component and the player's transform, along with the
        // 1.2-unit offset, 1800 and the current player side.
        attacks.magicAttack(pool, this, _t, new Vector3(0f, 1.2f, 0f), attackobject, 1800f, 0f, _isPlayerOnLeft, _player.transform);
        _attacking = false;
    }

}
