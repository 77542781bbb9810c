// Stand-in for the Unity 4 engine's host (not Unity API): the driver that lists the scenes, steps the frames,
// runs the scripts' life cycle, coroutines and messages, delivers 2D contacts, feeds input, sets the screen
// size and resets the world.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Type = System.Type;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<(Object o, double at)> destroyQueue = new List<(Object, double)>();
		internal static readonly List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static int building;
		internal static string pendingLevel;
		internal static AsyncOperation pendingAsync;
		static double fixedAccumulator;
		static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The folder where PlayerPrefs.Save keeps its file.</summary>
		public static string PrefsFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin-prefs");

		/// <summary>Starts a fresh world: no objects, no scenes, clock and settings back to their start values.</summary>
		public static void Reset() {
			objects = new List<GameObject>();
			routines = new List<Coroutine>();
			destroyQueue = new List<(Object, double)>();
			contacts = new Dictionary<(Collider2D, Collider2D), bool>();
			scenes.Clear();
			pendingAwake.Clear();
			building = 0;
			pendingLevel = null;
			pendingAsync = null;
			fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
			Physics2D.ignored.Clear();
			PlayerPrefs.values = null;
			Social.Reset();
			Random.rng = new System.Random(1);
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			SetScreen(1280, 720);
		}

		/// <summary>Lists a scene in build order with the method that builds it.</summary>
		public static void AddScene(string name, System.Action build) => scenes.Add((name, build));

		/// <summary>Makes a prefab: a GameObject kept outside the scene, with no life cycle, that Instantiate copies.</summary>
		public static GameObject Prefab(string name) => new GameObject(name) { asset = true, keep = true };

		/// <summary>Builds a group of objects as one scene load does: Awake runs once all of them exist.</summary>
		public static void Build(System.Action build) {
			building++;
			try { build(); } finally { building--; }
			if (building > 0) return;
			var pending = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (MonoBehaviour b in pending) if (b.go.Live) Awaken(b);
		}

		/// <summary>Loads a listed scene at once.</summary>
		public static void LoadLevel(string name) {
			int index = scenes.FindIndex(s => s.name == name);
			if (index < 0) { Debug.LogError("Level '" + name + "' is not in the build"); return; }
			foreach (GameObject g in objects.ToList()) if (g.transform.parent == null && !g.transform.root.gameObject.keep) DestroyNow(g);
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			// No OnLevelWasLoaded message is sent once the scene is built, unlike Unity 4, which
			// sends it with the level index to the scripts in the new scene.
			Build(scenes[index].build);
		}

		/// <summary>Steps one frame of dt seconds of real time.</summary>
		public static void Step(float dt = 1 / 60f) {
			Time.frameCount++;
			Time.delta = dt * Time.timeScale;
			Time.now += Time.delta;
			RunStarts();
			fixedAccumulator += Time.delta;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				Call("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Time.inFixed = false;
				RunStarts();
			}
			Call("Update");
			foreach (Coroutine r in routines.ToList())
				if (!r.done && r.readyFrame <= Time.frameCount && Time.now >= r.wakeAt && (r.waitFor == null || r.waitFor.done)) Advance(r);
			routines.RemoveAll(r => r.done);
			Call("LateUpdate");
			foreach (var d in destroyQueue.ToList()) if (d.at <= Time.now) { destroyQueue.Remove(d); DestroyNow(d.o); }
			Input.EndFrame();
			if (pendingAsync != null && pendingAsync.allowSceneActivation) { pendingLevel = pendingAsync.scene; pendingAsync.isDone = true; pendingAsync = null; }
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadLevel(l); }
		}

		/// <summary>Runs frames of dt for the given seconds of real time.</summary>
		public static void Run(float seconds, float dt = 1 / 60f) {
			for (int i = 0, n = (int)System.Math.Round(seconds / dt); i < n; i++) Step(dt);
		}

		/// <summary>Feeds the pointer: its screen position and whether the left button is held.</summary>
		public static void SetMouse(Vector3 position, bool held) {
			Input.mousePosition = position;
			if (held && !Input.held) Input.down = true;
			if (!held && Input.held) Input.up = true;
			Input.held = held;
		}

		/// <summary>Sets the screen size in pixels.</summary>
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		/// <summary>Feeds an input axis such as "Horizontal".</summary>
		public static void SetAxis(string axis, float value) => Input.axes[axis] = value;

		internal static IEnumerable<GameObject> Live() => objects.Where(g => g.Live).ToList();
		static IEnumerable<MonoBehaviour> Scripts() => objects.Where(g => g.Live).SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();

		static void Call(string name) {
			foreach (MonoBehaviour b in Scripts())
				if (b.enabled && b.started && b.go.Live && !b.destroyed) Invoke(b, name);
		}
		static void RunStarts() {
			foreach (MonoBehaviour b in Scripts())
				if (b.enabled && b.awoken && !b.started && b.go.Live) { b.started = true; Invoke(b, "Start"); }
		}
		static void Invoke(MonoBehaviour b, string name) {
			var m = Method(b.GetType(), name, 0);
			if (m != null && m.Invoke(b, null) is IEnumerator e) StartRoutine(b, e, null);
		}

		internal static MethodInfo Method(Type t, string name, int args) {
			if (methods.TryGetValue((t, name, args), out var found)) return found;
			for (Type k = t; k != null && found == null; k = k.BaseType)
				found = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			return methods[(t, name, args)] = found;
		}

		internal static bool Send(GameObject g, string name, object arg) {
			bool any = false;
			foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToList()) {
				if (b.destroyed) continue;
				MethodInfo m = Method(b.GetType(), name, 1) ?? Method(b.GetType(), name, 0);
				if (m == null) continue;
				any = true;
				object r = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e) StartRoutine(b, e, null);
			}
			return any;
		}

		internal static void Awaken(MonoBehaviour b) {
			if (b.awoken) return;
			if (building > 0) { if (!pendingAwake.Contains(b)) pendingAwake.Add(b); return; }
			b.awoken = true;
			Invoke(b, "Awake");
			if (b.enabled && !b.destroyed) Invoke(b, "OnEnable");
		}
		internal static void Activated(GameObject g) {
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>()) {
				if (!b.awoken) Awaken(b);
				else if (b.enabled) Invoke(b, "OnEnable");
			}
		}
		/// <summary>
		/// Deactivation here only ends coroutines whose owner is no longer live and calls no
		/// OnDisable, unlike Unity, which calls OnDisable on each enabled script of the objects
		/// that go inactive.
		/// </summary>
		internal static void Deactivated(GameObject g) {
			foreach (Coroutine r in routines) if (!r.owner.go.Live) r.done = true;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name) {
			var r = new Coroutine { owner = owner, name = name };
			// Starting a coroutine on an inactive object quietly returns a finished Coroutine
			// here, unlike Unity, which logs an error that the coroutine couldn't be started
			// because the game object is inactive.
			if (e == null || !owner.go.Live) { r.done = true; return r; }
			r.stack.Push(e);
			routines.Add(r);
			Advance(r);
			return r;
		}
		static void Advance(Coroutine r) {
			r.waitFor = null;
			while (!r.done) {
				if (r.owner.destroyed || !r.owner.go.Live) { r.done = true; return; }
				IEnumerator top = r.stack.Peek();
				if (!top.MoveNext()) {
					r.stack.Pop();
					if (r.stack.Count == 0) r.done = true;
					continue;
				}
				switch (top.Current) {
					case IEnumerator inner: r.stack.Push(inner); continue;
					case Coroutine c: r.waitFor = c; r.readyFrame = Time.frameCount; return;
					case WaitForSeconds w: r.wakeAt = Time.now + w.seconds; break;
					default: r.wakeAt = 0; break;
				}
				r.readyFrame = Time.frameCount + 1;
				return;
			}
		}

		internal static void DestroyNow(Object o) {
			if (!o) return;
			if (o is GameObject g) {
				foreach (Transform c in g.transform) DestroyNow(c.gameObject);
				foreach (Component c in g.comps.Skip(1).ToList()) DestroyNow(c);
				g.transform.SetParentRaw(null);
				g.destroyed = g.transform.destroyed = true;
				objects.Remove(g);
			} else if (o is Transform t) {
				DestroyNow(t.gameObject);
			} else if (o is Component c) {
				bool wasAwake = c is MonoBehaviour m && m.awoken;
				c.destroyed = true;
				c.go.comps.Remove(c);
				foreach (Coroutine r in routines) if (r.owner == c) r.done = true;
				// Only OnDestroy runs, and only for a script that was awoken; no OnDisable comes
				// first, unlike Unity, which calls OnDisable on an enabled, active script before
				// its OnDestroy.
				if (wasAwake) {
					var od = Method(c.GetType(), "OnDestroy", 0);
					od?.Invoke(c, null);
				}
			} else o.destroyed = true;
		}

		internal static Object Clone(Object original, (Vector3 p, Quaternion r)? place) {
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component from, Component to)>();
			GameObject Copy(GameObject s, Transform parent) {
				var d = new GameObject(s.name) { tag = s.tag, layer = s.layer, selfActive = s.selfActive };
				map[s] = d;
				map[s.transform] = d.transform;
				d.transform.SetParentRaw(parent);
				d.transform.localPosition = s.transform.localPosition;
				d.transform.localRotation = s.transform.localRotation;
				d.transform.localScale = s.transform.localScale;
				foreach (Component c in s.comps.Skip(1)) {
					var n = (Component)System.Activator.CreateInstance(c.GetType());
					n.go = d;
					d.comps.Add(n);
					map[c] = n;
					pairs.Add((c, n));
				}
				foreach (Transform child in s.transform) Copy(child.gameObject, d.transform);
				return d;
			}
			building++;
			GameObject root = Copy(src, null);
			root.name = src.name + "(Clone)";
			if (place != null) { root.transform.position = place.Value.p; root.transform.rotation = place.Value.r; }
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			building--;
			if (root.Live) Activated(root);
			return map[original];
		}
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			object Remap(object v) => v is Object o && map.TryGetValue(o, out var n) ? n : v;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				bool script = typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(System.NonSerializedAttribute)) || script && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
					object v = f.GetValue(from);
					// Lists and dictionaries get a new container, but their elements are not
					// remapped, so a list entry pointing into the original hierarchy still points
					// there in the clone, unlike Unity, which remaps such references in lists as
					// it does in arrays and single fields.
					if (v is System.Array a) {
						var copy = (System.Array)a.Clone();
						for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i)), i);
						v = copy;
					} else if (v is IDictionary || v is IList) v = System.Activator.CreateInstance(v.GetType(), v);
					// Any other reference goes across as is, so an instance of a plain class ends
					// up shared by original and clone, unlike Unity, which gives the clone its own
					// copy of a serializable class.
					f.SetValue(to, Remap(v));
				}
			}
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
		}

		internal static void PhysicsContacts() {
			var colliders = Physics2D.Colliders();
			var now = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra == rb || a.go == b.go) continue;
					if (Physics2D.ignored.Contains((System.Math.Min(a.go.layer, b.go.layer), System.Math.Max(a.go.layer, b.go.layer)))) continue;
					if (a.Overlaps(b)) now[(a, b)] = a.isTrigger || b.isTrigger;
				}
			var before = contacts;
			contacts = now;
			foreach (var p in now) Contact(p.Key.Item1, p.Key.Item2, p.Value, before.ContainsKey(p.Key) ? "Stay" : "Enter");
			foreach (var p in before)
				if (!now.ContainsKey(p.Key) && p.Key.Item1 && p.Key.Item2 && p.Key.Item1.enabled && p.Key.Item2.enabled && p.Key.Item1.go.Live && p.Key.Item2.go.Live)
					Contact(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
		}
		static void Contact(Collider2D a, Collider2D b, bool trigger, string phase) {
			Notify(a, b, trigger, phase);
			Notify(b, a, trigger, phase);
		}
		static void Notify(Collider2D self, Collider2D other, bool trigger, string phase) {
			if (self.destroyed || other.destroyed || !self.go.Live) return;
			object arg = trigger ? other : new Collision2D(other, (self.Center + other.Center) / 2);
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			Send(self.go, message, arg);
			Rigidbody2D body = self.attachedRigidbody;
			if (body && body.go != self.go && body.go.Live) Send(body.go, message, arg);
		}
	}
}
