// Replacement of the iTween asset: tweens that move an object along a path, or scale it, over a time in game time.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
	Vector3[] points;
	float duration, elapsed;
	bool local, scale;

	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo (GameObject target, Vector3 position, float time) {
		Launch(target, new[] { target.transform.position, position }, time, false, false);
	}

	public static void MoveTo (GameObject target, Hashtable args) {
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Vector3 from = local ? target.transform.localPosition : target.transform.position;
		Launch(target, new[] { from }.Concat((Vector3[])args["path"]).ToArray(), TimeOf(args), local, false);
	}

	/// <summary>Starts at the path's end and travels back along it to where the object was.</summary>
	public static void MoveFrom (GameObject target, Hashtable args) {
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Vector3 at = local ? target.transform.localPosition : target.transform.position;
		Launch(target, ((Vector3[])args["path"]).Reverse().Concat(new[] { at }).ToArray(), TimeOf(args), local, false);
	}

	public static void ScaleFrom (GameObject target, Hashtable args) {
		Launch(target, new[] { (Vector3)args["scale"], target.transform.localScale }, TimeOf(args), true, true);
	}

	/// <summary>
	/// includechildren is ignored, so only this object's tweens stop; iTween also stops those on
	/// its children when it is true.
	/// </summary>
	public static void Stop (GameObject target, bool includechildren) {
		foreach (iTween tween in target.GetComponents<iTween>()) DestroyImmediate(tween);
	}

	public static void Pause (GameObject target, bool includechildren) {
		foreach (iTween tween in target.GetComponents<iTween>()) tween.enabled = false;
	}

	static float TimeOf (Hashtable args) {
		return System.Convert.ToSingle(args["time"]);
	}

	static void Launch (GameObject target, Vector3[] points, float time, bool local, bool scale) {
		foreach (iTween old in target.GetComponents<iTween>()) if (old.scale == scale) DestroyImmediate(old);
		iTween tween = target.AddComponent<iTween>();
		tween.points = points;
		tween.duration = time;
		tween.local = local;
		tween.scale = scale;
		tween.Apply(points[0]);
	}

	void Update () {
		elapsed += Time.deltaTime;
		float f = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
		float length = 0;
		for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
		float left = f * length;
		Vector3 at = points[points.Length - 1];
		// The object moves at an even speed along the path with no easing, unlike iTween's default
		// ease.
		for (int i = 1; i < points.Length; i++) {
			float segment = Vector3.Distance(points[i - 1], points[i]);
			if (left <= segment && segment > 0) { at = Vector3.Lerp(points[i - 1], points[i], left / segment); break; }
			left -= segment;
		}
		Apply(f >= 1 ? points[points.Length - 1] : at);
		if (f >= 1) Destroy(this);
	}

	void Apply (Vector3 v) {
		if (scale) transform.localScale = v;
		else if (local) transform.localPosition = v;
		else transform.position = v;
	}
}
