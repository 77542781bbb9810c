/*
 * Builds each trap or moving-scenery script on a small physics object in a loaded level, moves the
 * player into or out of range by setting its position, advances time, and checks bodies, sounds,
 * animations and camera shake. Thing<T> is the common builder, and the Shake property reads the
 * main camera's SmoothFollow2DC intensity, which shaking traps are expected to raise. Fields such
 * as distance, speed or sounds are set after Build but before the first Run, so they are in place
 * before any simulated time passes.
 */
using UnityEngine;
using Xunit;

public class TrapTests : GameTest {
	/// <summary>
	/// The main camera's shake intensity, looked up fresh on every read.
	/// </summary>
	static float Shake => GameObject.Find("Main Camera").GetComponent<SmoothFollow2DC>().ShakeIntensity;

	/// <summary>An object with a body (kinematic unless told otherwise), a box and the script, built into the level.</summary>
	static T Thing<T> (string name, float x, float y, bool trigger = false, bool kinematic = true, float w = 1, float h = 1) where T : Component {
		// An AudioSource is always added so sounds can be checked through audio.played; width,
		// height, trigger flag and script type go to Scenes.Box.
		return Build(() => {
			GameObject go = Scenes.Obj(name, null, x, y);
			go.AddComponent<Rigidbody2D>().isKinematic = kinematic;
			go.AddComponent<AudioSource>();
			return Scenes.Box<T>(go, w, h, trigger);
		});
	}

	[Fact]
	public void AFallingRunnerDropsNearThePlayerRunsAlongTheGroundShakesTheCameraAndGoesWhenFar () {
		Level();
		FallAndRun runner = Thing<FallAndRun>("runner", 8, 0.4f);
		// A runner at x 8, near the player, falls within 0.05 s and shakes the camera; 0.1 s later
		// it runs toward −x, and once the player is 80 units away it is destroyed.
		Run(0.05f);
		Assert.False(runner.rigidbody2D.isKinematic);
		Assert.True(Shake > 0);
		Run(0.1f);
		Assert.True(runner.rigidbody2D.velocity.x < 0);
		Player.transform.position = new Vector3(80, 1, 0);
		Run(0.05f);
		Assert.False(runner);
	}

	[Fact]
	public void FromBehindARunnerDropsOnceThePlayerIsPastAndABladeRunnerRunsWithoutShaking () {
		Level();
		FallAndRun runner = Thing<FallAndRun>("runner", 5, 6);
		runner.fromBack = true;
		runner.distance = 2;
		BladeFallAndRun blade = Thing<BladeFallAndRun>("blade", 6, 0.4f);
		// fromBack with distance 2 keeps the runner at x 5 hanging while the player is still
		// before it; the blade at x 6 drops at once, and neither shakes the camera.
		Run(0.05f);
		Assert.True(runner.rigidbody2D.isKinematic);
		Assert.False(blade.rigidbody2D.isKinematic);
		Assert.Equal(0, Shake);
		Run(0.1f);
		Assert.True(blade.rigidbody2D.velocity.x < 0);
		// Moving the player to x 10, past the runner, lets it fall.
		Player.transform.position = new Vector3(10, 1, 0);
		Run(0.05f);
		Assert.False(runner.rigidbody2D.isKinematic);
	}

	[Fact]
	public void AFallingWallDropsWhenPassedAndStaysWhereItLands () {
		Level();
		FallingWall wall = Thing<FallingWall>("wall", -5, 4);
		wall.fallingSound = Scenes.Clip("thud");
		// The wall at x −5 is already behind the player and falls at once; a forced downward speed
		// of 20 lands it within 0.2 s, after which it is done, kinematic again, has shaken the
		// camera and played its sound.
		Run(0.05f);
		Assert.False(wall.rigidbody2D.isKinematic);
		wall.rigidbody2D.velocity = new Vector2(0, -20);
		Run(0.2f);
		Assert.True(wall.done);
		Assert.True(wall.rigidbody2D.isKinematic);
		Assert.True(Shake > 0);
		Assert.Contains(wall.fallingSound, wall.audio.played);
	}

