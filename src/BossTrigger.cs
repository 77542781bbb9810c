/*
 * Starts a boss fight when the player enters this trigger. Awake finds the boss health display,
 * and Start records the camera field of view and hides that display and the two platform
 * colliders. On entry the trigger shows them again, starts each boss component the boss object
 * carries and begins a zoom. Update then steps the camera field of view toward zoomTo by zoomSpeed
 * each frame until it matches.
 */
using UnityEngine;

public class BossTrigger : MonoBehaviour {
	
	public GameObject boss;
	public Camera cam;
	public float zoomTo;
	public float zoomSpeed = 0.1f;
	
	//Orignal camera fov before zoom.
	private float _original_zoom;
	private float _zoomTo;
	private bool _zooming;
	private GameObject _collider_left, _collider_right;
	private GameObject bossHealth;
	
	void Awake() {
		bossHealth = GameObject.Find("boss_health");
	}

	// Use this for initialization
	void Start () {
		
		//Get the oringal fov.
		_original_zoom = cam.fieldOfView;
		_zoomTo = zoomTo;
		
		//Get the two colliders for the platforms.
		_collider_left = transform.FindChild("col_left").gameObject;
		_collider_right = transform.FindChild("col_right").gameObject;
		
		//Disable the platforms.
		_collider_left.SetActive(false);
		_collider_right.SetActive(false);
		
		//Disable boss health
		bossHealth.SetActive(false);
		
	}
	
	void Update() {
		if (_zooming) {
			float target = _zoomTo;
			
			// The else branch runs only on exact equality, which the rounding at the end makes
			// reachable for steps like 0.1: from 60 to 50 takes 100 frames.
			if (cam.fieldOfView < target) {
				cam.fieldOfView += zoomSpeed;
			} else if (cam.fieldOfView > target) {
				cam.fieldOfView -= zoomSpeed;
			} else {
				cam.fieldOfView = target;
				_zooming = false;
			}
			
			cam.fieldOfView = Maths.Round(cam.fieldOfView, 2);
			// Called on every frame of the zoom, not just once.
			cam.GetComponent<SmoothFollow2DC>().setNoFollow();
		}
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "Player") {
			
			_zooming = true;
			rigidbody2D.isKinematic = true;
			
			//Enable colliders.
			_collider_left.SetActive(true);
			_collider_right.SetActive(true);
			
			//Enable the boss.
			bossHealth.SetActive(true);
			// Each of the five boss types is checked separately, so an object carrying several of
			// them would have each one started.
			if(boss) {
				if(boss.GetComponent<Boss_1>()) {
					boss.GetComponent<Boss_1>().StartBoss();
				}
				if(boss.GetComponent<Boss_2>()) {
					boss.GetComponent<Boss_2>().StartBoss();
				}
				if(boss.GetComponent<Boss_3>()) {
					boss.GetComponent<Boss_3>().StartBoss();
				}
				if(boss.GetComponent<Boss_4>()) {
					boss.GetComponent<Boss_4>().StartBoss();
				}
				if(boss.GetComponent<Boss_5>()) {
					boss.GetComponent<Boss_5>().StartBoss();
				}
			}
		}
	}
	
}
