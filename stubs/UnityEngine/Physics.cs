// Stand-in for the Unity 4 engine (UnityEngine.dll): plain 2D physics (bodies moved by their velocity, no gravity,
// no collision response) that finds overlapping colliders and sends the trigger and collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class Rigidbody2D : Component {
		Vector2 _velocity;
		internal bool sleeping;
		public float angularVelocity, drag, angularDrag;
		public float mass = 1, gravityScale = 1;
		public bool isKinematic, fixedAngle;
		public Vector2 velocity { get => _velocity; set { _velocity = value; sleeping = false; } }
		public void Sleep() => sleeping = true;
		public void WakeUp() => sleeping = false;
		public void AddForce(Vector2 force) {
			if (isKinematic) return;
			velocity += force / mass * Time.fixedDeltaTime;
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Rigidbody2D attachedRigidbody {
			get { for (Transform t = transform; t != null; t = t.parent) if (t.gameObject.rigidbody2D) return t.gameObject.rigidbody2D; return null; }
		}
		internal virtual (Vector2 min, Vector2 max) Bounds => (transform.position, transform.position);
		internal Vector2 Center => (Bounds.min + Bounds.max) / 2;
		internal bool Overlaps(Collider2D o) {
			var (a0, a1) = Bounds;
			var (b0, b1) = o.Bounds;
			return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y;
		}
		internal bool Holds(Vector2 p) { var (a0, a1) = Bounds; return a0.x <= p.x && p.x <= a1.x && a0.y <= p.y && p.y <= a1.y; }
	}

	public sealed class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1), center;
		/// <summary>
		/// Rotation is ignored, unlike Unity, which turns the box with its transform.
		/// </summary>
		internal override (Vector2 min, Vector2 max) Bounds {
			get {
				Vector3 s = transform.lossyScale;
				Vector2 c = (Vector2)transform.position + new Vector2(center.x * s.x, center.y * s.y);
				Vector2 h = new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2;
				return (c - h, c + h);
			}
		}
	}

	public sealed class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		/// <summary>
		/// Tested as its bounding square, so corners outside the circle count, unlike Unity.
		/// </summary>
		internal override (Vector2 min, Vector2 max) Bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * System.Math.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
				return ((Vector2)transform.position - new Vector2(r, r), (Vector2)transform.position + new Vector2(r, r));
			}
		}
	}

	public sealed class EdgeCollider2D : Collider2D {
		public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
		/// <summary>
		/// Only the box around the points counts, unlike Unity, which tests the segments
		/// themselves.
		/// </summary>
		internal override (Vector2 min, Vector2 max) Bounds {
			get {
				var w = points.Select(p => (Vector2)transform.TransformPoint(p)).ToList();
				return (new Vector2(w.Min(p => p.x), w.Min(p => p.y)), new Vector2(w.Max(p => p.x), w.Max(p => p.y)));
			}
		}
	}

	public struct ContactPoint2D {
		public Vector2 point;
	}

	public class Collision2D {
		public Collider2D collider { get; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody2D rigidbody => collider.attachedRigidbody;
		public ContactPoint2D[] contacts { get; }
		internal Collision2D(Collider2D other, Vector2 point) { collider = other; contacts = new[] { new ContactPoint2D { point = point } }; }
	}

	/// <summary>
	/// Joints hold settings only, and nothing ties the bodies together, unlike Unity.
	/// </summary>
	public class Joint2D : Behaviour {
		public Rigidbody2D connectedBody;
	}
	public sealed class HingeJoint2D : Joint2D { }
	public sealed class DistanceJoint2D : Joint2D {
		public float distance = 1;
	}

	public class Collider : Behaviour { }
	public sealed class BoxCollider : Collider { }

	public static class Physics {
		public static float bounceThreshold = 2;
		public static int solverIterationCount = 6;
	}

	public static class Physics2D {
		public static int velocityIterations = 8, positionIterations = 3;
		internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			var key = (System.Math.Min(layer1, layer2), System.Math.Max(layer1, layer2));
			if (ignore) ignored.Add(key); else ignored.Remove(key);
		}
		public static Collider2D OverlapPoint(Vector2 point) => Colliders().FirstOrDefault(c => c.Holds(point));
		internal static List<Collider2D> Colliders() =>
			Engine.Live().SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed).ToList();
		/// <summary>
		/// Drag and angular velocity are not applied, unlike Unity.
		/// </summary>
		internal static void Step(float dt) {
			foreach (GameObject g in Engine.Live()) {
				Rigidbody2D b = g.rigidbody2D;
				if (b == null || b.isKinematic || b.sleeping) continue;
				g.transform.position += (Vector3)(b.velocity * dt);
			}
			Engine.PhysicsContacts();
		}
	}
}
