// Replacement of the PoolManager asset (PathologicalGames): named spawn pools that instantiate prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public static class PoolManager {
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour {
		public string poolName = "main";

		void Awake () {
			PoolManager.Pools[poolName] = this;
		}

		public Transform Spawn (Transform prefab, Vector3 pos, Quaternion rot) {
			Transform copy = (Transform)Instantiate(prefab, pos, rot);
			copy.parent = transform;
			return copy;
		}
	}
}
