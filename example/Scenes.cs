/*
 * Builds each scene's objects in code and registers the builders with the engine under their
 * names, in the order preloader, level_1, menu_main. Small helpers create a named object at a
 * local position under an optional parent, a tagged prefab, a silent clip, a text object, or a 2D
 * box collider paired with a component. Level sets up physics layers and prefabs first. It then
 * adds the ground, pool, HUD texts and hearts, the player, the cameras and on-screen buttons, the
 * stage manager and two enemies, so that lookups by name, such as the camera's follow target, find
 * their objects.
 */
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The game's scenes, built in code as the Unity editor would have laid them out, in build order.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Layer numbers Level uses to keep player bullets from colliding with the player or with each
	/// other.
	/// </summary>
	public const int BulletLayer = 10, PlayerLayer = 11;

	/// <summary>
	/// The call order sets each scene's place; the menu_main builder adds nothing.
	/// </summary>
	public static void Register () {
		Engine.AddScene("preloader", Preloader);
		Engine.AddScene("level_1", Level);
		Engine.AddScene("menu_main", () => { });
	}

	/// <summary>
	/// The parent is set before the local position so that x and y are measured from the parent; in
	/// the other order, Unity's parenting would keep the world position instead.
	/// </summary>
	public static GameObject Obj (string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged") {
		GameObject go = new GameObject(name) { tag = tag };
		if (parent) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static GameObject Prefab (string name, string tag = "Untagged") {
		GameObject go = Engine.Prefab(name);
		go.tag = tag;
		return go;
	}

	/// <summary>
	/// The clip has seconds times 1000 samples at 1000 Hz in one channel, so its length equals the
	/// given seconds: 0.5 gives 500 samples, half a second.
	/// </summary>
	public static AudioClip Clip (string name, float seconds = 0.5f) {
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}

	public static TextMesh Text (string name, string text, Transform parent = null) {
		TextMesh mesh = Obj(name, parent).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// The box is added before T, so T finds a collider on its object from the start.
	/// </summary>
	public static T Box<T> (GameObject go, float w, float h, bool trigger = false) where T : Component {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Preloader_level is added last, once the camera and the ProgressStatus, loading and LevelName
	/// texts exist; Program reads the LevelName text after the first step.
	/// </summary>
	public static void Preloader () {
		GameObject cam = Obj("Camera");
		cam.AddComponent<Camera>();
		Text("ProgressStatus", "0%");
		Text("loading", "loading");
		Text("LevelName", "");
		cam.AddComponent<Preloader_level>();
	}

	public static void Level () {
		// Bullets on layer 10 pass through the player on layer 11 and through other bullets.
		Physics2D.IgnoreLayerCollision(BulletLayer, PlayerLayer);
		Physics2D.IgnoreLayerCollision(BulletLayer, BulletLayer);

		GameObject impact = Prefab("bullet_impact");
		// One bullet prefab with mass 0.2, its impact prefab and a 40-unit distance limit; it
		// serves the single, spread and bazooka guns alike.
		GameObject bullet = Prefab("bullet", "player_bullet");
		bullet.layer = BulletLayer;
		Box<Rigidbody2D>(bullet, 0.3f, 0.3f).mass = 0.2f;
		bullet.AddComponent<PlayerBullets>().bulletImpactEffect = impact;
		bullet.AddComponent<DistanceLimit>().distanceLimit = 40;

		// A ground box 400 wide and 2 high centred at x 150, y -1 spans x -50 to 350 with its top
		// at y 0; the motor counts only objects tagged ground as ground.
		Obj("ground", null, 150, -1, "ground").AddComponent<BoxCollider2D>().size = new Vector2(400, 2);
		Obj("pool_main").AddComponent<SpawnPool>().poolName = "main";
		Text("stage_score", "0");
		Text("bullets_left", "0");
		// Hearts at x -7, -6 and -5; Program counts objects tagged Player_Heart to report the
		// hearts left.
		for (int i = 1; i <= 3; i++) Obj("heart" + i, null, -8 + i, 9, "Player_Heart");
		Obj("boss_health", null, 0, 9);

		// The player is built before the Main Camera, which finds it by the name Player to follow
		// it.
		Player(bullet, Prefab("blood"));

		GameObject mainCamera = Obj("Main Camera", null, 0, 5, "MainCamera");
		mainCamera.AddComponent<Camera>();
		SmoothFollow2DC follow = mainCamera.AddComponent<SmoothFollow2DC>();
		follow.target = GameObject.Find("Player").transform;
		follow.startPosition = 0;
		follow.endPostion = 0;

		GameObject gui = Obj("GUI Camera", null, 0, 1000);
		gui.AddComponent<Camera>();
		gui.AddComponent<SmoothFollow2DC_GUI>();
		gui.AddComponent<TouchInput>();
		Box<CNJoystick>(Obj("Joystick", gui.transform, -7, -3), 2, 2);
		Transform buttons = Obj("gui_game_mobile", gui.transform).transform;
		Box<OnscreenButton>(Obj("btn_jump", buttons, 7, -3), 1.5f, 1.5f).jump = true;
		Box<OnscreenButton>(Obj("btn_shoot", buttons, 5, -3), 1.5f, 1.5f).shoot = true;
		Box<OnscreenButton>(Obj("btn_glide", buttons, 7, -1), 1.5f, 1.5f).glide = true;
		Box<OnscreenButton>(Obj("btn_attack", buttons, 5, -1), 1.5f, 1.5f).attack = true;

		// The stage object is named from Game_InGame_Manager._stage_scripts, and its countdown
		// text, starting at 3, is its child.
		GameObject stage = Obj(Game_InGame_Manager._stage_scripts);
		stage.AddComponent<Game_InGame_Manager>().countDown = Text("countdown", "3", stage.transform);

		// The score text prefab gets a TextMesh and a child named pt; both enemies share it and
		// the same death prefab.
		GameObject score = Prefab("score_text");
		score.AddComponent<TextMesh>();
		Obj("pt", score.transform);
		GameObject death = Prefab("enemy_death");
		GameObject magic = Prefab("magic", "enemy_bullet");
		Box<Rigidbody2D>(magic, 0.5f, 0.5f);
		magic.AddComponent<DistanceLimit>().distanceLimit = 40;

		// The walker stands at x 12 and the caster at x 30, ahead of a player starting at x 0.
		Enemy_1 walker = Enemy<Enemy_1>("enemy_1", 12, score, death);
		walker.killSound = Clip("kill");
		Enemy_3 caster = Enemy<Enemy_3>("enemy_3", 30, score, death);
		caster.attackEnable = true;
		caster.attackobject = magic;
	}

	/// <summary>An enemy with a body, a stomp trigger on top, an enemy_body child with its animations, and its score and death prefabs.</summary>
	public static T Enemy<T> (string name, float x, GameObject scoreText, GameObject deathEffect, Transform parent = null) where T : MonoBehaviour {
		// A box 2 high centred at y 1.05 has its bottom 0.05 above the ground's top; the stomp
		// trigger, 0.4 high at local 1.25, spans 1.05 to 1.45, just over the body's top at 1.
		GameObject go = Obj(name, parent, x, 1.05f, "enemy");
		go.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
		go.AddComponent<Rigidbody2D>();
		BoxCollider2D stomp = Obj("stomp", go.transform, 0, 1.25f).AddComponent<BoxCollider2D>();
		stomp.size = new Vector2(1, 0.4f);
		stomp.isTrigger = true;
		Animation body = Obj("enemy_body", go.transform).AddComponent<Animation>();
		// Each state lasts half a second; idle loops, while magic_attack and dying keep the
		// default wrap and end after 0.5 seconds.
		foreach (string state in new[] { "idle", "magic_attack", "dying" }) body[state].length = 0.5f;
		body["idle"].wrapMode = WrapMode.Loop;
		T enemy = go.AddComponent<T>();
		// The fields are set by reflection, so T needs public fields named scoreText and
		// deathEffect; otherwise GetField gives null and SetValue throws.
		typeof(T).GetField("scoreText").SetValue(enemy, scoreText);
		typeof(T).GetField("deathEffect").SetValue(enemy, deathEffect);
		return enemy;
	}

	static void Player (GameObject bullet, GameObject blood) {
		GameObject player = Obj("Player", null, 0, 1, "Player");
		player.layer = PlayerLayer;
		// The body is kinematic, so the player's motion comes from the character motor moving the
		// transform, not from physics.
		player.AddComponent<Rigidbody2D>().isKinematic = true;
		player.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
		player.AddComponent<AudioSource>();

		Transform character = Obj("Character", Obj("Render", player.transform).transform).transform;
		character.gameObject.AddComponent<Animator>();
		character.gameObject.AddComponent<PlayerAnimationEvents>();
		Transform spine = character;
		// The chain runs Character, Hips, Spine, Spine1, Spine2; both shoulders hang off the last
		// spine bone.
		foreach (string bone in new[] { "Hips", "Spine", "Spine1", "Spine2" }) spine = Obj("mixamorig:" + bone, spine).transform;
		Obj("mixamorig:LeftArm", Obj("mixamorig:LeftShoulder", spine).transform);
		Transform arm = Obj("mixamorig:RightShoulder", spine).transform;
		foreach (string bone in new[] { "RightArm", "RightForeArm", "RightHand" }) arm = Obj("mixamorig:" + bone, arm).transform;
		Transform gun = Obj("Player_Gun01", arm).transform;
		// The gun hangs from RightHand, with one model object and one particle effect for each of
		// the four gun kinds.
		foreach (string kind in new[] { "single", "fastsingle", "spread", "bazooka" }) {
			Obj("gun_" + kind, gun);
			Obj("effect_gun_" + kind, gun).AddComponent<ParticleSystem>();
		}
		// The muzzle sits 0.8 ahead of and 0.5 above the player's origin, turned 90 degrees about
		// y.
		GameObject muzzle = Obj("muzzle", player.transform, 0.8f, 0.5f);
		muzzle.transform.localEulerAngles = new Vector3(0, 90, 0);

		player.AddComponent<APCharacterController>();
		PlayerGun playerGun = player.AddComponent<PlayerGun>();
		playerGun.playerWeapon = muzzle;
		playerGun.playerWeaponBullet_single = bullet;
		playerGun.playerWeaponBullet_spread = bullet;
		playerGun.playerWeaponBullet_bazooka = bullet;
		PlayerStats stats = player.AddComponent<PlayerStats>();
		stats.blood = blood;
		stats.heartDeduct = Clip("heart_deduct");
		stats.heartAdd = Clip("heart_add");
		stats.bloodPop = Clip("blood_pop");
		stats.dying = Clip("dying");
		player.AddComponent<RopeControlCustom>();
	}
}
