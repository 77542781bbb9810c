/*
 * Detonates a bomb after a fixed or randomly lengthened delay. It spawns a pooled impact effect,
 * grows the collider, stops movement, plays a sound and flashes a brief point light. It then
 * removes the "bomb" child, later the collider, and finally returns the effect to the pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class AttackBomb : MonoBehaviour {
	public float timeToToEffect = 1.0f;
	public AudioClip soundEffect;
	public GameObject impactEffect;
	public bool randomTimeAfterEffect = false;
	
	/// <summary>
	/// Holds the spawned effect and stays null when impactEffect is unset; that null check gates
	/// both the light flash and the final despawn.
	/// </summary>
	private Object impactEffectClone;
	private SpawnPool pool;

	// Use this for initialization
	void Start () {
		pool = PoolManager.Pools["main"];
		StartCoroutine(effect());
	}
	
	IEnumerator effect()
	{
		if (randomTimeAfterEffect == false)
			yield return new WaitForSeconds(timeToToEffect);
		else
			yield return new WaitForSeconds(timeToToEffect + Random.Range(0.5f, 2f));
		
		if (impactEffect)
		{
			impactEffectClone = pool.Spawn(impactEffect.transform, new Vector3(transform.position.x, transform.position.y, -1f), Quaternion.identity).gameObject;	
			GetComponent<CircleCollider2D>().radius = 1f;
			rigidbody2D.velocity = new Vector2 (0,0);
		}
		
		if (soundEffect && audio)
		{
			audio.PlayOneShot(soundEffect);
		}
		
		if (impactEffectClone)
			StartCoroutine(lightEffect());
		
		Destroy(transform.FindChild("bomb").gameObject);
		// The enlarged collider outlives the "bomb" child by 0.5 s, and the effect is despawned
		// 0.5 s after that, about 1 s after detonation.
		yield return new WaitForSeconds(0.5f);
		Destroy(GetComponent<CircleCollider2D>());
		yield return new WaitForSeconds(0.5f);
		if (impactEffectClone)
			pool.Despawn(((GameObject)impactEffectClone).transform);
	}
	
	IEnumerator lightEffect()
	{
		yield return new WaitForSeconds(0.1f);
		// The light is added 0.1 s after the effect spawns and removed 0.1 s later with
		// DestroyImmediate, so the flash lasts about 0.1 s.
		Light l = ((GameObject)impactEffectClone).AddComponent<Light>();
		l.type = LightType.Point;
		l.color = new Color(1f,1f,1f);
		l.light.range = 13f;
		l.intensity = 4f;
		l.renderMode = LightRenderMode.ForceVertex;
		l.alreadyLightmapped = false;
		
		
		
		yield return new WaitForSeconds(0.1f);
		DestroyImmediate(l);
	}
}
