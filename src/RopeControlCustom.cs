/*
 * Lets the player hang and swing on a rope made of sibling segments. Touching a "rope2D"-tagged
 * segment collects all children of its parent in hierarchy order, parents the player to the
 * touched segment and plays the rope animation. While hanging, LateUpdate pins the player to that
 * segment, turns each segment towards the one before it, applies horizontal input as swing force
 * and starts JumpOff on jump input. chains and collidedChain are static, so every instance shares
 * the current rope.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RopeControlCustom : MonoBehaviour {

	public float climbUpInterval = 0.05f;

	public float climbDownInterval= 0.04f;
	public float swingForce = 10f;

	public float delayBeforeSecondHang = 0.4f;

	public Settings m_customSettings;

	static Transform collidedChain;
	static List<Transform> chains;

	Transform playerTransform;

	/// <summary>
	/// This is the index of collidedChain in chains. ClimbUp and ClimbDown move it by one with no
	/// bounds check, so callers must keep it within 0 to Count-1.
	/// </summary>
	int chainIndex;

	Collider2D[] colliders;

	bool onRope;

	public class Settings
	{
		public float m_maxSpeed = 5.0f;
		public float m_acceleration = 30.0f;
		public float m_deceleration = 30.0f;
		public bool m_canJump = true;
		public Vector2 m_jumpExitPower = new Vector2(4f,20f);

		public string m_animClimbUp = "Rope";
		public string m_animClimbDown = "Rope";
	}

	public string m_playerName = "Player";
	float timer;
	float direction;
	APCharacterController m_player;
	GameObject player;
	GameObject player_body;
	APCharacterMotor m_motor;

	Animator animat;

	Transform chainsParent;

	// Use this for initialization
	void Start () {
		playerTransform = transform;
		colliders = GetComponentsInChildren<Collider2D>();

		player = GameObject.Find(m_playerName);
		player_body = player.transform.FindChild("Render").gameObject;
		m_player = player.GetComponent<APCharacterController>();
		m_motor = m_player.GetMotor();
		animat = transform.Find("Render/Character").gameObject.GetComponent<Animator>();
	}

	void LateUpdate () {
		if (onRope) {
			playerTransform.position = collidedChain.position;
			player.transform.localEulerAngles = new Vector3(0,0,0);
			player_body.transform.localEulerAngles = new Vector3();
			for (int i = 0; i < chains.Count; i++) {
				if (i != 0) {
					Quaternion rotation = Quaternion.LookRotation((chains[i].position - chains[i - 1].position), Vector3.forward);
					rotation.x = 0f;
					rotation.y = 0f;
					chains[i].transform.rotation = rotation;
				}
			}

			if (m_player.m_jumpDown) {
				StartCoroutine(JumpOff());
			}

			float userAxis = m_player.m_inputs.m_axisX.GetRawValue();
			// With full input and swingForce 10, the held segment gets a push of 20 each frame.
			collidedChain.rigidbody2D.AddForce(Vector2.right * userAxis * swingForce * 2);
		}
	}
	
	void ClimbDown () {
		collidedChain = chains[chainIndex + 1];
		playerTransform.parent = collidedChain;
		++chainIndex;
	}

	void ClimbUp () {
		collidedChain = chains[chainIndex - 1];
		playerTransform.parent = collidedChain;
		--chainIndex;
	}

	IEnumerator JumpOff () {
		// onRope is cleared before the first yield, so LateUpdate cannot start a second JumpOff on
		// the next frame.
		playerTransform.parent = null;
		onRope = false;
		m_player.playCustomAnimation = false;
		Vector3 theRotation = new Vector3();
		theRotation.y = m_motor.FaceRight ? 90 : -90;
		player_body.transform.localEulerAngles = theRotation;
		player.transform.localEulerAngles = new Vector3();
		var signAxis = Mathf.RoundToInt(player_body.transform.localEulerAngles.y) == 90 ? 1 : -1;
		m_motor.m_velocity = GetSettings().m_jumpExitPower;
		// The exit x speed scales with half the segment's swing. The default 4 with a segment
		// velocity of 6 gives 12, a negative swing flips the direction, and a still rope gives 0.
		m_motor.m_velocity.x *= collidedChain.rigidbody2D.velocity.x / 2;

		// Rope colliders stay off for delayBeforeSecondHang so the player is not caught again at
		// once. The list is kept here, as a grab of another rope meanwhile replaces chains.
		List<Transform> jumpedChains = chains;
		foreach (Transform child in jumpedChains) {
			child.collider2D.enabled = false;
		}
		yield return new WaitForSeconds(delayBeforeSecondHang);
		foreach (Transform child in jumpedChains) {
			child.collider2D.enabled = true;
		}

	}
	
	IEnumerator OnTriggerEnter2D (Collider2D coll) {
		// The onRope and collider checks stop a second grab while hanging. Half of the player's
		// horizontal speed carries over into the segment.
		if (coll && coll.gameObject.tag == "rope2D" && !onRope && player.collider2D.enabled) {
			coll.gameObject.rigidbody2D.velocity = new Vector2(coll.gameObject.rigidbody2D.velocity.x + player.rigidbody2D.velocity.x / 2, 0);
			chainsParent = coll.transform.parent;
			chains = new List<Transform>();
			foreach (Transform child in chainsParent) {
				chains.Add(child);
			}

			collidedChain = coll.transform;
			chainIndex = chains.IndexOf(collidedChain);
			
			playerTransform.parent = collidedChain;
			onRope = true;
			animat.Play("rope",0,0);
			m_player.playCustomAnimation = true;

			m_player.resetJumpCount();
		}
		return null;
	}

	/// <summary>
	/// Settings is not marked Serializable, so the field can stay null; this creates defaults on
	/// first use.
	/// </summary>
	Settings GetSettings()
	{
		if( m_customSettings == null )
		{
			m_customSettings = new Settings();
		}
		return m_customSettings;
	}
}
