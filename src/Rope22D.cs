using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(LineRenderer))]
public class Rope22D : MonoBehaviour {
	
	public Transform target;						// Where rope should end.
	
	public float resolution = 0.5f;					// This and the distance between start and end determine segments amount.
	
	public float ropeDrag = 0.1f;					// More drag - less movements from forces.
	public float ropeMass = 0.1f;					// Higher mass - more tension and less movement.
	public float ropeColRadius = 0.5f;				// Radius of Rope Segments.
	public bool enableRopeGrab = true;				// Enable RopeGrab.cs script for each segments.
	
	public bool rotateCollider;
	
	private Vector3[] segmentPos;
	
	[HideInInspector]
	public GameObject[] joints;						// Store the joints GameObject here. DO NOT change values here.
	
	[HideInInspector]
	public GameObject[] jointsConnectedBodies;		// Store the joints GameObject connected bodies here. DO NOT change values here.
	
	private LineRenderer line;						// Store the line.
	private int segments;							// Stroe the segment ammount. DO NOT this. !! NOT Public !!.
	
	private bool rope;								// Is there a rope?
	
	
	void Awake () {
		BuildRope();
	}
	
	void Update() {
		
	}
	
	void LateUpdate () {
		// position stuff
		if (rope)
		{
			for (int i= 0; i < segments; i++)
			{
				if (i == 0) {
					// The line's ends use this object and target directly; the middle points use
					// joint positions.
					line.SetPosition(i, transform.position);	
				} else if (i == segments-1) {
					line.SetPosition(i, target.transform.position);	
				} else {
					line.SetPosition(i, joints[i].transform.position);
				}
				
			}
			
			line.enabled = true;
		}else
		{
			line.enabled = false;
		}
		
		//Rotate the joints.
		if (rope && rotateCollider) {
			for (int i = 0; i < joints.Length; i ++) {
				// joints[0] stays null and is skipped.
				if (joints[i]) {
					Quaternion __newRotation = Quaternion.LookRotation(joints[i].transform.position-jointsConnectedBodies[i].transform.position, Vector3.forward);
					__newRotation.x = 0;
					__newRotation.y = 0;
					
					joints[i].transform.rotation = __newRotation;
				}
			}
			
			// target takes joint 1's rotation toward this object.
			Quaternion __newRotation2 = Quaternion.LookRotation(joints[1].transform.position-jointsConnectedBodies[1].transform.position, Vector3.forward);
			__newRotation2.x = 0;
			__newRotation2.y = 0;
			
			target.transform.rotation = __newRotation2;
		}
	}

	//Build the rope
	void BuildRope() {
		line = this.gameObject.GetComponent<LineRenderer>();
		
		gameObject.AddComponent<HingeJoint2D>();
		
		
		// Distance times resolution, truncated: 10 units at 0.5 gives 5 segments. Needs at least
		// 2, so target must be at least 2/resolution units away.
		segments = (int)(Vector2.Distance(transform.position, target.position)*resolution);
		line.SetVertexCount(segments);
		segmentPos = new Vector3[segments];
		
        // create rope
		joints = new GameObject[segments];
		jointsConnectedBodies = new GameObject[segments];

		segmentPos[0] = this.transform.position;
		segmentPos[segments-1] = target.position;
        int div = segments-1;
		// Even spacing: 5 segments over 10 units gives 2.5 units per step.
		Vector3 segOffset = (target.position - this.transform.position)/div;
		
		// Index 0 is this object, so joints start at 1. The last joint is made at target's own
		// position.
		for (int i = 1; i < segments; i++)
		{
			Vector3 pos = (segOffset*i)+this.transform.position;
			this.segmentPos[i] = pos;
			
			this.AddJointPhysics(i);
		}
		
		this.AddEndPhysics();
		
		rope = true;
	}
	
	void AddJointPhysics(int n) {
		joints[n] = new GameObject("Joint_"+n);
        joints[n].transform.parent = this.transform;

		Rigidbody2D tmpRigi = joints[n].AddComponent<Rigidbody2D>();
		CircleCollider2D tmpCol = joints[n].AddComponent<CircleCollider2D>();
		DistanceJoint2D tmpJoint = joints[n].AddComponent<DistanceJoint2D>();
		
		joints[n].transform.position = segmentPos[n];		

		tmpRigi.drag = ropeDrag;
		tmpRigi.mass = ropeMass;
		tmpRigi.gravityScale = 1;
		tmpCol.radius = ropeColRadius;
		// Segments are triggers, so they do not push against other colliders.
		tmpCol.isTrigger = true;
		// Each joint keeps twice the collider radius from the previous one rather than the build
		// spacing, so the chain settles to that length.
		tmpJoint.distance = ropeColRadius*2;



		// Joint 1 hangs from this object's Rigidbody2D. jointsConnectedBodies keeps each partner
		// so LateUpdate can aim the joint at it.
		if (n == 1) {
			tmpJoint.connectedBody = this.transform.rigidbody2D;
			jointsConnectedBodies[n] = gameObject;
		} else {
			tmpJoint.connectedBody = joints[n-1].rigidbody2D;
			jointsConnectedBodies[n] = joints[n-1];
		}

		if (enableRopeGrab) {
			joints[n].AddComponent<Rope2DGrab>();
		}
	}
	
	//Add physics to the end object.
	void AddEndPhysics() {
		GameObject tmpEnd = target.gameObject;
		


		CircleCollider2D tmpCol = tmpEnd.AddComponent<CircleCollider2D>();
		DistanceJoint2D tmpJoint = tmpEnd.AddComponent<DistanceJoint2D>();
		// target hangs from the last joint, built at target's own position.
		tmpJoint.connectedBody = joints[joints.Length-1].transform.rigidbody2D;
		
		// Parenting makes target move with this object's transform.
		target.parent = transform;
		
		tmpCol.radius = ropeColRadius;
		tmpCol.isTrigger = true;
		tmpJoint.distance = ropeColRadius*2;
		
		if (enableRopeGrab) {
			tmpEnd.AddComponent<Rope2DGrab>();
		}
	}
	
	// Destroy the rope.
	void DestroyRope() {
		// With rope false, LateUpdate hides the line and stops rotating joints.
		rope = false;
		
		// destroy joints
		for (int i = 0; i < joints.Length; i++)
		{
			Destroy(joints[i]);
		}
		
		segmentPos = new Vector3[0];
		joints = new GameObject[0];
		jointsConnectedBodies = new GameObject[0];
		
		segments = 0;
		
	}
}
