/*
 * Runs each of the five boss scripts in a small arena added to the test level. Boss<T> builds the
 * boss, with a head collider, an animated body and fields set by reflection, plus a boss trigger
 * holding two walls and the main camera. Enter walks the player through that trigger. Each test
 * then checks that boss's own entry, movement and minions. Every test ends with Defeat, which
 * checks the death sequence they share: health bar, tag and layer change, kinematic body and the
 * level-complete object 3 s later.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : GameTest {
	/// <summary>
	/// A two-point path given to every moveSet field. The boss 2, 3 and 5 tests check that the boss
	/// ends near its second point, (30, 7).
	/// </summary>
	static readonly Vector3[] Path1 = { new Vector3(26, 3, 0), new Vector3(30, 7, 0) };

	/// <summary>A boss of the given kind at x 20 behind a boss trigger at x 5, with minions and a level-complete prefab.</summary>
	static T Boss<T> () where T : MonoBehaviour {
		// The level's enemy_1 supplies the score text and death effect prefabs, so the minion dies
		// like an ordinary enemy.
		Enemy_1 first = GameObject.Find("enemy_1").GetComponent<Enemy_1>();
		GameObject minion = Scenes.Enemy<Enemy_1>("minion", 0, first.scoreText, first.deathEffect, Scenes.Prefab("minions").transform).gameObject;
		GameObject complete = Scenes.Prefab("game_complete");
		return Build(() => {
			GameObject boss = Scenes.Obj(typeof(T).Name, null, 20, 3);
			boss.AddComponent<Rigidbody2D>();
			boss.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
			boss.AddComponent<AudioSource>();
			Scenes.Obj("head", boss.transform, 0, 3).AddComponent<CircleCollider2D>();
			Animation animation = Scenes.Obj("body", boss.transform).AddComponent<Animation>();
			// idle loops, and attack01 is given a 0.5 s length; the boss 1 test later checks that
			// attack01 is playing.
			animation["idle"].wrapMode = WrapMode.Loop;
			animation["attack01"].length = 0.5f;
			animation.Play("idle");
			T script = boss.AddComponent<T>();
			// Health 3 makes each counted bullet cost a third of the bar. Each field is set only
			// if this boss class declares it, because GetField gives null and ?. skips the set, so
			// one list serves all five boss kinds.
			foreach (var (field, value) in new (string, object)[] { ("health", 3f), ("spawnEnemies", new[] { minion }), ("GameComplete", complete),
				("moveSet01", Path1), ("moveSet02", Path1), ("moveSet03", Path1), ("moveSet04", Path1), ("spawnPositionAdjust", new Vector3(0, -10, 0)) })
				typeof(T).GetField(field)?.SetValue(script, value);

			GameObject trigger = Scenes.Obj("boss_trigger", null, 5, 1);
			// Kinematic, so Physics2D.Step never moves the trigger.
			trigger.AddComponent<Rigidbody2D>().isKinematic = true;
			// col_left and col_right are children of the trigger; the first test expects
			// GameObject.Find to see both once the player has entered.
			Scenes.Obj("col_left", trigger.transform, -10, 0);
			Scenes.Obj("col_right", trigger.transform, 25, 0);
			BossTrigger bossTrigger = Scenes.Box<BossTrigger>(trigger, 1, 2, true);
			bossTrigger.boss = boss;
			bossTrigger.cam = GameObject.Find("Main Camera").GetComponent<Camera>();
			bossTrigger.zoomTo = 50;
			bossTrigger.zoomSpeed = 1;
			return script;
		});
	}

	/// <summary>The player walks through the boss trigger into the arena.</summary>
	static void Enter () {
		// Removes the level's enemy_3, so only the boss and its minions act in the arena. The
		// player is then placed on the trigger at x 5 and moved on to x 8 inside the arena.
		Object.Destroy(GameObject.Find("enemy_3"));
		Run(0.1f);
		Player.transform.position = new Vector3(5, 1, 0);
		Run(0.05f);
		Player.transform.position = new Vector3(8, 1, 0);
	}

	/// <summary>
	/// Minions are found as clones named minion(Clone) under Pool.
	/// </summary>
	static GameObject[] Minions => Pool.Cast<Transform>().Where(t => t.name == "minion(Clone)").Select(t => t.gameObject).ToArray();

	/// <summary>Three bullets of the three health: the bar shrinks, the boss dies and the level is complete 3 s later.</summary>
	static void Defeat (MonoBehaviour boss) {
		Transform bar = GameObject.Find("boss_health").transform;
		GameObject[] minions = Minions;
		HitWithBullets(boss.gameObject, 1);
		Assert.Equal(2 / 3f, bar.localScale.x, 2);
		HitWithBullets(boss.gameObject, 2);
		Assert.Equal(0, bar.localScale.x);
		Assert.Equal("ground", boss.tag);
		Assert.Equal(12, boss.gameObject.layer);
		Assert.False(boss.transform.FindChild("head").collider2D.enabled);
		Assert.Empty(boss.GetComponents<iTween>());
		Engine.Step();
		Assert.False(minions.Last().transform.FindChild("enemy_body").gameObject.activeSelf);
		Run(1.1f);
		Assert.True(boss.rigidbody2D.isKinematic);
		Assert.Equal(0, Count("game_complete(Clone)"));
		Run(2f);
		Assert.Equal(Player.transform.position, GameObject.Find("game_complete(Clone)").transform.position);
	}

	[Fact]
	public void TheBossTriggerZoomsStopsTheCameraRaisesTheWallsAndStartsTheBoss () {
		Level();
		Boss_1 boss = Boss<Boss_1>();
		// Before the player enters, the boss is inactive and no boss_health bar exists.
		Run(0.1f);
		Assert.False(boss.gameObject.activeSelf);
		Assert.Null(GameObject.Find("boss_health"));
		Enter();
		Run(0.2f);
		Camera cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		Assert.Equal(50, cam.fieldOfView);
		Assert.True(boss.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("col_left"));
		Assert.NotNull(GameObject.Find("col_right"));
		Assert.NotNull(GameObject.Find("boss_health"));
		// After entry the camera's x is locked: sending the player to x 40 for 0.5 s leaves it
		// unchanged.
		float x = cam.transform.position.x;
		Player.transform.position = new Vector3(40, 1, 0);
		Run(0.5f);
		Assert.Equal(x, cam.transform.position.x);
	}

	[Fact]
	public void Boss1AttacksLaunchesMinionsAndDies () {
		Level();
		Boss_1 boss = Boss<Boss_1>();
		Enter();
		// A bullet right after entry leaves the bar full, so it does not count toward the 3
		// health.
		HitWithBullets(boss.gameObject, 1);
		Assert.Equal(1, GameObject.Find("boss_health").transform.localScale.x);
		// One minion after 3 s, then attack01 playing after one more second.
		Run(3f);
		Assert.Single(Minions);
		Run(1f);
		Assert.True(boss.transform.FindChild("body").animation.IsPlaying("attack01"));
		Defeat(boss);
	}

	[Fact]
	public void Boss2DropsInMovesBackAlongItsPathAndLaunchesMinions () {
		Level();
		Boss_2 boss = Boss<Boss_2>();
		Enter();
		// Boss 2 starts above y 12 and has come down to y 3 (to one decimal) within 2 s.
		Assert.True(boss.transform.position.y > 12);
		Run(2f);
		Assert.Equal(3, boss.transform.position.y, 1);
		Run(1.3f);
		GameObject minion = Assert.Single(Minions);
		// Its minion is launched leftward, toward negative x.
		Assert.True(minion.rigidbody2D.velocity.x < 0);
		Run(1.8f);
		Assert.True(Vector3.Distance(Path1[1], boss.transform.position) < 0.5f);
		Defeat(boss);
	}

	[Fact]
	public void Boss3MovesAlongItsWorldPath () {
		Level();
		Boss_3 boss = Boss<Boss_3>();
		Enter();
		// After 7.1 s the boss is within 0.1 of the path's end point.
		Run(7.1f);
		Assert.True(Vector3.Distance(Path1[1], boss.transform.position) < 0.1f);
		Assert.NotEmpty(Minions);
		Defeat(boss);
	}

	[Fact]
	public void Boss4RisesIntoPlaceThenRunsAlongItsPath () {
		Level();
		Boss_4 boss = Boss<Boss_4>();
		Enter();
		// Boss 4 also starts above y 12 and settles at y 3 within 2 s.
		Assert.True(boss.transform.position.y > 12);
		Run(2f);
		Assert.Equal(3, boss.transform.position.y, 1);
		Run(4.5f);
		Assert.True(boss.transform.FindChild("body").animation.IsPlaying("run"));
		// After 4.5 s more it plays run and its x lies between 20.5 and 25.5.
		Assert.InRange(boss.transform.position.x, 20.5f, 25.5f);
		Assert.NotEmpty(Minions);
		Defeat(boss);
	}

	[Fact]
	public void Boss5RisesIntoPlaceThenMovesAlongItsPath () {
		Level();
		Boss_5 boss = Boss<Boss_5>();
		Enter();
		Run(2f);
		Assert.Equal(3, boss.transform.position.y, 1);
		// Boss 5 needs 9.1 s after settling to come within 0.1 of the path's end point.
		Run(9.1f);
		Assert.True(Vector3.Distance(Path1[1], boss.transform.position) < 0.1f);
		Assert.NotEmpty(Minions);
		Defeat(boss);
	}
}
