// Stand-in for the Unity 4 engine (UnityEngine.dll): objects, game objects, components, scripts and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Type = System.Type;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		static int nextId;
		readonly int id = ++nextId;
		string _name = "";
		public virtual string name { get => _name; set => _name = value; }
		public int GetInstanceID() => id;
		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object b ? this == b : o == null && Dead(this);
		public override int GetHashCode() => id;
		public override string ToString() => name;

		public static void Destroy(Object o) => Destroy(o, 0);
		public static void Destroy(Object o, float t) { if (o) Engine.destroyQueue.Add((o, Time.now + t)); }
		public static void DestroyImmediate(Object o) => Engine.DestroyNow(o);
		public static void DestroyImmediate(Object o, bool allowDestroyingAssets) => Engine.DestroyNow(o);
		public static Object Instantiate(Object original) => Engine.Clone(original, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, (position, rotation));
		public static void DontDestroyOnLoad(Object o) {
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			if (g) g.transform.root.gameObject.keep = true;
		}
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject g in Engine.Live())
				if (type == typeof(GameObject)) found.Add(g);
				else found.AddRange(g.comps.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
			var a = System.Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool asset, keep, selfActive = true;
		public string tag = "Untagged";
		public int layer;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			comps.Add(new Transform { go = this });
			Engine.objects.Add(this);
		}
		public Transform transform => (Transform)comps[0];
		public GameObject gameObject => this;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool IsAsset => transform.root.gameObject.asset;
		internal bool Live => !destroyed && !IsAsset && activeInHierarchy;
		public void SetActive(bool value) {
			if (selfActive == value) return;
			bool was = Live;
			selfActive = value;
			if (!was && Live) Engine.Activated(this);
			if (was && !Live) Engine.Deactivated(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) {
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)System.Activator.CreateInstance(t);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour b && Live) Engine.Awaken(b);
			return c;
		}
		public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
		public T[] GetComponents<T>() where T : class => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T[] GetComponentsInChildren<T>() where T : class => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class {
			var list = new List<T>();
			void Walk(GameObject g) {
				if (!includeInactive && !g.activeInHierarchy) return;
				list.AddRange(g.GetComponents<T>());
				foreach (Transform c in g.transform) Walk(c.gameObject);
			}
			Walk(this);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren<T>().FirstOrDefault();
		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void SendMessage(string method, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!Engine.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Light light => GetComponent<Light>();

		/// <summary>
		/// Only whole names are matched here, so a path such as "a/b" finds only an object named
		/// exactly that, unlike Unity, where a name containing '/' is walked as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
		/// <summary>
		/// Any tag string is accepted here and gives null (or, in FindGameObjectsWithTag, an empty
		/// array) when no live object carries it, unlike Unity, which throws when the tag is not
		/// defined in the tag list.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public AudioSource audio => go.audio;
		public Rigidbody2D rigidbody2D => go.rigidbody2D;
		public Collider2D collider2D => go.collider2D;
		public Collider collider => go.collider;
		public Renderer renderer => go.renderer;
		public Animation animation => go.animation;
		public ParticleSystem particleSystem => go.particleSystem;
		public Light light => go.light;
		public T GetComponent<T>() where T : class => go.GetComponent<T>();
		public T[] GetComponents<T>() where T : class => go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>() where T : class => go.GetComponentsInChildren<T>();
		public void SendMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(method, options);
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field here, so switching it on or off calls neither OnEnable nor OnDisable,
		/// unlike Unity, where enabled is a property that fires them on an active object.
		/// </summary>
		public bool enabled = true;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string name;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double wakeAt;
		internal int readyFrame;
		internal Coroutine waitFor;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public bool useGUILayout = true;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) {
			var m = Engine.Method(GetType(), methodName, 0);
			return m == null ? null : Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		public void StopCoroutine(string methodName) {
			foreach (Coroutine r in Engine.routines) if (r.owner == this && r.name == methodName) r.done = true;
		}
	}

	public sealed class Transform : Component, IEnumerable {
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get => _parent;
			set {
				// Only world position and rotation are kept across the reparenting; localScale
				// stays as it was, unlike Unity, which also keeps the world scale the same when
				// the parent changes.
				Vector3 p = position;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
			}
		}
		internal void SetParentRaw(Transform p) {
			bool was = go.Live;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (!was && go.Live) Engine.Activated(go);
			if (was && !go.Live) Engine.Deactivated(go);
		}
		public Transform root => _parent == null ? this : _parent.root;
		public int childCount => children.Count;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 w = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return _parent == null ? w : _parent.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			static float D(float a, float s) => s == 0 ? 0 : a / s;
			return new Vector3(D(p.x, localScale.x), D(p.y, localScale.y), D(p.z, localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 position {
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;
		public Matrix4x4 localToWorldMatrix => (_parent == null ? Matrix4x4.identity : _parent.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);
		public Matrix4x4 worldToLocalMatrix {
			get {
				static float I(float s) => s == 0 ? 0 : 1 / s;
				Matrix4x4 inv = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(I(localScale.x), I(localScale.y), I(localScale.z)))
					* Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(localRotation), Vector3.one) * Matrix4x4.TRS(-localPosition, Quaternion.identity, Vector3.one);
				return _parent == null ? inv : inv * _parent.worldToLocalMatrix;
			}
		}
		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Translate(Vector3 v) => position += TransformDirection(v);
		public void Translate(Vector3 v, Transform relativeTo) => position += relativeTo.TransformDirection(v);
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.go.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
	}

	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute {
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
	public sealed class AddComponentMenu : System.Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class HideInInspector : System.Attribute { }
	public sealed class SerializeField : System.Attribute { }
}

// AdvertisementManager names this namespace and uses nothing from it.
namespace UnityEngine.UI {
	internal static class Namespace { }
}
