/*
 * Records and replays one object's motion for the rewind feature. RewindUpdate, called by its
 * owner each step, adds a snapshot to a set of parallel lists while not rewinding. While
 * Game_State.player_dead is set, it instead replays the snapshot at the shared
 * Rewind.MovementIndex and removes it. Once the index reaches zero, reset restores the collider
 * and kinematic defaults, empties the lists and counts the element as done. The last of
 * Rewind.totalElements to finish clears the dead and rewind flags.
 */
using UnityEngine;
using System.Collections;

public class RewindableElement {
	
	public bool isRewinding;
	private GameObject _go;
	private BoxCollider2D _go_collider;
	private Rigidbody2D _go_rigibody2D;
	private MonoBehaviour _mb;
	private PlayerStats _ps;
	private bool _go_rigibody2D_isKin_default, _go_collider_default;
	
	/// <summary>
	/// The seven lists stay index-aligned: every add, remove and clear touches all of them.
	/// </summary>
	private ArrayList MovementsGameObjects = new ArrayList();
	private ArrayList MovementsPosition = new ArrayList();
	private ArrayList MovementsRotation = new ArrayList();
	private ArrayList MovementsRotationLocal = new ArrayList();
	private ArrayList MovementsVelocity = new ArrayList();
	private ArrayList MovementsEulerAngles = new ArrayList();
	private ArrayList MovementsEulerAnglesLocal = new ArrayList();
	
	private bool didReset;

	public RewindableElement(MonoBehaviour mb, GameObject go) {
		this._go = go;
		this._mb = mb;
		
		if (_go.GetComponent<BoxCollider2D>()) {
			_go_collider = _go.GetComponent<BoxCollider2D>();
			// The starting collider and kinematic states are saved here so that reset can restore
			// them.
			_go_collider_default = _go_collider.collider2D.enabled;
		}
		
		if (_go.GetComponent<Rigidbody2D>()) {
			_go_rigibody2D = _go.GetComponent<Rigidbody2D>();
			_go_rigibody2D_isKin_default = _go_rigibody2D.isKinematic;
		}
		
		// _ps stays null when the owner has no PlayerStats component.
		if (_mb.GetComponent<PlayerStats>()) {
			_ps = _mb.GetComponent<PlayerStats>();
		}
		
	}
	
	public void RewindUpdate() {
		if (!isRewinding) {
			MovementsGameObjects.Add(_go);
			MovementsPosition.Add(_go.transform.position);
			MovementsRotation.Add(_go.transform.rotation);
			MovementsRotationLocal.Add(_go.transform.localRotation);
			// This reads _go.rigidbody2D directly, so it needs a Rigidbody2D on the object.
			MovementsVelocity.Add(_go.rigidbody2D.velocity);
			MovementsEulerAngles.Add(_go.transform.eulerAngles);
			MovementsEulerAnglesLocal.Add(_go.transform.localEulerAngles);
		}
		
		//Clamp the movementindex to fix index out of range.
		//Fixes it from the value changing back and forth.
		if (Rewind.MovementIndex > MovementsPosition.Count-1) {
			Rewind.MovementIndex = MovementsPosition.Count - 1;
		}
		
		if (Game_State.player_dead) {
			// Rewinding runs before isRewinding is set, so on the first dead step the current
			// state has just been recorded too.
			Rewinding();
			isRewinding = true;
		} else {
			isRewinding = false;
			didReset = false;
		}
	}
	
