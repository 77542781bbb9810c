// Replacement of the Advanced Platformer 2D asset: the character controller and motor, hitable objects, the blob
// sample, the moving-platform carrier and the rope data, with only the members the game uses.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(APCharacterMotor))]
public class APCharacterController : MonoBehaviour {
	public static bool forceSlide;

	public class Axis {
		readonly Inputs inputs;
		readonly bool horizontal;
		internal Axis (Inputs inputs, bool horizontal) { this.inputs = inputs; this.horizontal = horizontal; }
		public float GetRawValue () {
			if (inputs.joystick) return horizontal ? inputs.joystick.position.x : inputs.joystick.position.y;
			return Input.GetAxisRaw(horizontal ? "Horizontal" : "Vertical");
		}
	}
	public class Inputs {
		public CNJoystick joystick;
		public Axis m_axisX, m_axisY;
		public Inputs () { m_axisX = new Axis(this, true); m_axisY = new Axis(this, false); }
	}
	public class Jump {
		public int m_airJumpCount = 1;
	}

	public Inputs m_inputs = new Inputs();
	public Jump m_jump = new Jump();
	public bool playCustomAnimation;
	public bool m_jumpDown { get { return jumpFrame == Time.frameCount; } }

	internal float m_gravity = 30f;
	const float walkSpeed = 6f, jumpSpeed = 12f, glideFallSpeed = 2f, slowMoScale = 0.5f, meleeReach = 2f;
	const int airJumps = 1;
	int jumpFrame = -1;
	bool gliding, slowMo;
	Animator animator;

	void Awake () {
		animator = gameObject.GetComponentInChildren<Animator>();
	}

	public APCharacterMotor GetMotor () {
		return GetComponent<APCharacterMotor>();
	}

	void FixedUpdate () {
		APCharacterMotor motor = GetMotor();
		float axis = m_inputs.m_axisX.GetRawValue();
		if (axis != 0 || !forceSlide && motor.grounded) motor.m_velocity.x = axis * walkSpeed;
		if (axis != 0) motor.m_faceRight = axis > 0;
		if (motor.grounded) {
			m_jump.m_airJumpCount = airJumps;
			gliding = false;
			if (slowMo) disableSlowMo();
		}
		if (gliding && motor.m_velocity.y < -glideFallSpeed) motor.m_velocity.y = -glideFallSpeed;
	}

	void Update () {
		if (!playCustomAnimation && animator) {
			APCharacterMotor motor = GetMotor();
			animator.Play(motor.grounded && motor.m_velocity.x != 0 ? "rifle_walk" : "rifle_idle_custom");
		}
	}

	public void touchJump (bool pressed) {
		APCharacterMotor motor = GetMotor();
		if (!pressed || !enabled) return;
		if (!motor.grounded) {
			if (m_jump.m_airJumpCount <= 0) return;
			m_jump.m_airJumpCount--;
		}
		motor.m_velocity.y = jumpSpeed;
		motor.grounded = false;
		jumpFrame = Time.frameCount;
	}

	public void resetJumpCount () {
		m_jump.m_airJumpCount = airJumps;
	}

	public void touchGlide (bool pressed) {
		gliding = pressed && enabled;
	}

	/// <summary>Hits every APHitable within reach in front of the character.</summary>
	public void touchMeleeAttack (bool pressed) {
		if (!pressed || !enabled) return;
		foreach (APHitable hitable in FindObjectsOfType<APHitable>()) {
			Vector3 d = hitable.transform.position - transform.position;
			float ahead = GetMotor().m_faceRight ? d.x : -d.x;
			if (ahead >= 0 && ahead <= meleeReach && Mathf.Abs(d.y) <= meleeReach) hitable.OnMeleeHit(this);
		}
	}

	public bool IsCrouched () {
		return GetMotor().grounded && m_inputs.m_axisY.GetRawValue() < -0.5f;
	}

	/// <summary>Slows time while the character is in the air; it is back to normal on landing.</summary>
	public void handleSlowMo () {
		if (GetMotor().grounded) return;
		slowMo = true;
		Time.timeScale = slowMoScale;
	}

	public void disableSlowMo () {
		slowMo = false;
		Time.timeScale = 1f;
	}

	public void setSceneAudioPitch (float pitch) {
		foreach (AudioSource source in FindObjectsOfType<AudioSource>()) source.pitch = pitch;
	}
}

public class APCharacterMotor : MonoBehaviour {
	public Vector2 m_velocity;
	public bool m_faceRight = true;
	public bool FaceRight { get { return m_faceRight; } }

	internal bool grounded;
	bool touchingGround;

	void FixedUpdate () {
		grounded = touchingGround;
		touchingGround = false;
		if (grounded && m_velocity.y < 0) m_velocity.y = 0;
		else if (!grounded) m_velocity.y -= GetComponent<APCharacterController>().m_gravity * Time.fixedDeltaTime;
		transform.position += (Vector3)(m_velocity * Time.fixedDeltaTime);
	}

	void OnCollisionEnter2D (Collision2D col) {
		OnCollisionStay2D(col);
	}

	void OnCollisionStay2D (Collision2D col) {
		if (col.gameObject.tag == "ground") touchingGround = true;
	}
}

public class APHitable : MonoBehaviour {
	/// <summary>The reaction to a melee hit; plain hitables have none.</summary>
	public virtual void OnMeleeHit (APCharacterController attacker) { }
}

[AddComponentMenu("Advanced Platformer 2D/Samples/APSampleBlob")]
public class APSampleBlob : APHitable {
	int lifePoints = 2;

	public override void OnMeleeHit (APCharacterController attacker) {
		if (lifePoints > 0) lifePoints--;
	}

	public bool IsDead () {
		return lifePoints <= 0;
	}
}

/// <summary>Moves the characters that touch this platform by the platform's own move since the last step.</summary>
public class APCarrier : MonoBehaviour {
	readonly List<APCharacterMotor> carried = new List<APCharacterMotor>();
	Vector3 last;

	public void start () {
		last = transform.position;
	}

	public void fixedUpdate () {
		Carry();
		carried.Clear();
	}

	public void lateUpdate () {
		Carry();
	}

	void Carry () {
		Vector3 move = transform.position - last;
		last = transform.position;
		foreach (APCharacterMotor motor in carried) if (motor) motor.transform.position += move;
	}

	void OnCollisionEnter2D (Collision2D col) {
		OnCollisionStay2D(col);
	}

	void OnCollisionStay2D (Collision2D col) {
		APCharacterMotor motor = col.gameObject.GetComponent<APCharacterMotor>();
		if (motor && !carried.Contains(motor)) carried.Add(motor);
	}
}

public class APRope : MonoBehaviour {
	public float userMovedYAxis;
	public GameObject ropePiece;
	public int ropeInstance;
}
