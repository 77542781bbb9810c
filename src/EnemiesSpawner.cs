using UnityEngine;
using System.Collections;


public class EnemiesSpawner : MonoBehaviour {

	//use for survival mode
	public bool survival = false;
	public bool forGuns; //survival mode for guns only: spawn delay is not shortened
	public int totalEnemies = 0;
	public float delayEachSpawn = 2.0f; //start at 2 seconds
	public float delayedStart;
	public AudioClip startSound;
	public AudioClip spawnSound;
	
	public GameObject[] enemies;
	public float destoyEnemyAfterSeconds;
	
	private bool started = false;
	bool _allowedToStart;
	private GameObject _light;
	private ActiveIfNear _active;
	private BoxCollider2D boxCollider;
	private bool stayStarted;
	
	public bool useMoveToPlacePlatforms;
	public bool useEnterTrigger = true;
	
	private PathologicalGames.SpawnPool pool;
	
	
	//Initalization
	void Start (){
		pool = PathologicalGames.PoolManager.Pools["main"];
		
		if(!audio)
		{
			this.gameObject.AddComponent<AudioSource>();
		}
		
		//Spotlight
		if(transform.FindChild("Spotlight")){
			_light = transform.FindChild("Spotlight").gameObject;
			_light.SetActive(false);
		}
		
		if(startSound){
			audio.clip = startSound;
			audio.loop = true;
		}
		
		//for optimazation only if the script is bolted to an object with the active if near
		if(gameObject.GetComponent<ActiveIfNear>())
			_active  = gameObject.GetComponent<ActiveIfNear>();
		
		boxCollider = GetComponent<BoxCollider2D>();	
		
		//if survival, start 10 enemies
		if(survival)
			totalEnemies = 10;
	}
	
	//On Level Start
	void OnTriggerEnter2D(Collider2D col)
	{
		if(survival && started)
			return;
		
		
		if(useEnterTrigger && col.gameObject.tag == "Player")
		{
			if(useMoveToPlacePlatforms)
			{
				foreach (GameObject go in FindObjectsOfType(typeof(GameObject)) as GameObject[]) 
				{
					if(go.name == "jungle_moveto_place01")
						go.GetComponent<MoveToPlace>().startTimer();
				}
			}
			
			//disable trigger enter
			if(boxCollider != null)
				boxCollider.enabled = false;
			
			if(startSound)
				audio.Play();
			
			started = true;
			StartCoroutine(delayedStartSet());
		}
	}
	
	//On Level Start
	void OnTriggerStay2D(Collider2D col)
	{
		if(!stayStarted && !useEnterTrigger && col.gameObject.tag == "Player")
		{
			stayStarted = true;
			StartCoroutine(delayedStartSet());
		}
	}
	
	void OnTriggerExit2D(Collider2D col)
	{
		if(stayStarted && !useEnterTrigger && col.gameObject.tag == "Player"){
			stayStarted = false;
			StopCoroutine("spawnEnemy");
		}
	}
	
	
	//Start by delayed time
	IEnumerator delayedStartSet()
	{
		yield return new WaitForSeconds(delayedStart);
		StartCoroutine("spawnEnemy");
	}
	
	
	public IEnumerator spawnEnemy()
	{
		//if started
		if(_active == null || _active.isActive)
		{
			//Turn on light
			if(_light)
				_light.SetActive(true);
			
			//spawn total amount of enemies
			for(int i=0; i<totalEnemies; i++){
				
				//if started
				if(_active == null || _active.isActive)
				{
					//start delay each spawn (2 seconds btw)
					yield return new WaitForSeconds(delayEachSpawn);
					
					//cache enemy prefab
					GameObject enemy = enemies[Random.Range(0, enemies.Length)];
					
					GameObject enemyClone = pool.Spawn(enemy.transform, survival ? transform.position + new Vector3(Random.Range(-10, 20), 0, 0) : transform.position, enemy.transform.rotation).gameObject;
					
					//play sound
					audio.PlayOneShot(spawnSound);
					
					//Kill enemy after range
					if(destoyEnemyAfterSeconds > 0)
						Destroy(enemyClone, destoyEnemyAfterSeconds);
					
					//add 1 to total enemies per spawn
					if(survival){
						totalEnemies++; 
						
						if(!forGuns && delayEachSpawn > 2.0f)
							delayEachSpawn -= 0.3f;
					}
				}
			}
			
			audio.Stop();
			
			if(_light)
				_light.SetActive(false);
		}
	}
}
