using UnityEngine;

using PathologicalGames;

public class PlayerBullets : MonoBehaviour {

	Transform _t;
	AudioSource _audioSource;

	public bool bulletDefault;
	public GameObject bulletImpactEffect;
	public AudioClip bulletImpactAudio;

	GameObject bulletEffect;
	
	// Use this for initialization
	void Start () {
		_t = transform;	
		this.gameObject.AddComponent<AudioSource>();
		_audioSource = GetComponent<AudioSource>();
		_audioSource.volume=1.0f;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(bulletImpactAudio)
		{
			_audioSource.PlayOneShot (bulletImpactAudio);
		}
		// Collider off stops further hits; zero scale hides the bullet while its impact sound
		// plays.
		collider2D.enabled = false;
		transform.localScale = new Vector3(0,0,0);

         bulletEffect = Game_InGame_Manager.pool.Spawn(bulletImpactEffect.transform, transform.position, transform.rotation).gameObject;
		Game_InGame_Manager.pool.Despawn(bulletEffect.transform, 0.1f);
		// Destroyed after the effect so the one-shot sound on this object can finish. The bullet
		// is not given back to the pool: its collider stays off and its scale zero.
		Destroy(gameObject, 0.3f);

	}
}
