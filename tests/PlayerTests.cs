/*
 * Drives the player through mouse clicks, on-screen buttons, the joystick and direct calls, then
 * checks the gun, bullets, hearts, ropes, chains and animation events in a loaded level. Helpers
 * at the top reach into the character rig by full transform path, collect bullets from Pool by
 * clone name, and build gun pickups and ropes. Tests combine these with the shared Level, Run, Tap
 * and Engine controls. Timed assertions depend on Run advancing simulated time, so the order of
 * Run calls and position changes in each test is part of what it checks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest {
	/// <summary>
	/// Full rig path to the gun under the right hand; FindChild returns null if any segment is
	/// renamed, and the .gameObject access then throws.
	/// </summary>
	static GameObject Gun (string part) => Player.transform.FindChild("Render/Character/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand/Player_Gun01/" + part).gameObject;
	static Transform Arm (string side) => Player.transform.FindChild("Render/Character/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:" + side + "Shoulder/mixamorig:" + side + "Arm");
	/// <summary>
	/// Every direct child of Pool named bullet(Clone), whether active or not.
	/// </summary>
	static GameObject[] Bullets => Pool.Cast<Transform>().Where(t => t.name == "bullet(Clone)").Select(t => t.gameObject).ToArray();

	/// <summary>
	/// Holds the left button at (900, 400) for one step, then leaves it released for whatever steps
	/// next.
	/// </summary>
	static void Click () {
		Engine.SetMouse(new Vector3(900, 400), true);
		Engine.Step();
		Engine.SetMouse(new Vector3(900, 400), false);
	}

	[Fact]
	public void AClickShootsABulletFromTheMuzzleWithTheEffectShownBriefly () {
		Level();
		Run(0.1f);
		Click();
		GameObject bullet = Assert.Single(Bullets);
		// The bullet appears near the muzzle at x about 1.8 moving right; the muzzle flash is
		// shown at once and hidden within 0.1 s, by which time the bullet has passed x 2.
		Assert.Equal(1.8f, bullet.transform.position.x, 0);
		Assert.True(bullet.rigidbody2D.velocity.x > 0);
		Assert.True(Gun("effect_gun_single").activeSelf);
		Run(0.1f);
		Assert.False(Gun("effect_gun_single").activeSelf);
		Assert.True(bullet.transform.position.x > 2);
	}

	[Fact]
	public void ShootingInTheAirSlowsTimeUntilTheLanding () {
		Level();
		Run(0.1f);
		// Lifting the player to y 3 and stepping once makes it airborne before the shot, so the
		// click halves timeScale; a second later it has landed and time is normal again.
		Player.transform.position = new Vector3(0, 3, 0);
		Engine.Step();
		Click();
		Assert.Equal(0.5f, Time.timeScale);
		Run(1f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheMouseAimsTheRightArm () {
		Level();
		Engine.SetMouse(new Vector3(600, 300), false);
		Engine.Step();
		// A mouse at (600, 300) is expected to turn the right arm to 60 degrees about y.
		Assert.Equal(60, Arm("Right").localEulerAngles.y, 1);
	}

	[Fact]
	public void AJoystickAimsTheArmAndACentredStickTurnsBoth () {
		JoystickLevel();
		Vector3 stick = ScreenOf(GameObject.Find("Joystick"));
		float right = Arm("Right").localEulerAngles.y, left = Arm("Left").localEulerAngles.y;
		// A centred stick still moves the arms on the first step: the right arm by −6 degrees,
		// written as +354 to stay within 0–360, and the left by +6.
		Engine.Step();
		Assert.Equal((right + 354) % 360, Arm("Right").localEulerAngles.y, 1);
		Assert.Equal((left + 6) % 360, Arm("Left").localEulerAngles.y, 1);
		Engine.SetMouse(stick, true);
		Engine.Step();
		// Pressing on the stick and dragging 30 pixels up aims the right arm to 330 degrees.
		Engine.SetMouse(stick + new Vector3(0, 30), true);
		Engine.Step();
		Assert.Equal(330, Arm("Right").localEulerAngles.y, 1);
	}

	/// <summary>
	/// Builds a kinematic pickup at (x, 1) with a child named gun and a 1 × 1 trigger.
	/// </summary>
	static PlayerGunPickup Pickup (float x, string gun) {
		return Build(() => {
			GameObject pickup = Scenes.Obj("pickup_" + gun, null, x, 1);
			pickup.AddComponent<Rigidbody2D>().isKinematic = true;
			Scenes.Obj("gun", pickup.transform);
			PlayerGunPickup script = Scenes.Box<PlayerGunPickup>(pickup, 1, 1, true);
			script.single = false;
			// gun must exactly name a public field of PlayerGunPickup, such as Bazooka or Spread;
			// GetField returns null for any other name and SetValue then throws.
			typeof(PlayerGunPickup).GetField(gun).SetValue(script, true);
			return script;
		});
	}

	[Fact]
	public void PickupsSwitchTheGunAndAmmoThenItFallsBackToTheSingleGun () {
		Level();
		PlayerGun gun = Player.GetComponent<PlayerGun>();
		TextMesh counter = gun._gui_bulletsleft_textmesh;
		Assert.False(counter.gameObject.activeSelf);
		Pickup(5, "Bazooka");
		Player.transform.position = new Vector3(5, 1, 0);
		Run(0.05f);
		Assert.True(Gun("gun_bazooka").activeSelf);
		Assert.False(Gun("gun_single").activeSelf);
		Assert.True(Gun("effect_gun_bazooka").GetComponent<ParticleSystem>().playOnAwake);
		// The bazooka swaps the visible gun, makes its effect play on awake, sets damage 5 and
		// shows a counter of 30.
		Assert.Equal(5, gun.bulletDamage);
		Assert.Equal("30", counter.text);
		Assert.True(counter.gameObject.activeSelf);

		Pickup(10, "Spread");
		Player.transform.position = new Vector3(10, 1, 0);
		Run(0.05f);
		Assert.Equal(5, gun.bulletAmountPerShot);
		Click();
		Run(0.1f);
		Assert.Equal(5, Bullets.Length);
		// A spread shot fires five bullets 4 degrees apart, from −8 to 8; each angle comes from
		// the velocity through Atan2 and is rounded and sorted before comparing.
		Assert.Equal(new[] { -8, -4, 0, 4, 8 }, Bullets.Select(b => (int)System.Math.Round(System.Math.Atan2(b.rigidbody2D.velocity.y, b.rigidbody2D.velocity.x) * 180 / System.Math.PI)).OrderBy(a => a));
		// Five bullets spent leaving 95 means the spread pickup gives 100.
		Assert.Equal("95", counter.text);

		// With one bullet left, the next click empties the gun, which falls back to the single gun
		// firing one bullet, with the counter hidden.
		gun.totalBullets = 1;
		Run(0.1f);
		Click();
		Run(0.1f);
		Assert.True(Game_State.player_gun_single);
		Assert.True(Gun("gun_single").activeSelf);
		Assert.False(Gun("gun_spread").activeSelf);
		Assert.False(counter.gameObject.activeSelf);
		Assert.Equal(1, gun.bulletAmountPerShot);
		// Instantiate remaps references that point inside the copied hierarchy, so getting the
		// same TextMesh back shows the counter lives outside Player.
		Assert.Same(counter, ((GameObject)Object.Instantiate(Player)).GetComponent<PlayerGun>()._gui_bulletsleft_textmesh);
	}

	[Fact]
	public void ABulletThatHitsStopsHidesLeavesAnImpactAndGoes () {
		Level();
		GameObject wall = Scenes.Obj("wall", null, 5, 1);
		wall.AddComponent<BoxCollider2D>();
		HitWithBullets(wall, 1);
		GameObject bullet = Assert.Single(Bullets);
		// On impact the bullet stays in Pool with its collider off and scale zero, and one impact
		// effect is spawned; 0.35 s later the bullet is gone and the impact sits inactive in Pool.
		Assert.False(bullet.collider2D.enabled);
		Assert.Equal(Vector3.zero, bullet.transform.localScale);
		Assert.Equal(1, Pool.Cast<Transform>().Count(t => t.name == "bullet_impact(Clone)"));
		Run(0.35f);
		Assert.Empty(Bullets);
		Assert.False(Pool.FindChild("bullet_impact(Clone)").gameObject.activeSelf);
	}

	[Fact]
	public void OnScreenButtonsJumpGlideAndShoot () {
		JoystickLevel();
		Run(0.2f);
		Tap(ScreenOf(GameObject.Find("btn_shoot")));
		Assert.Single(Bullets);
		Tap(ScreenOf(GameObject.Find("btn_jump")));
		Assert.True(Player.GetComponent<APCharacterMotor>().m_velocity.y > 0);
		Run(0.5f);
		Tap(ScreenOf(GameObject.Find("btn_glide")));
		Run(0.1f);
		// Half a second into the jump, gliding holds the fall at about −2 units per second.
		Assert.Equal(-2, Player.GetComponent<APCharacterMotor>().m_velocity.y, 1);
		Assert.Equal(Vector3.zero, Gun("gun_single").transform.parent.localPosition);
	}

	[Fact]
	public void TouchingAnEnemyPushesItAwayAndCostsAHeartThenGivesTimeWithoutHarm () {
		Level();
		PlayerStats stats = Player.GetComponent<PlayerStats>();
		Run(1.6f);
		GameObject enemy = GameObject.Find("enemy_1");
		enemy.transform.position = new Vector3(0.9f, 1, 0);
		Run(0.05f);
		// Contact costs one of three hearts, pushes the enemy toward +x without hiding its body,
		// and turns on godmode.
		Assert.Equal(2, Hearts);
		Assert.True(enemy.rigidbody2D.velocity.x > 0);
		Assert.True(enemy.transform.FindChild("enemy_body").gameObject.activeSelf);
		Assert.True(Game_State.player_powerup_godmode);
		Run(0.3f);
		// enemy_3 placed on the player 0.35 s after the hit does no harm; godmode has ended by
		// 1.85 s after the hit, and addHeart restores the third heart.
		GameObject.Find("enemy_3").transform.position = Player.transform.position;
		Run(0.05f);
		Assert.Equal(2, Hearts);
		Run(1.5f);
		Assert.False(Game_State.player_powerup_godmode);
		stats.addHeart();
		Assert.Equal(3, Hearts);
	}

	[Fact]
	public void TheLastHeartKillsThePlayerAndReloadsTheLevel () {
		Level();
		PlayerStats stats = Player.GetComponent<PlayerStats>();
		GameObject player = Player;
		// Each 1.6 s wait lets the protection after a lost heart run out, so every loseHeart
		// counts.
		for (int i = 0; i < 2; i++) {
			stats.loseHeart();
			Run(1.6f);
		}
		Assert.False(Game_State.player_dead);
		stats.loseHeart();
		Assert.True(Game_State.player_dead);
		Assert.Equal(0, Hearts);
		// One step after death hides the model, disables control, freezes the body, spawns one
		// blood effect and hides the HUD.
		Engine.Step();
		Assert.False(player.transform.FindChild("Render").gameObject.activeSelf);
		Assert.False(player.GetComponent<APCharacterController>().enabled);
		Assert.True(player.rigidbody2D.isKinematic);
		Assert.Equal(1, Pool.Cast<Transform>().Count(t => t.name == "blood(Clone)"));
		Assert.False(GameObject.Find("GUI Camera").transform.FindChild("gui_game_mobile").gameObject.activeSelf);
		// The reload happens between 3.9 s and 4.1 s after death: Player is still the old object
		// before and a new one after.
		Run(3.9f);
		Assert.Same(player, Player);
		Run(0.2f);
		Assert.NotSame(player, Player);
	}

	/// <summary>
	/// Holder at (10, 12) with the grab marker and the rope as children; the rope targets an end at
	/// (10, 2). This Engine.Build takes an action, so the script is handed out through the captured
	/// local.
	/// </summary>
	static Rope22D Rope (out GameObject grab) {
		GameObject holder = Scenes.Obj("rope_holder", null, 10, 12);
		grab = Scenes.Obj("rope_grab", holder.transform);
		grab.AddComponent<APRope>();
		GameObject rope = Scenes.Obj("rope", holder.transform);
		Transform end = Scenes.Obj("rope_end", null, 10, 2).transform;
		Rope22D script = null;
		Engine.Build(() => {
			rope.AddComponent<Rope22D>().target = end;
			script = rope.GetComponent<Rope22D>();
		});
		return script;
	}

	[Fact]
	public void ARopeBuildsItsJointsAndItsLineFollowsThem () {
		Level();
		Rope22D rope = Rope(out _);
		// The ten units from y 12 down to 2 are split into four gaps of 2.5, so the five joints,
		// all children of the rope, sit at 12, 9.5, 7, 4.5 and 2.
		Assert.Equal(5, rope.joints.Length);
		Assert.Equal(5, rope.transform.childCount);
		Assert.Equal(9.5f, rope.joints[1].transform.position.y, 1);
		rope.joints[2].transform.position = new Vector3(12, 7, 0);
		// After joint 2 is moved and a step runs, the line's positions follow the joints, the last
		// one at the end point.
		Engine.Step();
		LineRenderer line = rope.GetComponent<LineRenderer>();
		Assert.Equal(5, line.positions.Count);
		Assert.Equal(new Vector3(12, 7, 0), line.positions[2]);
		Assert.Equal(new Vector3(10, 2, 0), line.positions[4]);
	}

	[Fact]
	public void ThePlayerGrabsARopePieceAndLetsGoWhenLeavingIt () {
		Level();
		Rope22D rope = Rope(out GameObject grab);
		Engine.Step();
		// The grab marker starts hidden, is shown on the joint the player touches, and is hidden
		// again once the player is far away.
		Assert.False(grab.activeSelf);
		Vector3 piece = rope.joints[2].transform.position;
		Player.transform.position = piece;
		Run(0.03f);
		Assert.True(grab.activeSelf);
		Assert.Equal(rope.joints[2], grab.GetComponent<APRope>().ropePiece);
		Assert.Equal(piece, grab.transform.position);
		Player.transform.position = new Vector3(30, 1, 0);
		Run(0.03f);
		Assert.False(grab.activeSelf);
	}

	[Fact]
	public void ThePlayerHangsOnALinkSwingsItAndJumpsOffKeepingTheRopeOffAWhile () {
		Level();
		Transform[] links = Build(() => {
			Transform chain = Scenes.Obj("chain", null, 20, 12).transform;
			return Enumerable.Range(0, 4).Select(i => {
				// Four trigger links tagged rope2D hang 3 units apart below (20, 12).
				GameObject link = Scenes.Obj("link" + i, chain, 0, -3 * i, "rope2D");
				link.AddComponent<Rigidbody2D>();
				link.AddComponent<CircleCollider2D>().isTrigger = true;
				return link.transform;
			}).ToArray();
		});
		// Holding right on link 2 parents the player to it, snaps the player within 0.01 of it,
		// pushes the link toward +x and turns on the custom animation.
		Player.transform.position = links[2].position;
		Engine.SetAxis("Horizontal", 1);
		Run(0.2f);
		Assert.Same(links[2], Player.transform.parent);
		Assert.True(Vector3.Distance(links[2].position, Player.transform.position) < 0.01f);
		Assert.True(links[2].rigidbody2D.velocity.x > 0);
		Assert.True(Player.GetComponent<APCharacterController>().playCustomAnimation);

		Engine.SetAxis("Horizontal", 0);
		// Jumping off unparents the player with upward speed over 15 and switches off the chain's
		// collider, checked on link 0.
		Tap(ScreenOf(GameObject.Find("btn_jump")));
		Assert.Null(Player.transform.parent);
		APCharacterMotor motor = Player.GetComponent<APCharacterMotor>();
		Assert.True(motor.m_velocity.y > 15);
		Assert.False(links[0].collider2D.enabled);
		float exitSpeed = motor.m_velocity.x, x = Player.transform.position.x;
		Assert.True(exitSpeed > 1);
		float t = Time.time;
		Run(0.4f);
		float travelled = Player.transform.position.x - x, time = Time.time - t;
		// In the air the horizontal speed stays at the exit speed: the distance covered over 0.4 s
		// lies within one fixed step of exitSpeed times the elapsed time.
		Assert.InRange(travelled, exitSpeed * (time - Time.fixedDeltaTime), exitSpeed * (time + Time.fixedDeltaTime));
		Run(0.6f);
		// The first chain's collider is back on about a second after the jump.
		Assert.True(links[0].collider2D.enabled);

		Transform other = Build(() => {
			GameObject link = Scenes.Obj("other_link", Scenes.Obj("other_chain", null, 40, 12).transform, 0, 0, "rope2D");
			link.AddComponent<Rigidbody2D>();
			link.AddComponent<CircleCollider2D>().isTrigger = true;
			return link.transform;
		});
		// While the first chain is switched off after a jump, a different chain can still be
		// grabbed.
		Player.transform.position = links[1].position;
		Run(0.1f);
		Tap(ScreenOf(GameObject.Find("btn_jump")));
		Player.transform.position = other.position;
		Run(0.1f);
		Assert.Same(other, Player.transform.parent);
		Run(1f);
		Assert.True(links[0].collider2D.enabled);
	}

	[Fact]
	public void AnimationEventsPlayWalkAndJumpSoundsAndTheStandAnimation () {
		Level();
		PlayerAnimationEvents events = Player.GetComponentsInChildren<PlayerAnimationEvents>()[0];
		events.audio_walk = Scenes.Clip("walk", 0.01f);
		events.audio_jump = Scenes.Clip("jump", 0.01f);
		// Walk and three jump events follow each other after 0.03, 0.05 and 0.1 s with 0.01 s
		// clips; only two of the three jumps are expected to be heard.
		events.walk(null);
		Run(0.03f);
		events.jump(null);
		Run(0.05f);
		events.jump(null);
		Run(0.1f);
		events.jump(null);
		Assert.Equal(new[] { "walk", "jump", "jump" }, events.audio.played.Select(c => c.name));
		// startNormalAnimations puts the character's Animator on the Stand clip.
		events.startNormalAnimations();
		Assert.Equal("Stand", Player.transform.FindChild("Render/Character").GetComponent<Animator>().GetCurrentAnimationClipState(0)[0].clip.name);
	}
}
