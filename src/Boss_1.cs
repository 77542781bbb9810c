/*
 * Drives a boss that stays inactive until StartBoss is called. After a delay it runs two
 * self-restarting coroutines: one plays the attack animation and the other spawns pooled minions.
 * Bullet collisions add the player gun's damage to a hit counter and scale a health bar object.
 * When the counter reaches health, die stops both loops, kills the tracked minions, disables the
 * colliders, drops the body and finally instantiates GameComplete at the player. Start deactivates
 * the object, so StartBoss must come after it.
 */
using UnityEngine;
using System.Collections;

public class Boss_1 : MonoBehaviour
{
	//---------------------- SOUNDS --------------------
	public AudioClip start;
	public AudioClip attakSound;
	/// <summary>
	/// One entry is picked at random for each spawn; if the array is empty, spawning is never
	/// started.
	/// </summary>
	public GameObject[] spawnEnemies;
	public AudioClip spawnSound;
	public Vector3 spawnPositionAdjust;
	public GameObject GameComplete;

	//-----------------------GENERAL VARIABLES -----------------
	public float health = 150;
	public float timeBeforeStart = 2;
	public float attakRate = 2;
	public float spawnRate = 1;

	//----------------------hidden variabls ------------------
	[HideInInspector]
	public float currentHealth;
	[HideInInspector]
	public bool started = false;
	private GameObject body;
	private int _hitCount = 0;
	private GameObject bossHealth;
	private GameObject Player;
	private int currentSpawned = 0;
	private GameObject[] spawned;
	private bool alive = true;

	//-------------- live instanciated spawned partch -----------
	private PathologicalGames.SpawnPool pool;
	//--------------attach elements ------- those are there in unity as child of their main object (dont forget to
	// adjust name here.......) -----------
	private PlayerGun _playergun;

	void Awake ()
	{
		_playergun = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGun>();
		body = transform.FindChild ("body").gameObject;
		Player = GameObject.Find ("Player").gameObject;
		bossHealth = GameObject.Find ("boss_health");
		spawned = new GameObject[20];
	}
	// Use this for initialization
	void Start ()
	{
		pool = PathologicalGames.PoolManager.Pools ["main"];
		gameObject.SetActive (false);
	}

	public void StartBoss()
	{
		gameObject.SetActive (true);
		// Coroutines here are started by name, so die can stop them with StopCoroutine(string).
		StartCoroutine ("startBossNow");
	}
	IEnumerator startBossNow()
	{
		if (start) {
			audio.PlayOneShot(start);
		}
		yield return new WaitForSeconds(timeBeforeStart);
		started = true;
		StartCoroutine ("attack");
		if (spawnEnemies.Length > 0) {
			StartCoroutine("spawnEnemy");
		}
	}
	
	/// <summary>
	/// Each run waits attakRate seconds and plays attack01 with idle queued behind it, but only
	/// when idle is already playing. It then restarts itself, so the loop ends only when alive is
	/// false or die stops it.
	/// </summary>
	IEnumerator attack()
	{
		if (alive) {
			yield return new WaitForSeconds(attakRate);
			if (body.animation.IsPlaying("idle"))
			{
				if (attakSound) {
					audio.PlayOneShot(attakSound);
				}
				body.animation.PlayQueued("attack01", QueueMode.PlayNow);
				body.animation.PlayQueued("idle", QueueMode.CompleteOthers);
				StartCoroutine("attack");
			}
			else
			{
				StartCoroutine("attack");
			}
		}
	}

	/// <summary>
	/// Waits spawnRate seconds, spawns a random minion at the boss position, schedules the clone's
	/// destruction after 5 seconds and restarts itself.
	/// </summary>
	IEnumerator spawnEnemy()
	{
		if (alive) {
			yield return new WaitForSeconds(spawnRate);
			GameObject enemy = spawnEnemies[Random.Range(0,spawnEnemies.Length)];
			GameObject enemyClone = pool.Spawn(enemy.transform, transform.position, enemy.transform.rotation).gameObject;
			
			if (spawnSound) {
				audio.PlayOneShot(spawnSound);
			}
			Destroy(enemyClone,5);
			currentSpawned ++;
			// currentSpawned is incremented before use and runs 1, 2, 3 before resetting to 0 with
			// an extra 3 second pause, so clones fill only slots 1 to 3 of spawned, and die
			// reaches only those.
			spawned[currentSpawned] = enemyClone;
			if (currentSpawned > 2) {
				currentSpawned = 0;
				yield return new WaitForSeconds(3);
				StartCoroutine("spawnEnemy");
			}
			else {
				StartCoroutine("spawnEnemy");
			}
		}
	}
	/// <summary>
	/// alive is cleared first, so any loop still running exits on its next check instead of
	/// restarting.
	/// </summary>
	public void die()
	{
		alive = false;
		StopCoroutine ("spawnEnemy");
		StopCoroutine ("attack");
		body.animation.Play ("die", PlayMode.StopAll);
		body.animation ["die"].wrapMode = WrapMode.ClampForever;
		gameObject.layer = 12;
		gameObject.tag = "ground";
		body.transform.localEulerAngles = new Vector3 (0, 180, 0);
		foreach (GameObject go in spawned) {
			if (go && go.GetComponent<Enemy_1>()) {
				go.GetComponent<Enemy_1>().die();
			}
		}
		foreach (CircleCollider2D item in gameObject.GetComponentsInChildren<CircleCollider2D>()) {
			item.enabled = false;
		}
		StartCoroutine("setDeadStatic");
	}
	/// <summary>
	/// Gravity is raised for one second so the body drops, then it is frozen as kinematic and its
	/// box collider turned off; two seconds later GameComplete appears at the player.
	/// </summary>
	IEnumerator setDeadStatic()
	{
		rigidbody2D.gravityScale = 20;
		yield return new WaitForSeconds(1);
		rigidbody2D.isKinematic = true;
		GetComponent<BoxCollider2D>().enabled = false;
		yield return new WaitForSeconds(2);
		Instantiate (GameComplete, Player.transform.position, new Quaternion ());
	}

	/// <summary>
	/// Hits count only after the start delay and while alive. With health 150 and bulletDamage 10,
	/// five hits give _hitCount 50 and a bar scale of (150-50)/150 ≈ 0.67; the fifteenth hit
	/// reaches 150 and calls die.
	/// </summary>
	void OnCollisionEnter2D (Collision2D col)
	{
		if (col.gameObject.tag == "player_bullet" && started && alive) {
			_hitCount += _playergun.bulletDamage;
			currentHealth = (health - _hitCount) / health;
			if (currentHealth < 0) {
				currentHealth = 0;
			}
			bossHealth.transform.localScale = new Vector3 (currentHealth, -0.06f, 1);
			if (_hitCount >= health) {
				die ();
			}
		}
	}
}
