/*
 * Merges the mesh of every MeshFilter in the hierarchy, this object's own included, into one new
 * mesh on this object. Each piece's world matrix is baked in, and the source objects are
 * deactivated.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CombineChildMeshes : MonoBehaviour {

	void Start() {
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];

		for (int i = 0; i < meshFilters.Length; i++) {
			combine[i].mesh = meshFilters[i].sharedMesh;
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive( false );
		}
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes( combine );
		// Reactivates this object, which the loop deactivated because its own MeshFilter is in the
		// list.
		transform.gameObject.SetActive( true );
	}
}
