/*
 * Per-level controller. Start tunes the physics step, loads saved data, finds the Player's
 * PlayerStats, shows a countdown text that switches to "GO!" and hides a second later, and reads
 * the stage number from the scene name. enemy_killed runs once per kill: it adds the blood amount
 * to both the global stage score and a local counter that grants a heart. It then restarts the
 * multi-kill coroutine, which counts kills landing within three seconds of each other and plays
 * the matching sound.
 */
using UnityEngine;
using System.Collections;

public class Game_InGame_Manager : MonoBehaviour {
	
	//Countdown before game Starts
	public AudioClip start;
	public TextMesh countDown;
	
	public static string _stage_scripts = "_stage_scripts";
	public static int enemy_kill_count;
	public static PathologicalGames.SpawnPool pool;
	PlayerStats _playerstats;
	
	//score is counting towards a heart
	int scoreHolder = 0;
	public int scoreToHeart = 900;
	
	//kills in a row for multi-kill sounds
	int totalKills;
	public AudioClip kill2;
	public AudioClip kill3;
	public AudioClip kill4;
	public AudioClip kill5;
	public AudioClip kill6;
	
	void Awake () {
			
		useGUILayout = false;
		
	}
	
	void Start () {
		pool = PathologicalGames.PoolManager.Pools["main"];
		
		// Physics then steps about 166 times per second, while the solver iteration counts below
		// are cut to 1.
		Time.fixedDeltaTime = 0.006f;
		
		Physics.bounceThreshold = 1f;
		Physics.solverIterationCount = 1;
		
		Physics2D.velocityIterations = 1;
		Physics2D.positionIterations = 1;
		
		//Get Data
		Game_Data.getData();
		_playerstats = GameObject.Find("Player").GetComponent<PlayerStats>();
		
		if(!audio)
		{
			this.gameObject.AddComponent<AudioSource>();
		}
		
		//countdown animation
		setCountdown();
		
		StartCoroutine(doCountDown());
		
		enemy_kill_count = 0;
		
		// Takes the text after the last underscore, so "level_3" gives "3". If that text is not an
		// integer, the current stage and level keep their previous values.
		string currentLevel = Application.loadedLevelName.Split("_"[0])[Application.loadedLevelName.Split("_"[0]).Length-1];
		int temp;
		
		if(int.TryParse(currentLevel, out temp)){
			Game_State.current_stage = int.Parse(currentLevel);
			Game_State.current_level = int.Parse(currentLevel);
		}
		
	}
	
	public void enemy_killed(float totalBlood){
		enemy_kill_count++;
		
		//Global score
		Game_Data.data_stage_score += Mathf.RoundToInt(totalBlood);
		
		//add score to local
		scoreHolder += Mathf.RoundToInt(totalBlood);
		
		// The counter resets to 0 instead of carrying the surplus. With scoreToHeart 900, 850 plus
		// a 120 kill reaches 970, which grants one heart and discards the extra 70.
		if(scoreHolder >= scoreToHeart){
			_playerstats.addHeart();
			scoreHolder = 0;
		}
		
		// Stopping by name before restarting cancels the pending three-second reset, so kills
		// spaced under three seconds apart keep raising totalKills.
		StopCoroutine("checkForMultipleKills");
		StartCoroutine("checkForMultipleKills");
	}
	
	public void stage_complete(){
		Game_Data.saveData();
	}
	
	void setCountdown()
	{
		if(start){
			audio.PlayOneShot(start);
		}
		countDown.gameObject.SetActive(true);
	}
	
	IEnumerator doCountDown()
	{
		yield return new WaitForSeconds(0f);
		countDown.text = "GO!";
		
		StartCoroutine(disableStartText());
	}
	
	IEnumerator disableStartText()
	{
		yield return new WaitForSeconds(1f);
		countDown.gameObject.SetActive(false);
	}
	
	IEnumerator checkForMultipleKills(){
		totalKills ++;
		
		audio.Stop();
		
		
		// A single kill and 7 play no sound. From 8 upward only even counts replay kill6, so 9, 11
		// and so on stay silent.
		if(totalKills >= 8 && totalKills % 2 == 0){
			audio.volume = 1f;
			audio.PlayOneShot(kill6);
		}else if(totalKills == 6){
			audio.volume = 1f;
			audio.PlayOneShot(kill6);
		}else if(totalKills == 5){
			audio.volume = 0.9f;
			audio.PlayOneShot(kill5);
		}else if(totalKills == 4){
			audio.volume = 0.9f;
			audio.PlayOneShot(kill4);
		}else if(totalKills == 3){
			audio.volume = 0.9f;
			audio.PlayOneShot(kill3);
		}else if(totalKills == 2){
			audio.volume = 0.9f;
			audio.PlayOneShot(kill2);
		}
		
		yield return new WaitForSeconds(3f);
		totalKills = 0;
	}
}
