/*
 * Builds level scripts into a freshly loaded level, advances simulated time and checks the
 * results. The scripts cover typed text, speech bubbles, modals, cutscenes, delayed sprites,
 * lifetimes, cameras, music, ads, mesh combining, sorting layers and sample enemies. Most tests
 * keep the same order: Level() first so the scene exists, Build(...) to create the objects under
 * test, then Run or Engine.Step before any assertion. Objects that are recycled rather than
 * destroyed are looked up under Pool, where they are expected to sit inactive.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class MiscTests : GameTest {
	[Fact]
	public void TypedTextShowsWholeBeforeItIsRemoved () {
		Level();
		TextAutoType typer = Build(() => {
			TextMesh text = Scenes.Text("typed", "Hello world!");
			text.gameObject.AddComponent<AudioSource>();
			TextAutoType script = text.gameObject.AddComponent<TextAutoType>();
			script.typeSound = Scenes.Clip("tick", 0.01f);
			script.removeOnceDone = true;
			return script;
		});
		TextMesh mesh = typer.GetComponent<TextMesh>();
		// Nothing is typed during the first 0.9 s and the first letter is there by 1.15 s, so
		// typing is expected to begin inside that window.
		Run(0.9f);
		Assert.Equal("", mesh.text);
		Run(0.25f);
		Assert.Equal("H", mesh.text);
		Run(2.1f);
		Assert.Equal("Hello world!", mesh.text);
		// "Hello world!" is 12 characters counting the space and the exclamation mark, so one tick
		// per character, blanks included, gives exactly 12 plays.
		Assert.Equal(12, typer.audio.played.Count);
		Run(1f);
		// With removeOnceDone set, the finished text stays for about a second and the object is
		// destroyed within the next 0.2 s; the bool checks use UnityEngine.Object's conversion,
		// which is false once the object is destroyed.
		Assert.True(typer);
		Run(0.2f);
		Assert.False(typer);
	}

	[Fact]
	public void ASpeechBubbleShowsWrappedMirroredTextOnceForAWhile () {
		Level();
		GameObject bubble = Scenes.Prefab("speech");
		Scenes.Obj("bubble", bubble.transform);
		Scenes.Text("txt", "", bubble.transform);
		SpeechTrigger speech = Build(() => {
			GameObject go = Scenes.Obj("speech_trigger", null, 10, 1);
			go.AddComponent<Rigidbody2D>();
			SpeechTrigger script = Scenes.Box<SpeechTrigger>(go, 1, 2, true);
			script.text = "hello there world";
			script.timeOut = 1;
			script.speechBubble = bubble;
			script.parentObject = Player;
			script.isLeft = true;
			return script;
		});
		// A first short run lets the trigger settle before the player is moved into its 1 × 2 box
		// at (10, 1).
		Run(0.05f);
		Player.transform.position = new Vector3(10, 1, 0);
		Run(0.05f);
		// The bubble is instantiated from the prefab as a child of Player, the object given as
		// parentObject.
		Transform shown = Player.transform.FindChild("speech(Clone)");
		// The wrapped text is expected to break after the first word, giving two lines.
		Assert.Equal("hello\nthere world", shown.FindChild("txt").GetComponent<TextMesh>().text);
		// isLeft mirrors the bubble graphic, turning it 180 degrees about y.
		Assert.Equal(180, shown.FindChild("bubble").localEulerAngles.y, 1);
		// The trigger's collider is switched off after it fires, so the bubble cannot show a
		// second time.
		Assert.False(speech.collider2D.enabled);
		// After the one-second timeOut the clone is detached from the player and sent back to Pool
		// inactive rather than destroyed.
		Run(1f);
		Assert.Null(Player.transform.FindChild("speech(Clone)"));
		Assert.False(Pool.FindChild("speech(Clone)").gameObject.activeSelf);
	}

	[Fact]
	public void AModalHidesTheControlsUntilItsCloseButtonIsTouched () {
		Level();
		Transform gui = GameObject.Find("GUI Camera").transform;
		GameObject close = Build(() => {
			GameObject modal = Scenes.Obj("GUI_Modal", gui);
			modal.AddComponent<ModalMenu>();
			return Scenes.Box<CloseModalButton>(Scenes.Obj("close", modal.transform), 1, 1).gameObject;
		});
		// One step lets ModalMenu hide the joystick and the mobile HUD before anything is
		// asserted.
		Engine.Step();
		Assert.False(gui.FindChild("Joystick").gameObject.activeSelf);
		Assert.False(gui.FindChild("gui_game_mobile").gameObject.activeSelf);
		Tap(ScreenOf(close));
		Assert.Null(GameObject.Find("GUI_Modal"));
		Assert.True(gui.FindChild("Joystick").gameObject.activeSelf);
		Assert.True(gui.FindChild("gui_game_mobile").gameObject.activeSelf);
	}

	[Fact]
	public void ACutsceneLoadsItsSceneThroughAFadeAfterItsTime () {
		Level();
		Cutscene cut = Build(() => Scenes.Obj("cutscene").AddComponent<Cutscene>());
		cut.sceneName = "menu_main";
		cut.timeOut = 1;
		// At 1.05 s the fade object exists but the scene has not changed, so the load waits for
		// the fade; the new scene is in place a second later and the fade object is gone a second
		// after that.
		Run(1.05f);
		Assert.NotNull(GameObject.Find("AutoFade"));
		Assert.Equal("level_1", Application.loadedLevelName);
		Run(1f);
		Assert.Equal("menu_main", Application.loadedLevelName);
		Run(1f);
		Assert.Null(GameObject.Find("AutoFade"));
	}

	[Fact]
	public void ASpriteAppearsAfterItsDelayScaledFromItsStartWithItsSounds () {
		Level();
		PlaceSprite sprite = Build(() => {
			PlaceSprite script = Scenes.Obj("sprite").AddComponent<PlaceSprite>();
			script.delay = 0.5f;
			script.scaleFrom = new Vector3(3, 3, 3);
			script.scaleDuration = 1;
			script.moveSound = Scenes.Clip("move");
			script.placementSound = Scenes.Clip("placed");
			return script;
		});
		// At 0.45 s the 0.5 s delay has not passed and the renderer is off; by 0.55 s it is on,
		// while the scale, starting from 3, is still above 2.5.
		Run(0.45f);
		Assert.False(sprite.renderer.enabled);
		Run(0.1f);
		Assert.True(sprite.renderer.enabled);
		Assert.True(sprite.transform.localScale.x > 2.5f);
		Run(0.2f);
		// By 0.75 s only the move sound has played; at 1.65 s, past the delay plus the one-second
		// scaling, the scale is exactly one and the placement sound has followed.
		Assert.Equal(new[] { "move" }, sprite.audio.played.Select(c => c.name));
		Run(0.9f);
		Assert.Equal(Vector3.one, sprite.transform.localScale);
		Assert.Equal(new[] { "move", "placed" }, sprite.audio.played.Select(c => c.name));
	}

	[Fact]
	public void DelayStartShowsTheRendererOrStartsTheAudioAfterItsDelay () {
		Level();
		// Neither DelayStart gets a delay, so both rely on the component's default, which the
		// checks at 2.9 s and 3.1 s place between those times; the 5 s clip is long enough to
		// still be playing at the second check.
		DelayStart[] delayed = Build(() => {
			GameObject shown = Scenes.Obj("shown");
			shown.AddComponent<SpriteRenderer>();
			GameObject heard = Scenes.Obj("heard");
			heard.AddComponent<AudioSource>().clip = Scenes.Clip("music", 5);
			heard.AddComponent<DelayStart>().isAudio = true;
			return new[] { shown.AddComponent<DelayStart>(), heard.GetComponent<DelayStart>() };
		});
		Run(2.9f);
		Assert.False(delayed[0].renderer.enabled);
		Assert.False(delayed[1].audio.isPlaying);
		Run(0.2f);
		Assert.True(delayed[0].renderer.enabled);
		Assert.True(delayed[1].audio.isPlaying);
	}

	[Fact]
	public void ObjectsGoAfterTheirDistanceOrTime () {
		Level();
		DistanceLimit moving = Build(() => {
			GameObject go = Scenes.Obj("moving");
			go.AddComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
			return go.AddComponent<DistanceLimit>();
		});
		TimeLifeLimit[] timed = Build(() => new[] { Scenes.Obj("timed").AddComponent<TimeLifeLimit>(), Scenes.Obj("random").AddComponent<TimeLifeLimit>() });
		timed[1].randomTimeAfterLimit = true;
		// The step after building fixes born as the moment both timers start from, so the frame
		// loop below can compare against it.
		Engine.Step();
		float born = Time.time;
		// At 10 units a second the mover survives 0.25 s but not 0.35 s, so its distance limit
		// lies between about 2.5 and 3.5 units of travel.
		Run(0.25f);
		Assert.True(moving);
		Run(0.1f);
		Assert.False(moving);
		// Stepping one frame at a time, the timed object must exist on every frame until TimeLimit
		// has elapsed and be gone right after.
		while (Time.time < born + timed[0].TimeLimit) {
			Assert.True(timed[0]);
			Engine.Step();
		}
		Assert.False(timed[0]);
		// The randomised one may outlive the fixed limit, but by no more than the extra two
		// seconds run here.
		Run(2f);
		Assert.False(timed[1]);
	}

	[Fact]
	public void TheCameraFollowsThePlayerWithinItsBoundsAndShakes () {
		Level();
		SmoothFollow2DC follow = GameObject.Find("Main Camera").GetComponent<SmoothFollow2DC>();
		Player.transform.position = new Vector3(20, 1, 0);
		// With the player at x 20 the camera settles two units ahead at 22; endPostion then caps
		// it at 15.
		Run(2f);
		Assert.Equal(22, follow.transform.position.x, 0);
		follow.endPostion = 15;
		Run(0.5f);
		Assert.Equal(15, follow.transform.position.x, 1);
		follow.DoShakeBig();
		Run(0.1f);
		// Right after DoShakeBig the intensity lies between 0.01 and 0.45 while y stays at 5, and
		// the viewport still covers the whole screen at the default size.
		Assert.InRange(follow.ShakeIntensity, 0.01f, 0.45f);
		Assert.Equal(5, follow.transform.position.y, 3);
		Assert.Equal(new Rect(0, 0, 1, 1), follow.GetComponent<Camera>().rect);
		// Time is halved for half a second; once it is back to 1, the camera settles at the
		// player's y of 1 plus extraYValue 2.
		follow.followY = true;
		follow.extraYValue = 2;
		Time.timeScale = 0.5f;
		Run(0.5f);
		Time.timeScale = 1;
		Run(2f);
		Assert.Equal(3, follow.transform.position.y, 1);

		// 1024 × 768 is 4:3; a viewport 0.75 high with 0.125 bars above and below leaves 1024 ×
		// 576 pixels, a 16:9 view, for both cameras.
		Engine.SetScreen(1024, 768);
		Level();
		foreach (string camera in new[] { "Main Camera", "GUI Camera" }) {
			Rect rect = GameObject.Find(camera).GetComponent<Camera>().rect;
			Assert.Equal(0.125f, rect.y, 3);
			Assert.Equal(0.75f, rect.height, 3);
		}
		Run(0.5f);
		// The jump tap must still land on the button through the letterboxed GUI camera.
		Tap(ScreenOf(GameObject.Find("btn_jump")));
		Assert.True(Player.GetComponent<APCharacterMotor>().m_velocity.y > 0);
	}

	[Fact]
	public void TheLevelCameraFollowsXAndZoomingZoomsWhenThePlayerEnters () {
		Level();
		SmoothFollow2DC_LEVEL follow = Build(() => {
			GameObject go = Scenes.Obj("level_camera", null, 0, 4);
			go.AddComponent<Camera>();
			return go.AddComponent<SmoothFollow2DC_LEVEL>();
		});
		follow.target = Player;
		Zooming zoom = Build(() => {
			GameObject go = Scenes.Obj("zoom", null, 10, 1);
			Zooming script = Scenes.Box<Zooming>(go, 1, 2, true);
			script.cam = follow.GetComponent<Camera>();
			script.zoomTo = 55.5f;
			script.zoomSpeed = 1;
			return script;
		});
		Player.transform.position = new Vector3(10, 1, 0);
		Run(0.2f);
		// The level camera keeps its own y of 4 and takes only the player's x of 10; the zoom's
		// field of view is expected to be reached exactly within 0.2 s.
		Assert.Equal(new Vector3(10, 4, 0), follow.transform.position);
		Assert.Equal(55.5f, follow.GetComponent<Camera>().fieldOfView);
	}

	[Fact]
	public void OneBackgroundMusicIsKeptAcrossLoads () {
		// The scene holds two objects tagged audio, ambient and background music, so loading it
		// twice leaves the music script a duplicate to deal with.
		Engine.AddScene("music_1", () => {
			Scenes.Level();
			Scenes.Obj("audio_ambient", null, 0, 0, "audio");
			GameObject music = Scenes.Obj("audio_bg_music", null, 0, 0, "audio");
			music.AddComponent<AudioSource>();
			music.AddComponent<MusicBetweenScenes>();
		});
		Engine.LoadLevel("music_1");
		GameObject kept = GameObject.Find("audio_bg_music");
		Engine.LoadLevel("music_1");
		Engine.Step();
		// After the second load and a step, the tag search must return only the first music
		// object; neither the new music copy nor the reloaded ambient object may remain.
		Assert.Same(kept, Assert.Single(GameObject.FindGameObjectsWithTag("audio")));
	}

	[Fact]
	public void AdsShowTheBannerOnceLoadedAndLaterScenesReuseItHidden () {
		Level();
		AdvertisementManager shown = Build(() => Scenes.Obj("ads").AddComponent<AdvertisementManager>());
		shown.enabled = true;
		// The first step creates the shared static bannerView without showing it; it is shown one
		// step later.
		Engine.Step();
		BannerView banner = AdvertisementManager.bannerView;
		Assert.False(banner.IsShown);
		Engine.Step();
		Assert.True(banner.IsShown);
		// In a fresh level a new manager must reuse the same static banner and hide it.
		Level();
		Build(() => Scenes.Obj("ads").AddComponent<AdvertisementManager>());
		Run(0.1f);
		Assert.Same(banner, AdvertisementManager.bannerView);
		Assert.False(banner.IsShown);
	}

	/// <summary>
	/// Three vertices, vertex 0 bound to bone 0 and the other two to bone 1; without uv arguments
	/// the uv array is three zero vectors, matching the vertex count.
	/// </summary>
	static Mesh Triangle (params Vector2[] uv) => new Mesh {
		vertices = new[] { Vector3.zero, Vector3.right, Vector3.up },
		uv = uv.Length > 0 ? uv : new Vector2[3],
		boneWeights = new[] { new BoneWeight { boneIndex0 = 0 }, new BoneWeight { boneIndex0 = 1 }, new BoneWeight { boneIndex0 = 1 } } };

	[Fact]
	public void CombineChildMeshesMergesTheChildrenIntoItsOwnMesh () {
		Level();
		GameObject parent = Scenes.Obj("combined");
		Build(() => {
			parent.AddComponent<CombineChildMeshes>();
			parent.GetComponent<MeshFilter>().mesh = Triangle();
			Scenes.Obj("part", parent.transform, 5, 0).AddComponent<MeshFilter>().mesh = Triangle();
			return parent;
		});
		Engine.Step();
		Mesh mesh = parent.GetComponent<MeshFilter>().mesh;
		// Parent and child give three vertices each; vertex 4 is the child's (1, 0, 0) shifted by
		// its x of 5 to (6, 0, 0).
		Assert.Equal(6, mesh.vertexCount);
		Assert.Equal(new Vector3(6, 0, 0), mesh.vertices[4]);
		// After merging, the child is deactivated while the parent stays active.
		Assert.True(parent.activeSelf);
		Assert.False(parent.transform.FindChild("part").gameObject.activeSelf);
	}

	[Fact]
	public void SkinnedMeshCombinerShiftsBonesAndPacksTheTexturesIntoAnAtlas () {
		Level();
		GameObject root = Scenes.Obj("skinned", null, 3, 0);
		for (int i = 0; i < 2; i++) {
			SkinnedMeshRenderer part = Scenes.Obj("part" + i, root.transform).AddComponent<SkinnedMeshRenderer>();
			part.sharedMesh = Triangle(Vector2.zero, Vector2.right, Vector2.up);
			part.bones = new[] { Scenes.Obj("bone", part.transform).transform, Scenes.Obj("bone", part.transform).transform };
			part.material = new Material(Shader.Find("Mobile/Diffuse")) { mainTexture = new Texture2D(64, 64) };
		}
		Build(() => root.AddComponent<SkinnedMeshCombiner>());
		Engine.Step();
		SkinnedMeshRenderer combined = root.GetComponent<SkinnedMeshRenderer>();
		// Two parts with two bones each give four bones and four bind poses; the first bind pose
		// keeps the origin at the origin although root sits at x 3.
		Assert.Equal(4, combined.bones.Length);
		Assert.Equal(4, combined.sharedMesh.bindposes.Length);
		Assert.Equal(Vector3.zero, combined.sharedMesh.bindposes[0].MultiplyPoint(Vector3.zero));
		// The second part's bone indices are shifted by the first part's two bones, turning 0, 1,
		// 1 into 2, 3, 3.
		Assert.Equal(new[] { 0, 1, 1, 2, 3, 3 }, combined.sharedMesh.boneWeights.Select(w => w.boneIndex0));
		// The two 64 × 64 textures are packed side by side, halving each part's u range and
		// offsetting the second by 0.5: part one's (1, 0) becomes 0.5, part two's (0, 0) and (1,
		// 0) become 0.5 and 1.
		Assert.Equal(0.5f, combined.sharedMesh.uv[1].x);
		Assert.Equal(0.5f, combined.sharedMesh.uv[3].x);
		Assert.Equal(1f, combined.sharedMesh.uv[4].x);
		Assert.Equal(0, root.transform.childCount);
	}

	[Fact]
	public void ASpriteTakesItsParentsSortingLayer () {
		Level();
		GameObject parent = Scenes.Obj("parent");
		parent.AddComponent<SpriteRenderer>().sortingLayerID = 3;
		SetOrderingLayer child = Build(() => {
			GameObject go = Scenes.Obj("child", parent.transform);
			go.AddComponent<SpriteRenderer>();
			return go.AddComponent<SetOrderingLayer>();
		});
		Engine.Step();
		Assert.Equal(3, child.renderer.sortingLayerID);
	}

	[Fact]
	public void TheSampleDoorOpensOnceEveryBlobIsDeadFromMeleeHits () {
		JoystickLevel();
		APSampleBlob[] blobs = Build(() => new[] { Scenes.Obj("blob1", null, 1, 1).AddComponent<APSampleBlob>(), Scenes.Obj("blob2", null, 2, 1).AddComponent<APSampleBlob>(), Scenes.Obj("blob_far", null, 9, 1).AddComponent<APSampleBlob>() });
		Animator door = Build(() => {
			GameObject go = Scenes.Obj("door", null, 5, 3);
			go.AddComponent<Animator>();
			go.AddComponent<APSampleDoor>().m_blobs = blobs.Take(2).ToArray();
			return go.GetComponent<Animator>();
		});
		GameObject attack = GameObject.Find("btn_attack");
		// Only the first two blobs are linked to the door; two attack taps are needed before it
		// lifts, and the blob at x 9 is out of reach and stays alive.
		Tap(ScreenOf(attack));
		Assert.Empty(door.GetCurrentAnimationClipState(0));
		Tap(ScreenOf(attack));
		Assert.Equal("liftdoorup", door.GetCurrentAnimationClipState(0)[0].clip.name);
		Assert.False(blobs[2].IsDead());
	}

	[Fact]
	public void FallingToTheMinimumHeightRestartsTheScene () {
		Level();
		APSampleRestartOnDie restart = Build(() => Scenes.Obj("faller", null, 0, -50).AddComponent<APSampleRestartOnDie>());
		// At y −50 the object still exists; at −100 it is destroyed and level_1 is loaded again,
		// so the minimum height lies between the two.
		Run(0.05f);
		Assert.True(restart);
		restart.transform.position = new Vector3(0, -100, 0);
		Run(0.05f);
		Assert.False(restart);
		Assert.Equal("level_1", Application.loadedLevelName);
	}
}
