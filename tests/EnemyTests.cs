/*
 * Checks the ordinary enemy scripts, the blood effects, the enemy spawner and ActiveIfNear inside
 * the test level. Enemy<T> builds any enemy kind at a chosen spot and borrows prefabs from the
 * level's enemy_1 and enemy_3. Spawned lists pool clones by name, and AssertKilled checks the
 * outcome every enemy kill shares. Each test loads the level first and then advances time with
 * Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest {
	/// <summary>
	/// Takes its score text and death effect from enemy_1 and its attack object from enemy_3. The
	/// position is set again after Build, so the enemy stands exactly at (x, y). attackobject and
	/// attackEnable are set only on kinds that declare those fields.
	/// </summary>
	static T Enemy<T> (float x, float y = 1.05f) where T : MonoBehaviour {
		GameObject score = GameObject.Find("enemy_1").GetComponent<Enemy_1>().scoreText;
		GameObject death = GameObject.Find("enemy_1").GetComponent<Enemy_1>().deathEffect;
		T enemy = Build(() => Scenes.Enemy<T>(typeof(T).Name, x, score, death));
		enemy.transform.position = new Vector3(x, y, 0);
		typeof(T).GetField("attackobject")?.SetValue(enemy, GameObject.Find("enemy_3").GetComponent<Enemy_3>().attackobject);
		typeof(T).GetField("attackEnable")?.SetValue(enemy, true);
		return enemy;
	}

	/// <summary>
	/// A spawned object is named after its prefab plus (Clone), so the name "magic" matches
	/// magic(Clone) children of Pool.
	/// </summary>
	static GameObject[] Spawned (string name) => Pool.Cast<Transform>().Where(t => t.name == name + "(Clone)").Select(t => t.gameObject).ToArray();

	/// <summary>
	/// Assumes this is the level's first kill. The body is hidden, the collider is off and the kill
	/// count is 1. The stage score equals this enemy's points, and exactly one death effect and one
	/// score text showing those points are spawned.
	/// </summary>
	static void AssertKilled (GameObject enemy, int score) {
		Assert.False(enemy.transform.FindChild("enemy_body").gameObject.activeSelf);
		Assert.False(enemy.collider2D.enabled);
		Assert.Equal(1, Game_InGame_Manager.enemy_kill_count);
		Assert.Equal(score.ToString(), GameObject.Find("stage_score").GetComponent<TextMesh>().text);
		Assert.Single(Spawned("enemy_death"));
		Assert.Equal(score.ToString(), Assert.Single(Spawned("score_text")).GetComponent<TextMesh>().text);
	}

	[Fact]
	public void Enemy1WalksAndDiesFromBulletsThatAddUp () {
		Level();
		GameObject enemy = GameObject.Find("enemy_1");
		// Attack is enabled only for the 0.1 s walk check, after which its x is below 12. It is
		// turned off again before the bullets.
		enemy.GetComponent<Enemy_1>().attackEnable = true;
		Run(0.1f);
		Assert.True(enemy.transform.position.x < 12);
		enemy.GetComponent<Enemy_1>().attackEnable = false;
		// Enemy 1 takes five bullets: four leave its body visible, and the fifth kills it for 10
		// points and plays its kill sound. 3 s later the object is gone.
		HitWithBullets(enemy, 4);
		Assert.True(enemy.transform.FindChild("enemy_body").gameObject.activeSelf);
		HitWithBullets(enemy, 1);
		AssertKilled(enemy, 10);
		Assert.Contains(enemy.GetComponent<Enemy_1>().killSound, enemy.GetComponent<AudioSource>().played);
		Run(3f);
		Assert.Null(GameObject.Find("enemy_1"));
	}

	[Fact]
	public void AStompKillsTheEnemyAndBouncesThePlayer () {
		Level();
		GameObject enemy = GameObject.Find("enemy_1");
		Run(0.1f);
		// The player is dropped onto the enemy from y 5.5. After 0.5 s the player moves upward,
		// still has all 3 hearts, and the enemy is killed.
		Player.transform.position = new Vector3(12, 5.5f, 0);
		Run(0.5f);
		Assert.True(Player.GetComponent<APCharacterMotor>().m_velocity.y > 0);
		Assert.Equal(3, Hearts);
		AssertKilled(enemy, 10);
	}

	[Theory]
	[InlineData(typeof(Enemy_2), 2, 50)]
	[InlineData(typeof(Enemy_3), 2, 50)]
	[InlineData(typeof(Enemy_4), 4, 30)]
	[InlineData(typeof(Enemy_5), 2, 50)]
	[InlineData(typeof(Enemy_6), 2, 50)]
	[InlineData(typeof(Enemy_7), 4, 70)]
	public void EnemiesDieFromBulletsAsEnemy1Does (System.Type kind, int hits, int score) {
		Level();
		// Enemy is a private static generic method, so reflection closes it over the row's type
		// and calls it with x 60 and y 1.05 boxed as objects.
		MonoBehaviour enemy = (MonoBehaviour)typeof(EnemyTests).GetMethod("Enemy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
			.MakeGenericMethod(kind).Invoke(null, new object[] { 60f, 1.05f });
		Run(0.05f);
		HitWithBullets(enemy.gameObject, hits - 1);
		Assert.Equal(0, Game_InGame_Manager.enemy_kill_count);
		HitWithBullets(enemy.gameObject, 1);
		AssertKilled(enemy.gameObject, score);
		Run(3.1f);
		// A destroyed Unity object converts to false, so this checks the enemy is gone 3.1 s after
		// the kill.
		Assert.False(enemy);
	}

	[Fact]
	public void Enemy2JumpsTowardThePlayerAndFollowsAtMost3 () {
		Level();
		Enemy_2 enemy = Enemy<Enemy_2>(10);
		Run(0.05f);
		Assert.True(enemy.rigidbody2D.velocity.y > 0);
		// The jump is up and toward the player, with horizontal speed -3 to one decimal.
		Assert.Equal(-3, enemy.rigidbody2D.velocity.x, 1);
		Assert.True(enemy.transform.position.x < 10);
	}

	[Fact]
	public void AnEnemy2FromBehindAppearsOnceThePlayerIsAheadAndGoesWhenFar () {
		Level();
		Enemy_2 enemy = Enemy<Enemy_2>(-10);
		// With runFromBack set, the enemy at x -10 keeps its body hidden until the player reaches
		// x 15. It then shows and moves right, and it is destroyed once the player is at x 60.
		enemy.runFromBack = true;
		Run(0.05f);
		Transform body = enemy.transform.FindChild("enemy_body");
		Assert.False(body.gameObject.activeSelf);
		Player.transform.position = new Vector3(15, 1, 0);
		Run(0.05f);
		Assert.True(body.gameObject.activeSelf);
		Assert.True(enemy.transform.position.x > -10);
		Player.transform.position = new Vector3(60, 1, 0);
		Run(0.05f);
		Assert.False(enemy);
	}

	[Fact]
	public void Enemy3CastsAProjectileAboveItselfTowardThePlayer () {
		Level();
		// The level's own enemy_3 has cast nothing after 2.1 s and exactly one magic after 2.4 s.
		// The magic appears at y 2.25 and flies toward negative x.
		Run(2.1f);
		Assert.Empty(Spawned("magic"));
		Run(0.3f);
		GameObject magic = Assert.Single(Spawned("magic"));
		Assert.Equal(2.25f, magic.transform.position.y, 1);
		Assert.True(magic.rigidbody2D.velocity.x < 0);
	}

	[Fact]
	public void Enemy4FacesThePlayerAndJumpsInPlace () {
		Level();
		Enemy_4 enemy = Enemy<Enemy_4>(10);
		Run(0.1f);
		// The body's y rotation is 270 (to whole degrees). At 2.6 s the enemy is jumping, yet its
		// x is still exactly 10.
		Assert.Equal(270, enemy.transform.FindChild("enemy_body").eulerAngles.y, 0);
		Run(2.5f);
		Assert.True(enemy.rigidbody2D.velocity.y > 0);
		Assert.Equal(10, enemy.transform.position.x);
	}

	[Fact]
	public void Enemy5FliesBesideAndAboveThePlayerAndCasts () {
		Level();
		Enemy_5 enemy = Enemy<Enemy_5>(10);
		// After 1 s Enemy 5 is left of its start and above ground height. By 2.3 s it has cast
		// magic.
		Run(1f);
		Assert.True(enemy.transform.position.x < 10);
		Assert.True(enemy.transform.position.y > 1.05f);
		Run(1.3f);
		Assert.NotEmpty(Spawned("magic"));
	}

	[Fact]
	public void Enemy6WalksTowardThePlayerAndThrows () {
		Level();
		Enemy_6 enemy = Enemy<Enemy_6>(10);
		Run(1f);
		Assert.True(enemy.transform.position.x < 9);
		Run(1.3f);
		Assert.NotEmpty(Spawned("magic"));
	}

	[Fact]
	public void Enemy7ThrowsAtThePlayer () {
		Level();
		// Placed at y 6 with canMove off. A dot product above 0.99 means the last magic flies
		// within about 8 degrees of the line to the player.
		Enemy_7 enemy = Enemy<Enemy_7>(10, 6);
		enemy.canMove = false;
		Run(2.3f);
		GameObject magic = Spawned("magic").Last();
		Vector2 toPlayer = (Player.transform.position - magic.transform.position).normalized;
		Assert.True(Vector2.Dot(magic.rigidbody2D.velocity.normalized, toPlayer) > 0.99f);
	}

	[Fact]
	public void BloodHidesScoresItsPointSoundsOnceAndGoes () {
		Level();
		GameObject point = Scenes.Prefab("blood_point");
		// TimeLimit 0.5: the sprite still shows at 0.4 s and is hidden by 0.6 s, when one blood
		// point has spawned. By 1.1 s the sound has played exactly once, and by 2.1 s the blood
		// object is destroyed.
		EnemyBlood blood = Build(() => {
			GameObject go = Scenes.Obj("blood", null, 3, 3);
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<AudioSource>().clip = Scenes.Clip("splat");
			EnemyBlood script = go.AddComponent<EnemyBlood>();
			script.TimeLimit = 0.5f;
			script.pointClone = point;
			return script;
		});
		Run(0.4f);
		Assert.True(blood.GetComponent<SpriteRenderer>().enabled);
		Run(0.2f);
		Assert.False(blood.GetComponent<SpriteRenderer>().enabled);
		Assert.Single(Spawned("blood_point"));
		Run(0.5f);
		Assert.Single(blood.audio.played);
		Run(1f);
		Assert.False(blood);
	}

	[Fact]
	public void GenerateBloodSpawnsHalfItsDropsOnce () {
		Level();
		GameObject drop = Scenes.Prefab("drop");
		drop.AddComponent<Rigidbody2D>();
		drop.AddComponent<CircleCollider2D>().enabled = false;
		// Built with 7 drops. Two generateBlood calls still give only 3 drops: 7 halved with the
		// remainder dropped, and the second call adds none.
		BloodGenerate blood = new BloodGenerate(Player.GetComponent<PlayerStats>(), Player, drop, 1, 7);
		blood.generateBlood();
		blood.generateBlood();
		Run(0.2f);
		Assert.Equal(3, Count("drop(Clone)"));
	}

	/// <summary>
	/// A trigger spawner at x 10 that wakes within 40 units. It waits 0.5 s, then spawns 2 minions
	/// 0.5 s apart.
	/// </summary>
	static EnemiesSpawner Spawner (bool survival) {
		GameObject minion = Scenes.Prefab("minion");
		return Build(() => {
			GameObject go = Scenes.Obj("spawner", null, 10, 1);
			go.AddComponent<ActiveIfNear>().distanceToActive = 40;
			Scenes.Obj("Spotlight", go.transform);
			EnemiesSpawner spawner = Scenes.Box<EnemiesSpawner>(go, 2, 2, true);
			spawner.enemies = new[] { minion };
			spawner.survival = survival;
			spawner.delayedStart = 0.5f;
			spawner.delayEachSpawn = 0.5f;
			spawner.totalEnemies = 2;
			return spawner;
		});
	}

	[Fact]
	public void ThePlayerStartsTheSpawnerWhichSpawnsItsEnemiesUnderItsSpotlight () {
		Level();
		EnemiesSpawner spawner = Spawner(false);
		// With useMoveToPlacePlatforms on, the platform named jungle_moveto_place01 is moved to x
		// 3 soon after the player reaches the spawner; time 0 makes the move immediate.
		spawner.useMoveToPlacePlatforms = true;
		MoveToPlace platform = Build(() => Scenes.Obj("jungle_moveto_place01", null, 0, 5).AddComponent<MoveToPlace>());
		platform.moveTo = new Vector3(3, 0, 0);
		platform.time = 0;
		Run(0.2f);
		// Before the player arrives, the Spotlight child is inactive.
		GameObject light = spawner.transform.FindChild("Spotlight").gameObject;
		Assert.False(light.activeSelf);
		Player.transform.position = new Vector3(10, 1, 0);
		Run(0.3f);
		Assert.Equal(3, platform.transform.position.x, 1);
		Run(0.3f);
		// 0.6 s after arrival the light is on but nothing has spawned. The first minion follows
		// 0.5 s later and the second 0.5 s after that, and with totalEnemies reached the light
		// goes off.
		Assert.True(light.activeSelf);
		Assert.Empty(Spawned("minion"));
		Run(0.5f);
		Assert.Single(Spawned("minion"));
		Run(0.5f);
		Assert.Equal(2, Spawned("minion").Length);
		Assert.False(light.activeSelf);
	}

	[Fact]
	public void SurvivalKeepsSpawningAtRandomPlacesAlsoWithoutActiveIfNear () {
		Level();
		EnemiesSpawner spawner = Spawner(true);
		// Without ActiveIfNear and with a 0.1 s delay, survival mode keeps spawning past
		// totalEnemies: over 10 minions in 2 s, at more than 3 different x positions.
		Object.DestroyImmediate(spawner.GetComponent<ActiveIfNear>());
		spawner.delayEachSpawn = 0.1f;
		Run(0.2f);
		Player.transform.position = new Vector3(10, 1, 0);
		Run(2f);
		GameObject[] minions = Spawned("minion");
		Assert.True(minions.Length > 10);
		Assert.True(minions.Select(m => m.transform.position.x).Distinct().Count() > 3);
	}

	[Fact]
	public void ActiveIfNearWakesChildrenAndScriptsNearThePlayerOnly () {
		Level();
		ActiveIfNear near = Build(() => {
			// The sleeper sits at x 50 and wakes within 10 units. The player at (45, 5) is 5 away
			// and wakes its child and Rotate; at x 0 Rotate is disabled again.
			GameObject go = Scenes.Obj("sleeper", null, 50, 5);
			Scenes.Obj("child", go.transform);
			go.AddComponent<Rotate>();
			ActiveIfNear script = go.AddComponent<ActiveIfNear>();
			script.distanceToActive = 10;
			return script;
		});
		Run(0.1f);
		Assert.False(near.transform.FindChild("child").gameObject.activeSelf);
		Assert.False(near.GetComponent<Rotate>().enabled);
		Player.transform.position = new Vector3(45, 5, 0);
		Run(0.6f);
		Assert.True(near.transform.FindChild("child").gameObject.activeSelf);
		Assert.True(near.GetComponent<Rotate>().enabled);
		Player.transform.position = new Vector3(0, 1, 0);
		Run(0.6f);
		Assert.False(near.GetComponent<Rotate>().enabled);
		// With dontDisableAgain set, a second wake keeps Rotate enabled after the player leaves.
		near.dontDisableAgain = true;
		Player.transform.position = new Vector3(45, 5, 0);
		Run(0.6f);
		Player.transform.position = new Vector3(0, 1, 0);
		Run(0.6f);
		Assert.True(near.GetComponent<Rotate>().enabled);
	}
}
