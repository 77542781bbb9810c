// Stand-in for the Unity 4 engine (UnityEngine.dll): audio, animation, cameras and drawing data. Nothing is drawn
// or heard; each keeps its values, and sounds and animations keep their timing in game time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float volume = 1, pitch = 1;
		double until = -1;
		bool looping;
		readonly List<AudioClip> _played = new List<AudioClip>();
		/// <summary>Every clip this source has played, in order.</summary>
		public IReadOnlyList<AudioClip> played => _played;
		public bool isPlaying => enabled && (looping && clip || Time.now < until);
		public void Play() {
			if (!clip) return;
			looping = loop;
			until = Time.now + clip.length;
			_played.Add(clip);
		}
		public void Stop() { looping = false; until = -1; }
		public void PlayOneShot(AudioClip c) {
			if (!c) return;
			until = System.Math.Max(until, Time.now + c.length);
			_played.Add(c);
		}
	}

	public enum PlayMode { StopSameLayer, StopAll }
	public enum QueueMode { CompleteOthers, PlayNow }
	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

	public sealed class AnimationClip : Object { }
	public sealed class AnimationEvent { }

	public sealed class AnimationState {
		public string name { get; internal set; }
		public float length = 1;
		public WrapMode wrapMode;
		internal double start;
		/// <summary>Seconds since this state started playing.</summary>
		public float time => (float)(Time.now - start);
	}

	public sealed class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		List<AnimationState> queue = new List<AnimationState>();
		AnimationState current;
		public AnimationState this[string name] {
			get {
				// Any name gives a state, made on first use; Unity gives null for a name with no
				// clip.
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}
		AnimationState Current {
			get {
				while (current != null && (current.wrapMode == WrapMode.Default || current.wrapMode == WrapMode.Once) && Time.now - current.start >= current.length) {
					double end = current.start + current.length;
					current = queue.FirstOrDefault();
					if (current == null) break;
					queue.RemoveAt(0);
					current.start = end;
				}
				return current;
			}
		}
		public bool isPlaying => Current != null;
		public bool IsPlaying(string name) => Current?.name == name;
		public bool Play() => states.Count > 0 && Play(states.Keys.First());
		public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
		/// <summary>
		/// Always returns true here; Unity returns false when the animation cannot be played.
		/// </summary>
		public bool Play(string name, PlayMode mode) {
			current = this[name];
			current.start = Time.now;
			queue.Clear();
			return true;
		}
		public AnimationState PlayQueued(string name, QueueMode queueMode) => PlayQueued(name, queueMode, PlayMode.StopSameLayer);
		public AnimationState PlayQueued(string name, QueueMode queueMode, PlayMode mode) {
			if (queueMode == QueueMode.PlayNow || Current == null) Play(name, mode);
			else queue.Add(this[name]);
			return this[name];
		}
		public void Rewind() { if (current != null) current.start = Time.now; }
	}

	public struct AnimationInfo {
		public AnimationClip clip;
	}

	public sealed class Animator : Behaviour {
		string state;
		public void Play(string stateName) => Play(stateName, -1, 0);
		/// <summary>
		/// Layer and normalizedTime are ignored; only the state name is kept.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) =>
			state == null ? new AnimationInfo[0] : new[] { new AnimationInfo { clip = new AnimationClip { name = state } } };
	}

	public sealed class Camera : Behaviour {
		public float fieldOfView = 60, orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
		/// <summary>
		/// Always maps as an orthographic camera looking along +z, ignoring rotation and
		/// fieldOfView; Unity maps through the camera's own projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float x = rect.x * Screen.width, y = rect.y * Screen.height, w = rect.width * Screen.width, h = rect.height * Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + ((p.x - x) / w * 2 - 1) * orthographicSize * w / h, c.y + ((p.y - y) / h * 2 - 1) * orthographicSize, c.z + p.z);
		}
	}

	public enum LightType { Spot, Directional, Point }
	public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
	public sealed class Light : Behaviour {
		public LightType type;
		public Color color;
		public float range = 10, intensity = 1;
		public LightRenderMode renderMode;
		public bool alreadyLightmapped;
	}

	public sealed class ParticleSystem : Component {
		public bool enableEmission = true, playOnAwake = true;
	}

	public sealed class TextMesh : Component {
		public string text = "";
	}

	public sealed class Shader : Object {
		/// <summary>
		/// Any name gives a shader here; Unity's Shader.Find gives null for an unknown name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}
	public sealed class Material : Object {
		public Texture mainTexture;
		/// <summary>
		/// The shader is ignored, unlike Unity, which keeps it as the material's shader.
		/// </summary>
		public Material(Shader shader) { }
	}
	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
	public sealed class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>Lays the textures side by side in this one and returns each one's place in 0-1 units.</summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding) {
			width = System.Math.Max(1, textures.Sum(t => t.width + padding));
			height = System.Math.Max(1, textures.Select(t => t.height).DefaultIfEmpty(1).Max());
			var rects = new Rect[textures.Length];
			float x = 0;
			for (int i = 0; i < textures.Length; x += textures[i].width + padding, i++)
				rects[i] = new Rect(x / width, 0, (float)textures[i].width / width, (float)textures[i].height / height);
			return rects;
		}
	}

	public class Renderer : Behaviour {
		public int sortingLayerID;
		public Material sharedMaterial;
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
	}
	public sealed class SpriteRenderer : Renderer {
		public Color color = new Color(1, 1, 1);
	}
	public sealed class MeshRenderer : Renderer { }
	public sealed class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}
	public sealed class LineRenderer : Renderer {
		Vector3[] points = new Vector3[0];
		/// <summary>The line's points as last set.</summary>
		public IReadOnlyList<Vector3> positions => points;
		public void SetVertexCount(int count) => System.Array.Resize(ref points, count);
		public void SetPosition(int index, Vector3 position) => points[index] = position;
	}

	public struct BoneWeight {
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
	}
	public struct CombineInstance {
		public Mesh mesh;
		public Matrix4x4 transform;
	}
	public sealed class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		/// <summary>
		/// Always 1 here, whatever the mesh holds, unlike Unity.
		/// </summary>
		public int subMeshCount => 1;
		public int vertexCount => vertices.Length;
		public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) {
			var parts = combine.Where(c => c.mesh != null).ToList();
			vertices = parts.SelectMany(c => c.mesh.vertices.Select(v => useMatrices ? c.transform.MultiplyPoint(v) : v)).ToArray();
			uv = parts.SelectMany(c => c.mesh.uv).ToArray();
			boneWeights = parts.SelectMany(c => c.mesh.boneWeights).ToArray();
		}
		/// <summary>
		/// Does nothing here; Unity recomputes the mesh bounds from its vertices.
		/// </summary>
		public void RecalculateBounds() { }
	}
	public sealed class MeshFilter : Component {
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}
}
