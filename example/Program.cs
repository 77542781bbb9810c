using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Does the engine's part: lists the scenes, loads the preloader (level 1), then runs the frame loop
/// while it plays as a person would, holding right to walk and clicking to shoot now and then.
/// </summary>
public static class Program {
	public static int Main (string[] args) {
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 20f;
		Engine.Reset();
		Scenes.Register();
		Game_State.current_level = 1;
		Engine.LoadLevel("preloader");
		Engine.Step();
		Console.WriteLine("preloader: " + GameObject.Find("LevelName").GetComponent<TextMesh>().text);

		Engine.SetAxis("Horizontal", 1);
		Vector3 pointer = new Vector3(900, 400, 0);
		const float frame = 1 / 60f;
		for (int i = 1; i * frame <= seconds + 1e-4f; i++) {
			bool click = i % 15 == 0;
			Engine.SetMouse(pointer, click);
			Engine.Step(frame);
			if (i % 60 == 0) Report(i / 60);
		}
		return 0;
	}

	static void Report (int second) {
		string line = string.Format(CultureInfo.InvariantCulture, "{0,3}s  scene {1}", second, Application.loadedLevelName);
		GameObject player = GameObject.Find("Player");
		if (player) {
			line += string.Format(CultureInfo.InvariantCulture, "  player x {0:F1}  hearts {1}  score {2}  kills {3}  bullets {4}",
				player.transform.position.x,
				GameObject.FindGameObjectsWithTag("Player_Heart").Length,
				GameObject.Find("stage_score").GetComponent<TextMesh>().text,
				Game_InGame_Manager.enemy_kill_count,
				player.GetComponent<PlayerGun>()._gui_bulletsleft_textmesh.text);
		}
		Console.WriteLine(line);
	}
}
