// Replacement of the PoolManager asset (PathologicalGames): named spawn pools that instantiate prefabs and
// reuse the instances given back to them.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public static class PoolManager {
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour {
		public string poolName = "main";

		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		readonly List<Transform> despawned = new List<Transform>();

		void Awake () {
			PoolManager.Pools[poolName] = this;
		}

		/// <summary>Takes back an instance given back earlier from the same prefab, else instantiates one.</summary>
		public Transform Spawn (Transform prefab, Vector3 pos, Quaternion rot) {
			Transform copy = despawned.Find(t => t && prefabOf[t] == prefab);
			if (copy) {
				despawned.Remove(copy);
				copy.position = pos;
				copy.rotation = rot;
				copy.gameObject.SetActive(true);
				return copy;
			}
			copy = (Transform)Instantiate(prefab, pos, rot);
			copy.parent = transform;
			prefabOf[copy] = prefab;
			return copy;
		}

		/// <summary>Gives an instance back: it goes inactive under the pool until a Spawn takes it again.</summary>
		public void Despawn (Transform instance) {
			instance.parent = transform;
			instance.gameObject.SetActive(false);
			despawned.Add(instance);
		}

		/// <summary>Gives an instance back after the seconds, unless it is gone or given back by then.</summary>
		public void Despawn (Transform instance, float seconds) {
			StartCoroutine(despawnAfter(instance, seconds));
		}

		IEnumerator despawnAfter (Transform instance, float seconds) {
			yield return new WaitForSeconds(seconds);
			if (instance && instance.gameObject.activeSelf) Despawn(instance);
		}
	}
}