	[Fact]
	public void ASpikeTrapSpringsOnceAndFadesItsCover () {
		Level();
		SpikeTrap trap = Thing<SpikeTrap>("trap", 10, 1, true);
		Animation animation = Build(() => Scenes.Obj("anitrap2", trap.transform).AddComponent<Animation>());
		animation["open"].length = 0.5f;
		SpriteRenderer cover = Build(() => Scenes.Obj("plank", Scenes.Obj("cover", trap.transform).transform).AddComponent<SpriteRenderer>());
		Run(0.05f);
		Player.transform.position = new Vector3(10, 1, 0);
		Run(0.05f);
		Assert.True(animation.IsPlaying("open"));
		// Springing fades the plank to alpha 0.15.
		Assert.Equal(0.15f, cover.color.a);
		Player.transform.position = new Vector3(0, 1, 0);
		// The open clip is 0.5 s long, so staying away for 0.6 s lets it finish before the player
		// steps back on; it is not played again, since the trap springs only once.
		Run(0.6f);
		Player.transform.position = new Vector3(10, 1, 0);
		Run(0.05f);
		Assert.False(animation.isPlaying);
	}

	[Fact]
	public void BladesSwingNearThePlayerAndSparkWithSoundOnContact () {
		Level();
		BladeSwing swing = Thing<BladeSwing>("swing", 30, 8);
		swing.gameObject.AddComponent<Animation>()["swing"].wrapMode = WrapMode.Loop;
		Run(0.1f);
		// With the player in range the swing loops; after the player moves to x −50 the clip time
		// stays below 0.05 s instead of advancing 0.5 s.
		Assert.True(swing.animation.IsPlaying("swing"));
		Player.transform.position = new Vector3(-50, 1, 0);
		Run(0.5f);
		Assert.True(swing.animation["swing"].time < 0.05f);

		BladeCollision blade = Thing<BladeCollision>("blade", 60, 1);
		blade.soundEffect = Scenes.Clip("grind");
		blade.spark = Build(() => Scenes.Obj("spark", blade.transform).AddComponent<ParticleSystem>());
		Scenes.Obj("sparkle", blade.spark.transform).AddComponent<ParticleSystem>();
		Run(0.05f);
		Assert.False(blade.spark.enableEmission);
		Player.transform.position = new Vector3(60, 1, 0);
		Run(0.05f);
		// The blade sparks and grinds only while the player touches it, and both stop when the
		// player leaves.
		Assert.True(blade.spark.enableEmission);
		Assert.True(blade.audio.isPlaying);
		Player.transform.position = new Vector3(0, 1, 0);
		Run(0.05f);
		Assert.False(blade.spark.enableEmission);
		Assert.False(blade.audio.isPlaying);
		// The sparkle child is removed to check that leaving still stops the sound without it.
		Object.DestroyImmediate(blade.spark.transform.FindChild("sparkle").gameObject);
		Player.transform.position = new Vector3(60, 1, 0);
		Run(0.05f);
		Player.transform.position = new Vector3(0, 1, 0);
		Run(0.05f);
		Assert.False(blade.audio.isPlaying);
	}

