// Stand-in for the Unity 4 engine (UnityEngine.dll): time, input, screen, scenes, saved settings, social
// platform, handheld device and log.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		internal static double now;
		internal static float delta;
		internal static bool inFixed;
		public static float time => (float)now;
		public static float deltaTime => inFixed ? fixedDeltaTime : delta;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static int frameCount { get; internal set; }
		internal static void Reset() { now = 0; delta = 0; inFixed = false; fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0; }
	}

	public static class Input {
		internal static bool held, down, up;
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		/// <summary>
		/// Only the left button (0) is tracked, so other buttons are always false, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		/// <summary>
		/// An axis never set gives 0, unlike Unity, which reports an error for an undefined axis.
		/// </summary>
		public static float GetAxisRaw(string axis) => axes.TryGetValue(axis, out float v) ? v : 0;
		internal static void EndFrame() { down = up = false; }
		internal static void Reset() { held = down = up = false; axes.Clear(); mousePosition = Vector3.zero; }
	}

	public static class Screen {
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public class AsyncOperation : YieldInstruction {
		internal string scene;
		public bool isDone { get; internal set; }
		/// <summary>
		/// Only ever 0.9 or 1, while Unity's progress climbs through the load.
		/// </summary>
		public float progress => isDone ? 1 : 0.9f;
		public bool allowSceneActivation = true;
	}

	public static class Application {
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool CanStreamedLevelBeLoaded(string name) => Engine.scenes.Any(s => s.name == name);
		public static void LoadLevel(string name) => Engine.pendingLevel = name;
		public static void LoadLevel(int index) => LoadLevel(Engine.scenes[index].name);
		public static AsyncOperation LoadLevelAsync(string name) => Engine.pendingAsync = new AsyncOperation { scene = name };
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> values;
		static string File => Path.Combine(Engine.PrefsFolder, "playerprefs.txt");
		static Dictionary<string, int> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, int>();
				if (System.IO.File.Exists(File))
					foreach (string line in System.IO.File.ReadAllLines(File)) {
						string[] kv = line.Split('=');
						values[kv[0]] = int.Parse(kv[1]);
					}
				return values;
			}
		}
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void Save() {
			Directory.CreateDirectory(Engine.PrefsFolder);
			System.IO.File.WriteAllLines(File, Values.Select(kv => kv.Key + "=" + kv.Value));
		}
	}

	public class LocalUser {
		public bool authenticated { get; internal set; }
		/// <summary>
		/// Always succeeds at once, unlike Unity, where the platform decides.
		/// </summary>
		public void Authenticate(System.Action<bool> callback) { authenticated = true; callback(true); }
	}

	public static class Social {
		public static LocalUser localUser { get; private set; } = new LocalUser();
		static readonly Dictionary<string, double> reported = new Dictionary<string, double>();
		/// <summary>The last score or progress reported for each board or achievement id.</summary>
		public static IReadOnlyDictionary<string, double> Reported => reported;
		public static void ReportScore(long score, string board, System.Action<bool> callback) { reported[board] = score; callback(true); }
		public static void ReportProgress(string id, double progress, System.Action<bool> callback) { reported[id] = progress; callback(true); }
		internal static void Reset() { localUser = new LocalUser(); reported.Clear(); }
	}

	public static class Handheld {
		/// <summary>
		/// Does nothing, unlike Unity, which vibrates a handheld device.
		/// </summary>
		public static void Vibrate() { }
	}

	public static class Debug {
		public static void Log(object message) => System.Console.Error.WriteLine(message);
		public static void LogError(object message) => System.Console.Error.WriteLine("Error: " + message);
	}
}
