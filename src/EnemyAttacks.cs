/*
 * Spawns a projectile from the pool and pushes it with a one-time force in one of three ways:
 * along a given force, along the shooter's up or forward axis, or aimed at a target transform. It
 * keeps no state, so one instance can serve any caller, and the pool and bullet prefab are passed
 * in on each call.
 */
using System.Collections;
using System.Timers;
using UnityEngine;

public class EnemyAttacks
{

	public EnemyAttacks(){
	}
	public void magicAttack(PathologicalGames.SpawnPool pool,Transform from,GameObject bulletMagicAttack, Vector3 bulletPosition, Quaternion bulletRotation, Vector2 force){
		GameObject bullet = pool.Spawn (bulletMagicAttack.transform,bulletPosition , bulletRotation).gameObject;
		bullet.rigidbody2D.AddForce (force);
	} 
	public void magicAttack(PathologicalGames.SpawnPool pool,Transform from, Vector3 positionAdjustments, GameObject bulletMagicAttack, float bulletSpeed, float bulletSpacer, bool forceUp, bool playerOnLeft){
		GameObject bullet;
		if (forceUp) {
			// With forceUp, the bullet starts bulletSpacer units along from.up past the adjusted
			// position, takes the shooter's rotation and is pushed up; otherwise forward is used
			// and the rotation is default(Quaternion).
			bullet = pool.Spawn (bulletMagicAttack.transform, from.position + positionAdjustments + (bulletSpacer * from.up), from.rotation).gameObject;
			bullet.rigidbody2D.AddForce (from.up * (bulletSpeed * Time.timeScale));
		}else{
			bullet = pool.Spawn (bulletMagicAttack.transform, from.transform.position + positionAdjustments + (bulletSpacer * from.transform.forward), default (Quaternion)).gameObject;
			bullet.rigidbody2D.AddForce (from.transform.forward * (bulletSpeed * Time.timeScale));
		}
	}
	public void magicAttack(PathologicalGames.SpawnPool pool,MonoBehaviour mono, Transform from, Vector3 positionAdjustments, GameObject bulletMagicAttack, float bulletSpeed, float bulletSpacer, bool playerOnLeft, Transform target){
		GameObject bullet = pool.Spawn (bulletMagicAttack.transform, from.transform.position + positionAdjustments + (bulletSpacer * from.transform.forward), default (Quaternion)).gameObject;
		// LookAt turns the bullet's forward axis toward the target, so the fixed force of 3000,
		// scaled by timeScale, sends it straight at that target.
		bullet.transform.LookAt (target.transform);
		bullet.rigidbody2D.AddForce (bullet.transform.forward * (30 * 100 * Time.timeScale));
	}
	
	IEnumerator followTarget(MonoBehaviour mono, GameObject bullet, GameObject target){
		yield return new WaitForSeconds (0.5f);
		
	}
}