	[Fact]
	public void ABombFlashesGrowsLosesItsShellAndIsGoneAfterASecond () {
		Level();
		GameObject blast = Scenes.Prefab("blast");
		AttackBomb bomb = Build(() => {
			GameObject go = Scenes.Obj("bomb_thrown", null, 20, 5);
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<CircleCollider2D>().radius = 0.3f;
			Scenes.Obj("bomb", go.transform);
			AttackBomb script = go.AddComponent<AttackBomb>();
			script.timeToToEffect = 0.5f;
			script.impactEffect = blast;
			return script;
		});
		Run(0.52f);
		// Just past the 0.5 s fuse the collider grows to radius 1 and one blast appears; the shell
		// child is gone 0.05 s later.
		Assert.Equal(1, bomb.GetComponent<CircleCollider2D>().radius);
		Assert.Equal(1, Count("blast(Clone)"));
		Run(0.05f);
		Assert.Null(bomb.transform.FindChild("bomb"));
		Run(0.1f);
		// The blast's light exists about 0.15 s after the explosion and is removed within the next
		// 0.1 s.
		Assert.NotNull(GameObject.Find("blast(Clone)").GetComponent<Light>());
		Run(0.1f);
		Assert.Null(GameObject.Find("blast(Clone)").GetComponent<Light>());
		Run(0.85f);
		// About 1.6 s in, the bomb's collider is gone and the blast is back in Pool, inactive.
		Assert.Null(bomb.GetComponent<CircleCollider2D>());
		Assert.Equal(0, Count("blast(Clone)"));
		Assert.False(Pool.FindChild("blast(Clone)").gameObject.activeSelf);
	}

	[Fact]
	public void MovingPlatformsGoBackAndForthAndCarryThePlayer () {
		Level();
		MoveLeftAndRight platform = Thing<MoveLeftAndRight>("platform", 0, -0.5f, false, true, 4, 1);
		platform.tag = "ground";
		platform.distance = 3;
		platform.speed = 0.05f;
		MoveUpAndDown lift = Thing<MoveUpAndDown>("lift", 40, 5);
		lift.distance = 2;
		lift.speed = 0.05f;
		Run(0.1f);
		// The 4-wide ground platform under the player moves toward −x first, carrying the player
		// along at the same x.
		Assert.True(platform.transform.position.x < -0.5f);
		Assert.Equal(platform.transform.position.x, Player.transform.position.x, 0);
		Run(0.3f);
		float turn = platform.transform.position.x, carried = Player.transform.position.x;
		// It turns at x −3, its distance from the start, and then platform and player both move
		// back toward +x.
		Assert.Equal(-3, turn, 0);
		Run(0.2f);
		Assert.True(platform.transform.position.x > turn);
		Assert.True(Player.transform.position.x > carried);
		// The lift stays within its distance of 2 around y 5, with 0.1 slack, and has left its
		// start.
		Assert.InRange(lift.transform.position.y, 2.9f, 7.1f);
		Assert.NotEqual(5, lift.transform.position.y);

		MoveToPlace move = Build(() => Scenes.Obj("mover", null, 50, 5).AddComponent<MoveToPlace>());
		move.moveTo = new Vector3(55, 0, 0);
		move.time = 1;
		move.startTimer();
		Run(0.9f);
		// startTimer waits the full second before moving; the mover then jumps to x 55 but keeps
		// its own y of 5, so moveTo's y of 0 is not applied.
		Assert.Equal(50, move.transform.position.x);
		Run(0.2f);
		Assert.Equal(new Vector3(55, 5, 0), move.transform.position);
	}

	[Fact]
	public void ATippingPlatformMakesThePlayerDynamicClampsItsSpeedAndCreaks () {
		Level();
		TippingElement tip = Thing<TippingElement>("tip", 0, 0, true, false, 3, 3);
		tip.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
		tip.creeking = Scenes.Clip("creek");
		tip.allowMaxVelocity = true;
		Run(0.05f);
		// While the player touches the tipping trigger its body is dynamic; it is made kinematic
		// again once the player leaves.
		Assert.False(Player.rigidbody2D.isKinematic);
		tip.rigidbody2D.velocity = new Vector2(5, -5);
		tip.transform.localEulerAngles = new Vector3(0, 0, 20);
		Engine.Step();
		// allowMaxVelocity clamps the tilted platform's velocity from (5, −5) to (0.5, −0.5) in
		// one step, and the tilt plays the creak.
		Assert.Equal(new Vector2(0.5f, -0.5f), tip.rigidbody2D.velocity);
		Assert.Contains(tip.creeking, tip.audio.played);
		Player.transform.position = new Vector3(30, 1, 0);
		Run(0.05f);
		Assert.True(Player.rigidbody2D.isKinematic);
	}

