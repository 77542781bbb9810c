/*
 * Copies the parent renderer's sorting layer to this renderer once, at start.
 */
using UnityEngine;

public class SetOrderingLayer : MonoBehaviour {
	
	void Start () {
		renderer.sortingLayerID = transform.parent.renderer.sortingLayerID;
	}
	
}
