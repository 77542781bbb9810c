/*
 * Sits on one rope segment and drives a shared "rope_grab" object found beside the rope. When a
 * Player enters the trigger, it activates the grab object, records this segment on it and snaps
 * the player here. LateUpdate keeps the grab object at this segment's pose, and leaving the
 * trigger releases it.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class Rope2DGrab : MonoBehaviour {

	private GameObject rope;
	private GameObject grab;
	private APRope grabAPRope;
	private Rope22D rope2d;
	private Collider2D player;

	private bool setGrabPos;
	private int instanceID;
	private bool playerMovedY;

	void Awake () {
		instanceID = gameObject.GetInstanceID();
		rope = transform.parent.gameObject;
		grab = rope.transform.parent.FindChild("rope_grab").gameObject;
		grabAPRope = grab.GetComponent<APRope>();
		rope2d = rope.GetComponent<Rope22D>();
		if (grab) {	grab.SetActive(false); }
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Player") {
			grabRope(col);
		}
	}

	void OnTriggerExit2D (Collider2D col) {
		if (col.tag == "Player") {
			releaseRope();
		}
	}

	public void grabRope (Collider2D col) {
		// Grabbing is ignored while the grab object is already active, so only one segment holds
		// it at a time.
		if (!grab.activeSelf) {
			grabAPRope.userMovedYAxis = 0;
			grabAPRope.ropePiece = gameObject;
			grabAPRope.ropeInstance = gameObject.GetInstanceID();
			if (!player) { player = col; }
			if (!grab.activeSelf) { grab.SetActive(true); }
			if (!setGrabPos) { setGrabPos = true; }
			player.transform.position = transform.position;
		}
	}

	public void releaseRope () {
		// Only the segment recorded in ropeInstance releases, so leaving a neighbouring segment's
		// trigger does not drop the grab.
		if (grabAPRope.ropeInstance == instanceID) {
			grabAPRope.userMovedYAxis = 0;
			grab.SetActive(false);
			playerMovedY = false;
			setGrabPos = false;
		}
	}

	void setGrabPosition () {
		if (setGrabPos) {
			grab.transform.rotation = transform.rotation;
			grab.transform.position = transform.position;
		}
	}

	void LateUpdate () {
		setGrabPosition();
	}
}
