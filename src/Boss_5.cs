/*
 * Runs a boss fight in which the boss deactivates itself at start and waits for StartBoss.
 * StartBoss slides it in, then loops four attack-and-path phases that speed up each cycle. The
 * body turns every frame to face the player. Player bullet hits accumulate in _hitCount and set
 * the health bar's x scale. At full damage, die halts the pattern, kills tracked Enemy_1 spawns,
 * drops and freezes the body, and then spawns GameComplete at the player.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Boss_5 : MonoBehaviour {
	public float health = 200.0f;
	public float timeBeforeStart = 2.0f;
	public AudioClip start;
	public AudioClip attakSound;
	public GameObject[] spawnEnemies;
	public AudioClip spawnSound;
	public Vector3 spawnPositionAdjust;
	public Vector3[] moveSet01;
	public Vector3[] moveSet02;
	public Vector3[] moveSet03;
	public Vector3[] moveSet04;
	public GameObject GameComplete;
	
	/// <summary>
	/// Fraction of health left, from 0 to 1, updated on each counted hit.
	/// </summary>
	[HideInInspector]
	public float currentHealth;
	/// <summary>
	/// True only after the intro; hits before that do not count.
	/// </summary>
	[HideInInspector]
	public bool started;
	
	private GameObject body;
	private int _hitCount = 0;
	private bool alive = true;
	private GameObject bossHealth;
	private GameObject Player;
	private int currentSpawned = 0;
	private int spawnedCount = 0;
	/// <summary>
	/// Ring buffer of the last 20 spawns, indexed by spawnedCount % 20, which die walks.
	/// </summary>
	private GameObject[] spawned;
	private Vector3 currentPosition;
	private SpawnPool pool;
	private PlayerGun _playergun;
	/// <summary>
	/// Subtracted from each path's 5 s tween and from the 3 s wait after it: at 0 they are 5 s and
	/// 3 s, at 3 they are 2 s and 0 s.
	/// </summary>
	private float speedAdjuster;
	
	// Use this for initialization
	void Awake() {
		_playergun = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGun>();
		body = transform.FindChild("body").gameObject;
		Player = GameObject.Find("Player").gameObject;
		bossHealth = GameObject.Find("boss_health");
		
		spawned = new GameObject[20];
	}
	
	void Start () {
		pool = PoolManager.Pools["main"];
		
		// Stored as the intro destination before the object disables itself.
		currentPosition = transform.localPosition;
		gameObject.SetActive(false);
	}
	
	public void StartBoss() {
		gameObject.SetActive(true);
		StartCoroutine(startBossNow());
	}
	
	IEnumerator startBossNow()
	{
		if (start)
			audio.PlayOneShot(start);
		// The boss starts at currentPosition minus spawnPositionAdjust; the pattern begins 2 +
		// timeBeforeStart seconds after StartBoss.
		transform.localPosition -= spawnPositionAdjust;
		iTween.MoveTo(gameObject, currentPosition, timeBeforeStart);
		yield return new WaitForSeconds(2.0f);
		body.animation.Play("move",PlayMode.StopAll);
		yield return new WaitForSeconds(timeBeforeStart);
		started = true;
		StartCoroutine(moveSets());
	}
	
	IEnumerator attack() {
		if (alive) {
			// Each attack queues move behind attack01 and spawns two enemies, at 0.3 s and 0.5 s.
			body.animation.PlayQueued("attack01",QueueMode.PlayNow);
			body.animation.PlayQueued("move",QueueMode.CompleteOthers);
			yield return new WaitForSeconds(0.3f);
			StartCoroutine(spawnEnemy());
			yield return new WaitForSeconds(0.2f);
			StartCoroutine(spawnEnemy());
		}
		yield return new WaitForSeconds(0f);
	}
	
	IEnumerator spawnEnemy()
	{
		if (alive) {
			// Only the first spawnEnemies entry is used; the enemy starts 2 units above the body
			// and is pushed toward the player with a force of 3000.
			GameObject enemy = spawnEnemies[0];
			GameObject enemyClone = pool.Spawn(enemy.transform, body.transform.position + new Vector3(0, 2.0f, 0), Quaternion.identity).gameObject;
			enemyClone.transform.LookAt(Player.transform);
			enemyClone.rigidbody2D.AddForce(enemyClone.transform.forward * 3000.0f);
			if (spawnSound)
				audio.PlayOneShot(spawnSound);
			currentSpawned++;
			spawned[spawnedCount++ % spawned.Length] = enemyClone;
			if (currentSpawned > 1) {
				currentSpawned = 0;
				yield return new WaitForSeconds(5f);
			}
		}
	}
	
	void Update()
	{
		if (!alive) return;
		// Body yaw is 240 when the player's x is smaller than the boss's, otherwise 120; this
		// stops after death so the 180 death pose holds.
		if (Player.transform.position.x < transform.position.x)
			body.transform.localEulerAngles = new Vector3(0,240,0);
		else
			body.transform.localEulerAngles = new Vector3(0,120,0);
	}
	
	/// <summary>
	/// At speedAdjuster 0 a full cycle takes about 24 s: one attack, then two, two and three attack
	/// volleys, each followed by a path run and a 3 s wait.
	/// </summary>
	IEnumerator moveSets() {
		StartCoroutine(attack());
		yield return new WaitForSeconds(2f);
		if (alive) {
			if (attakSound)
				audio.PlayOneShot(attakSound);
			body.animation.Play("move",PlayMode.StopAll);
			iTween.MoveTo(gameObject, iTween.Hash("path", moveSet01, "time",(5.0f - speedAdjuster)));
		}
		yield return new WaitForSeconds(3f - speedAdjuster);
		
		StartCoroutine(attack());
		yield return new WaitForSeconds(1f);
		StartCoroutine(attack());
		yield return new WaitForSeconds(2f);
		if (alive) {
			if (attakSound)
				audio.PlayOneShot(attakSound);
			body.animation.Play("move",PlayMode.StopAll);
			iTween.MoveTo(gameObject, iTween.Hash("path", moveSet02, "time",(5.0f - speedAdjuster)));
		}
		yield return new WaitForSeconds(3f - speedAdjuster);
		
		StartCoroutine(attack());
		yield return new WaitForSeconds(1f);
		StartCoroutine(attack());
		yield return new WaitForSeconds(2f);
		if (alive) {
			if (attakSound)
				audio.PlayOneShot(attakSound);
			body.animation.Play("move",PlayMode.StopAll);
			iTween.MoveTo(gameObject, iTween.Hash("path", moveSet03, "time",(5.0f - speedAdjuster)));
		}
		yield return new WaitForSeconds(3f - speedAdjuster);
		
		StartCoroutine(attack());
		yield return new WaitForSeconds(1f);
		StartCoroutine(attack());
		yield return new WaitForSeconds(1f);
		StartCoroutine(attack());
		yield return new WaitForSeconds(2f);
		if (alive) {
			if (attakSound)
				audio.PlayOneShot(attakSound);
			body.animation.Play("move",PlayMode.StopAll);
			iTween.MoveTo(gameObject, iTween.Hash("path", moveSet04, "time",(5.0f - speedAdjuster)));
		}
		yield return new WaitForSeconds(3f - speedAdjuster);
		
		// Grows by 0.1 per cycle until it is no longer below 2.0.
		if (speedAdjuster < 2.0f)
			speedAdjuster += 0.1f;
		
		// Example: with health 200, at 190 or more damage the waits after each path drop to 0 s
		// and each tween lasts 2 s.
		if (health - _hitCount <= 10.0f)
			speedAdjuster = 3.0f;
		
		if (alive)
			StartCoroutine("moveSets");
	}
	
	public void die () {
		alive =false;
		
		StopCoroutine("spawnEnemy");
		StopCoroutine("attack");
		StopCoroutine("moveSets");
		
		iTween.Stop(gameObject, true);
		iTween.Pause(gameObject, true);
		
		body.animation.Play("die02",PlayMode.StopAll);
		body.animation["die02"].wrapMode = WrapMode.ClampForever;
		gameObject.layer = 12;
		gameObject.tag = "ground";
		body.transform.localEulerAngles = new Vector3(0,180,0);
		
		rigidbody2D.gravityScale = 10.0f;
		rigidbody2D.angularDrag = 0.0f;
		rigidbody2D.drag = 0.0f;
		
		GetComponent<BoxCollider2D>().size = new Vector2(GetComponent<BoxCollider2D>().size.x, 2.88f);
		
		foreach (GameObject spawn in spawned) {
			if (spawn && spawn.GetComponent<Enemy_1>()) {
				spawn.GetComponent<Enemy_1>().die();
			}
		}
		
		foreach (CircleCollider2D item in gameObject.GetComponentsInChildren<CircleCollider2D>()) {
			item.enabled = false;
		}
		
		StartCoroutine(setDeadStatic());
	}
	
	IEnumerator setDeadStatic() {
		rigidbody2D.gravityScale = 20.0f;
		yield return new WaitForSeconds(1.0f);
		rigidbody2D.isKinematic = true;
		GetComponent<BoxCollider2D>().enabled = false;
		yield return new WaitForSeconds(2.0f);
		Instantiate(GameComplete, Player.transform.position, Quaternion.identity);
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "player_bullet" && started && alive) {
			_hitCount += _playergun.bulletDamage;
			// Example: health 200 and 50 damage give 150 / 200 = 0.75 as the bar's x scale.
			currentHealth = (health - _hitCount) / health;
			if (currentHealth < 0.0f)
				currentHealth = 0.0f;
			
			bossHealth.transform.localScale = new Vector3(currentHealth,-0.06f,1f);
			
			if (_hitCount >= health)
				die();
		}
	}
}