	[Fact]
	public void ABridgeEdgeFollowsItsJointsAndABreakableOneFreesItsEndAfterItsSound () {
		Level();
		Bridge bridge = Build(() => {
			GameObject go = Scenes.Obj("bridge", null, 10, 0);
			Bridge script = go.AddComponent<Bridge>();
			script.joints = new GameObject[3];
			for (int i = 0; i < 3; i++) {
				script.joints[i] = Scenes.Obj("joint" + i, go.transform, 2 * i, 0);
				script.joints[i].AddComponent<BoxCollider2D>();
				script.joints[i].AddComponent<Rigidbody2D>().isKinematic = true;
			}
			script.breakable = true;
			script.breakableDistance = 5;
			script.breakSound = Scenes.Clip("crack");
			return script;
		});
		bridge.joints[1].transform.localPosition = new Vector3(2, -1, 0);
		Engine.Step();
		// Lowering the middle joint by 1 moves the edge collider's middle point to (2, −1), and
		// the last joint copies the rotation of the one before it.
		Assert.Equal(new Vector2(2, -1), bridge.GetComponent<EdgeCollider2D>().points[1]);
		Assert.Equal(bridge.joints[1].transform.rotation, bridge.joints[2].transform.rotation);
		Player.transform.position = new Vector3(16, 1, 0);
		Engine.Step();
		// With the player at x 16 the crack plays at once, but the first joint is only set free a
		// second later, while the last stays kinematic.
		Assert.Contains(bridge.breakSound, bridge.audio.played);
		Assert.True(bridge.joints[0].rigidbody2D.isKinematic);
		Run(1f);
		Assert.False(bridge.joints[0].rigidbody2D.isKinematic);
		Assert.True(bridge.joints[2].rigidbody2D.isKinematic);
	}

	[Fact]
	public void StayInPlaceHoldsItsPlaceWithNoSpeed () {
		Level();
		StayInPlace stay = Thing<StayInPlace>("stay", 5, 5, false, false);
		stay.rigidbody2D.velocity = new Vector2(5, 5);
		Run(0.2f);
		// A dynamic body given speed (5, 5) is expected after 0.2 s to be back at its start with
		// zero velocity.
		Assert.Equal(new Vector3(5, 5, 0), stay.transform.localPosition);
		Assert.Equal(Vector2.zero, stay.rigidbody2D.velocity);
	}

	[Fact]
	public void AStageButtonStopsSpinningAndShowsAndMovesItsTarget () {
		Level();
		StageButton button = Thing<StageButton>("button", 10, 1, true);
		button.gameObject.AddComponent<Rotate>();
		button.buttonSound = Scenes.Clip("click");
		button.buttonAction = Build(() => Scenes.Obj("door", null, 20, 5));
		MoveToPlace move = button.buttonAction.AddComponent<MoveToPlace>();
		move.moveTo = new Vector3(25, 0, 0);
		move.time = 0;
		Run(0.1f);
		// The door starts hidden and, with a MoveToPlace time of 0, reaches x 25 within 0.1 s of
		// the press.
		Assert.False(button.buttonAction.activeSelf);
		Player.transform.position = new Vector3(10, 1, 0);
		Run(0.1f);
		// Pressing shakes the camera, removes the Rotate spin, plays the click and shows the door.
		Assert.True(Shake > 0);
		Assert.Null(button.GetComponent<Rotate>());
		Assert.Contains(button.buttonSound, button.audio.played);
		Assert.True(button.buttonAction.activeSelf);
		Assert.Equal(25, button.buttonAction.transform.position.x);
	}

	[Fact]
	public void AShootableButtonIsPressedByABullet () {
		Level();
		StageButton button = Thing<StageButton>("button", 30, 8, true);
		// At (30, 8) the button is away from the player and is pressed by a shot, which shootable
		// allows.
		button.shootable = true;
		Run(0.1f);
		HitWithBullets(button.gameObject, 1);
		Run(0.05f);
		Assert.True(button.done);
	}
}