	private void Rewinding() {
		// Index 0 is never replayed; reaching it takes the reset branch instead.
		if (Rewind.MovementIndex > 0) {
			if (MovementsPosition[Rewind.MovementIndex] != null) {
				Vector3 __position = (Vector3)(MovementsPosition[Rewind.MovementIndex]);
				Quaternion __rotation = (Quaternion)(MovementsRotation[Rewind.MovementIndex]);
				Quaternion __rotationlocal = (Quaternion)(MovementsRotationLocal[Rewind.MovementIndex]);
				
				Vector2 __velocity = (Vector2)MovementsVelocity[Rewind.MovementIndex];
				
				Vector3 __eulerAngles = (Vector3)MovementsEulerAngles[Rewind.MovementIndex];
				Vector3 __eulerAnglesLocal = (Vector3)MovementsEulerAnglesLocal[Rewind.MovementIndex];
				
				_go.transform.position = __position;
				_go.transform.rotation = __rotation;
				_go.transform.localRotation = __rotationlocal;
				
				_go.rigidbody2D.velocity = __velocity;
				
				// The Euler angles are assigned after the rotations, so they decide the final
				// orientation.
				_go.transform.eulerAngles = __eulerAngles;
				_go.transform.localEulerAngles = __eulerAnglesLocal;
				
				// Removing the used snapshot from every list shortens the history, so the clamp
				// above keeps the next index in range.
				MovementsGameObjects.RemoveAt(Rewind.MovementIndex);
				MovementsPosition.RemoveAt(Rewind.MovementIndex);
				MovementsRotation.RemoveAt(Rewind.MovementIndex);
				MovementsRotationLocal.RemoveAt(Rewind.MovementIndex);
				MovementsVelocity.RemoveAt(Rewind.MovementIndex);
				MovementsEulerAngles.RemoveAt(Rewind.MovementIndex);
				MovementsEulerAnglesLocal.RemoveAt(Rewind.MovementIndex);
				
				// The collider is turned off and the body made kinematic so physics does not
				// disturb the replayed positions.
				if (_go_collider != null) {
					_go_collider.enabled = false;
				}
				
				if (_go_rigibody2D != null) {
					_go_rigibody2D.isKinematic = true;
				}
				
				Rewind.isRewinding = true;
			}
		} else {
			// reset sets didReset back to false, so the flag is set again right after it. reset
			// then runs once per rewind, until a step with player_dead cleared resets the flag.
			if (!didReset) {
				reset();
			}
			
			didReset = true;
			
			//Set the variables for tipping elements.
			//This is to reset their prefabs.
			if (_go.GetComponent<TippingElement>()) {
				_go.GetComponent<TippingElement>().done = false;
			}
			
			//Set the variables for bridges.
			//This is to reset their prefabs.
			if (_go.GetComponent<Bridge>()) {
				_go.GetComponent<Bridge>().done = false;
			}
		}
	}
	
	public GameObject getGameObject() {
		return _go;
	}
	
	private void reset() {
		if (_go_collider != null) {
			_go_collider.enabled = _go_collider_default;
		}
		
		if (_go_rigibody2D != null) {
			_go_rigibody2D.isKinematic = _go_rigibody2D_isKin_default;
		}
		
		MovementsGameObjects.Clear();
		MovementsPosition.Clear();
		MovementsRotation.Clear();
		MovementsRotationLocal.Clear();
		MovementsVelocity.Clear();
		MovementsEulerAngles.Clear();
		MovementsEulerAnglesLocal.Clear();
		
		Rewind.totalElementsDone ++;
		
		// For example, with totalElements 3, the third element to reset zeroes the shared counters
		// and ends the rewind.
		if (Rewind.totalElementsDone >= Rewind.totalElements) {
			Rewind.totalElementsDone = 0;
			Rewind.MovementIndex = 0;
			
			Game_State.rewind_allowed = false;
			Game_State.player_dead = false;
			// Arms the player's fall check again for the next fall.
			_ps.dieByFall = false;
		}
		
		didReset = false;
		Rewind.isRewinding = false;
	}
	
	/// <summary>
	/// Unlike reset, this drops all history without restoring collider or kinematic defaults and
	/// without counting the element as done.
	/// </summary>
	public void clearHistory() {
		MovementsGameObjects.Clear();
		MovementsPosition.Clear();
		MovementsRotation.Clear();
		MovementsRotationLocal.Clear();
		MovementsVelocity.Clear();
		MovementsEulerAngles.Clear();
		MovementsEulerAnglesLocal.Clear();
		Rewind.totalElementsDone = 0;
		Rewind.MovementIndex = 0;
		didReset = false;
		isRewinding = false;
		Game_State.player_dead = false;
	}
}
