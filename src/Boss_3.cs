/*
 * Runs a boss that, once StartBoss activates it, rises 10 units and tweens back to its placed
 * local position. It then cycles through four iTween paths, firing minions straight at the player
 * between moves, while Update turns the body toward the player's side. Each attack plays the
 * attack animation and, half a second later, launches one pooled minion. Bullet hits add the
 * player gun's damage until it reaches health. die then stops loops and tweens, kills tracked
 * minions, drops and freezes the body, and instantiates GameComplete at the player.
 */
using UnityEngine;
using System.Collections;

public class Boss_3 : MonoBehaviour
{	
	//---------------------- SOUNDS --------------------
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

		//-----------------------GENERAL VARIABLES -----------------
	public float health = 150;
	public float timeBeforeStart = 2;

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
	private int spawnedCount = 0;
	private GameObject[] spawned;
	private Vector3 currentPosition;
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
		// Captured while the object is still active, so the entry tween in startBossNow can return
		// to the scene position.
		currentPosition = transform.localPosition;
		gameObject.SetActive (false);
	}
	
	public void StartBoss()
	{

		gameObject.SetActive (true);
		StartCoroutine (startBossNow());
	}
	IEnumerator startBossNow()
	{
		if (start) {
			audio.PlayOneShot(start);
		}
		// Subtracting (0, -10, 0) lifts the boss 10 units; MoveTo then brings it back to
		// currentPosition over 2 seconds.
		transform.localPosition -= new Vector3(0, -10, 0);
		iTween.MoveTo(gameObject, currentPosition, 2);
		yield return new WaitForSeconds (timeBeforeStart);
		started = true;
		StartCoroutine ("moveSets");
	}
	void Update()
	{
		// Turns the body to 240 or 120 degrees to face the player's side, until it dies.
		if (!alive) return;
		if (Player.transform.position.x < transform.position.x) {
			body.transform.localEulerAngles = new Vector3(0,240,0);
			
		}
		else {
			body.transform.localEulerAngles = new Vector3(0,120,0);
			
		}
	}
	/// <summary>
	/// Plays attack01 with idle queued, then launches one minion after 0.5 s; moveSets schedules
	/// every call, since this does not repeat itself.
	/// </summary>
	IEnumerator attack()
	{
		if (alive) {
			body.animation.PlayQueued ("attack01", QueueMode.PlayNow);
			body.animation.PlayQueued ("idle", QueueMode.CompleteOthers);
			yield return new WaitForSeconds (0.5f);
			StartCoroutine (spawnEnemy ());
		}
		yield return new WaitForSeconds (0);
		
	}
	IEnumerator spawnEnemy()
	{
		if (alive) {
			GameObject enemy = spawnEnemies [0];
			// The minion spawns 2 units above the body and faces the player via LookAt. Its random
			// vertical part of -0.15 to 0.15 keeps shots close to a straight line, unlike the
			// wider spread of the second boss.
			GameObject enemyClone = pool.Spawn (enemy.transform, body.transform.position + new Vector3 (0, 2, 0), new Quaternion ()).gameObject;
			enemyClone.transform.LookAt (Player.transform);
			enemyClone.rigidbody2D.AddForce ((enemyClone.transform.forward + new Vector3 (0, Random.RandomRange (-0.15f, 0.15f), 0)) * 3000);
			if (spawnSound) {
				audio.PlayOneShot (spawnSound);
			}
			currentSpawned++;
			// The counter wraps after the second minion; spawned keeps the last 20.
			spawned [spawnedCount++ % spawned.Length] = enemyClone;
			if (currentSpawned > 1) {
				currentSpawned = 0;
				yield return new WaitForSeconds (5);
				
			}
		}
	}
	
	/// <summary>
	/// One cycle makes 10 attack calls in groups of 1, 2, 3 and 4, each followed by the attack
	/// sound and a 3 second move along moveSet01 to moveSet04 in turn. The waits add up to 22
	/// seconds before the cycle restarts itself while alive.
	/// </summary>
	IEnumerator moveSets()
	{
		StartCoroutine (attack());
		yield return new WaitForSeconds (2);
		if (attakSound) {
			audio.PlayOneShot (attakSound);
		}
		if (alive) {
			// No islocal key is passed, so the path points are followed as world positions by
			// iTween's default.
			iTween.MoveTo (gameObject, iTween.Hash (new object[]{"path", moveSet01, "time", 3}));
		}
		yield return new WaitForSeconds (2);
		StartCoroutine (attack());
		yield return new WaitForSeconds (1);
		StartCoroutine (attack());
		yield return new WaitForSeconds (2);
		if (attakSound) {
			audio.PlayOneShot (attakSound);
		}
		if (alive) {
			iTween.MoveTo (gameObject, iTween.Hash (new object[]{"path", moveSet02, "time", 3}));
		}
		yield return new WaitForSeconds (2);
		StartCoroutine (attack());
		yield return new WaitForSeconds (1);
		StartCoroutine (attack());
		yield return new WaitForSeconds (1);
		StartCoroutine (attack());
		yield return new WaitForSeconds (2);
		if (attakSound) {
			audio.PlayOneShot (attakSound);
		}
		if (alive) {
			iTween.MoveTo (gameObject, iTween.Hash (new object[]{"path", moveSet03, "time", 3}));
		}
		yield return new WaitForSeconds (2);
		StartCoroutine (attack());
		yield return new WaitForSeconds (1);
		StartCoroutine (attack());
		yield return new WaitForSeconds (1);
		StartCoroutine (attack());
		yield return new WaitForSeconds (1);
		StartCoroutine (attack());
		yield return new WaitForSeconds (2);
		if (attakSound) {
			audio.PlayOneShot (attakSound);
		}
		if (alive) {
			iTween.MoveTo (gameObject, iTween.Hash (new object[]{"path", moveSet04, "time", 3}));
		}
		yield return new WaitForSeconds (2);
		if (alive) {
			StartCoroutine ("moveSets");
		}
	}
	/// <summary>
	/// alive is cleared before anything else so pending loops stop restarting. Tweens are stopped
	/// and paused, drag cleared and the box collider height set to 2.88 before the fall starts.
	/// </summary>
	public void die()
	{
		alive = false;
		StopCoroutine ("spawnEnemy");
		StopCoroutine ("attack");
		StopCoroutine ("moveSets");
		iTween.Stop (gameObject, true);
		iTween.Pause (gameObject, true);
		body.animation.Play ("die", PlayMode.StopAll);
		body.animation ["die"].wrapMode = WrapMode.ClampForever;
		gameObject.layer = 12;
		gameObject.tag = "ground";
		body.transform.localEulerAngles = new Vector3 (0, 180, 0);
		rigidbody2D.gravityScale = 10;
		rigidbody2D.angularDrag = 0;
		rigidbody2D.drag = 0;
		GetComponent<BoxCollider2D> ().size = new Vector2 (GetComponent<BoxCollider2D> ().size.x, 2.88f);
		foreach (GameObject go in spawned) {
			if (go && go.GetComponent<Enemy_1>()) {
				go.GetComponent<Enemy_1>().die();
			}
		}
		foreach (CircleCollider2D item in gameObject.GetComponentsInChildren<CircleCollider2D>()) {
			item.enabled = false;
		}
		StartCoroutine(setDeadStatic());
	}
	/// <summary>
	/// Gravity 20 for one second drops the body; it is then made kinematic and its box collider
	/// disabled, and after two more seconds GameComplete appears at the player.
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
	/// Damage counts only after the start delay and while alive. With health 150 and bulletDamage
	/// 10, ten hits leave a bar scale of (150-100)/150 ≈ 0.33; the fifteenth hit reaches 150 and
	/// calls die.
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
