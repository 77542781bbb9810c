using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh world: the engine reset, the game's and assets' statics as at start.</summary>
public abstract class GameTest {
	static readonly List<(FieldInfo field, object value)> statics = typeof(Game_State).Assembly.GetTypes()
		.Concat(typeof(iTween).Assembly.GetTypes())
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral)
		.Select(f => (f, f.GetValue(null))).ToList();

	protected GameTest () {
		foreach (var (field, value) in statics)
			if (!field.IsInitOnly) field.SetValue(null, value);
			else if (field.GetValue(null) is IDictionary d) d.Clear();
		Engine.Reset();
		Engine.PrefsFolder = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString());
		Scenes.Register();
	}

	protected static GameObject Player => GameObject.Find("Player");

	/// <summary>Loads level_1 as the preloader would and runs its first frame.</summary>
	protected static void Level () {
		Engine.LoadLevel("level_1");
		Engine.Step();
	}

	protected static void Run (float seconds) => Engine.Run(seconds);

	/// <summary>Loads level_1 with the GUI camera's joystick handed to the player's controls.</summary>
	protected static void JoystickLevel () {
		Engine.AddScene("joystick_1", () => {
			Scenes.Level();
			Player.GetComponent<APCharacterController>().m_inputs.joystick = GameObject.Find("Joystick").GetComponent<CNJoystick>();
		});
		Engine.LoadLevel("joystick_1");
		Engine.Step();
	}

	protected static Transform Pool => GameObject.Find("pool_main").transform;

	protected static int Count (string name) => Object.FindObjectsOfType<GameObject>().Count(g => g.name == name);

	protected static int Hearts => GameObject.FindGameObjectsWithTag("Player_Heart").Length;

	/// <summary>Fires player bullets straight into the target, one a frame.</summary>
	protected static void HitWithBullets (GameObject target, int bullets) {
		PlayerGun gun = Player.GetComponent<PlayerGun>();
		for (int i = 0; i < bullets; i++) {
			PathologicalGames.PoolManager.Pools["main"].Spawn(gun.playerWeaponBullet_single.transform, target.transform.position, Quaternion.identity);
			Engine.Step();
		}
	}

	/// <summary>Adds objects to the running scene the way a scene load does.</summary>
	protected static T Build<T> (System.Func<T> build) {
		T made = default;
		Engine.Build(() => made = build());
		return made;
	}

	/// <summary>Where a GUI object appears on screen through the GUI camera.</summary>
	protected static Vector3 ScreenOf (GameObject gui) {
		Camera cam = GameObject.Find("GUI Camera").GetComponent<Camera>();
		Vector3 d = gui.transform.position - cam.transform.position;
		float x = cam.rect.x * Screen.width, y = cam.rect.y * Screen.height, w = cam.rect.width * Screen.width, h = cam.rect.height * Screen.height;
		return new Vector3(x + (d.x / (cam.orthographicSize * w / h) + 1) / 2 * w, y + (d.y / cam.orthographicSize + 1) / 2 * h, 0);
	}

	protected static void Tap (Vector3 at) {
		Engine.SetMouse(at, true);
		Engine.Step();
		Engine.SetMouse(at, false);
		Engine.Step();
	}

	protected static void Drag (Vector3 from, Vector3 to) {
		Engine.SetMouse(from, true);
		Engine.Step();
		Engine.SetMouse(to, true);
		Engine.Step();
		Engine.SetMouse(to, false);
		Engine.Step();
	}
}
