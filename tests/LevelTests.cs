/*
 * Covers the flow around a level: the preloader, the level-start countdown, score and heart
 * bookkeeping, saved unlocks, the level-select carousel, falls, checkpoints, the rewind,
 * leaderboard reports and the preview timer. Most tests call Level() and drive time with Run. Some
 * register their own scene with Engine.AddScene and load it by name. Game_State and Game_Data are
 * read through static members, so tests set fields such as current_level before loading the scene
 * that reads them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
	/// <summary>
	/// Text of the TextMesh on the named object.
	/// </summary>
	static string Text (string name) => GameObject.Find(name).GetComponent<TextMesh>().text;

	[Fact]
	public void PreloaderNamesTheLevelShowsProgressAndLoadsIt () {
		Engine.LoadLevel("preloader");
		Engine.Step();
		Assert.Equal("Jungle", Text("LevelName"));
		// The preloader shows 99% after 0.6 s and has loaded level_1 by 1.1 s; level 1 leaves
		// forceSlide off.
		Run(0.6f);
		Assert.Equal("99%", Text("ProgressStatus"));
		Run(0.5f);
		Assert.Equal("level_1", Application.loadedLevelName);
		Assert.False(APCharacterController.forceSlide);
	}

	[Fact]
	public void SurvivalAndLevelsNotInTheBuildGoToTheMenuThroughAutoFade () {
		// The survival level id makes the preloader show Survival and set Game_State.survival. By
		// 3.1 s an AutoFade object exists while preloader is still loaded. 0.5 s later menu_main
		// is loaded, and 0.5 s after that AutoFade is gone.
		Game_State.current_level = Game_Data.data_level_survival;
		Engine.LoadLevel("preloader");
		Engine.Step();
		Assert.Equal("Survival", Text("LevelName"));
		Assert.True(Game_State.survival);
		Run(3.1f);
		Assert.NotNull(GameObject.Find("AutoFade"));
		Assert.Equal("preloader", Application.loadedLevelName);
		Run(0.5f);
		Assert.Equal("menu_main", Application.loadedLevelName);
		Run(0.5f);
		Assert.Null(GameObject.Find("AutoFade"));
	}

	[Fact]
	public void LevelFourIsSnowAndForcesTheSlide () {
		Game_State.current_level = 4;
		Engine.LoadLevel("preloader");
		Engine.Step();
		Assert.Equal("Snow", Text("LevelName"));
		Assert.True(APCharacterController.forceSlide);
	}

	[Fact]
	public void LevelStartShowsGoThenHidesItAndReadsTheLevelFromTheSceneName () {
		// current_level is set to 3 first, yet the level start reads 1 from the scene name. The
		// saved data_level_02 value is loaded into Game_Data.
		Game_State.current_level = 3;
		PlayerPrefs.SetInt("data_level_02", 1);
		Level();
		Engine.Step();
		TextMesh countdown = GameObject.Find("countdown").GetComponent<TextMesh>();
		Assert.Equal("GO!", countdown.text);
		Assert.Equal(1, Game_State.current_level);
		Assert.Equal(1, Game_Data.data_level_02);
		// GO! shows on the first frame and is hidden by 1 s.
		Run(1f);
		Assert.False(countdown.gameObject.activeSelf);
	}

	[Fact]
	public void KillsCountScoreGiveHeartsBackAndMultiKillsSound () {
		Level();
		Game_InGame_Manager manager = GameObject.Find("_stage_scripts").GetComponent<Game_InGame_Manager>();
		// With scoreToHeart 100, two 60-point kills make 120 and give back the heart lost before.
		// kill2 plays on the second kill, not the first. After 3.1 s another kill does not play it
		// again, so it was played exactly once.
		manager.scoreToHeart = 100;
		manager.kill2 = Scenes.Clip("kill2");
		Player.GetComponent<PlayerStats>().loseHeart();
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Player_Heart").Length);
		manager.enemy_killed(60);
		Assert.DoesNotContain(manager.kill2, manager.audio.played);
		manager.enemy_killed(60);
		Assert.Equal(2, Game_InGame_Manager.enemy_kill_count);
		Assert.Equal(120, Game_Data.data_stage_score);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Player_Heart").Length);
		Assert.Contains(manager.kill2, manager.audio.played);
		Run(3.1f);
		manager.enemy_killed(10);
		Assert.Single(manager.audio.played, manager.kill2);
	}

	[Fact]
	public void ProgressUnlocksTheNextLevelAndLastsToTheNextStart () {
		Level();
		// Completing level 2 unlocks level 3. Clearing it in memory and reading the data back
		// after Engine.Reset gives 1 again, so the unlock was saved, while data_level_02 stays 0.
		Game_Data.setLevelCompleteAndNextLevelAvailable(2);
		Assert.Equal(1, Game_Data.data_level_03);
		Game_Data.data_level_03 = 0;
		Engine.Reset();
		Game_Data.getData();
		Assert.Equal(1, Game_Data.data_level_03);
		Assert.Equal(0, Game_Data.data_level_02);

		// saveDataForceUnlockedLevels saves data_level_02 as 1 in the prefs.
		Game_Data.saveDataForceUnlockedLevels();
		Engine.Reset();
		Assert.Equal(1, PlayerPrefs.GetInt("data_level_02"));

		// Scenes are registered again after the reset, before Level. stage_complete then saves
		// data_level_05, which was set only in memory.
		Scenes.Register();
		Level();
		Game_Data.data_level_05 = 1;
		GameObject.Find("_stage_scripts").GetComponent<Game_InGame_Manager>().stage_complete();
		Engine.Reset();
		Assert.Equal(1, PlayerPrefs.GetInt("data_level_05"));
	}

	[Fact]
	public void SwipesMoveTheCarouselWithinItsLevelsAndTurnOnTheCurrentCollider () {
		Level();
		GameObject[] levels = Enumerable.Range(0, 3).Select(i => {
			GameObject level = Scenes.Obj("stage" + i);
			level.AddComponent<BoxCollider>();
			return level;
		}).ToArray();
		LevelSelection carousel = Build(() => Scenes.Obj("carousel").AddComponent<LevelSelection>());
		carousel.levels = levels;
		// A 200 px leftward drag moves the carousel to x -23, the second level, and enables only
		// that level's collider.
		Drag(new Vector3(800, 300), new Vector3(600, 300));
		Run(1f);
		Assert.Equal(-23, Mathf.RoundToInt(carousel.transform.position.x));
		Assert.False(levels[0].collider.enabled);
		Assert.True(levels[1].collider.enabled);

		// Two rightward drags stop at the first level, x 0, and a third is not needed to see it
		// held there.
		Drag(new Vector3(600, 300), new Vector3(800, 300));
		Run(1f);
		Drag(new Vector3(600, 300), new Vector3(800, 300));
		Run(1f);
		Assert.Equal(0, Mathf.RoundToInt(carousel.transform.position.x));
		Assert.True(levels[0].collider.enabled);
		Assert.False(levels[1].collider.enabled);

		// A 10 px drag leaves the carousel where it is.
		Drag(new Vector3(800, 300), new Vector3(790, 300));
		Run(1f);
		Assert.Equal(0, Mathf.RoundToInt(carousel.transform.position.x));
	}

	[Fact]
	public void FallingBelowTheCameraReloadsLevelOne () {
		Level();
		GameObject first = Player;
		// On level 1 a fall to y -20 reloads level_1 within 0.05 s, with a new player object above
		// y 0.
		first.transform.position = new Vector3(0, -20, 0);
		Run(0.05f);
		Assert.Equal("level_1", Application.loadedLevelName);
		Assert.NotSame(first, Player);
		Assert.True(Player.transform.position.y > 0);
	}

	[Fact]
	public void FallingElsewhereGoesToTheMenuAndWithRewindAllowedOnlyALaterFallReloads () {
		Level();
		// With rewind allowed, the first fall brings the same player back above y 0 and clears the
		// flag. The next fall reloads level_1.
		Game_State.rewind_allowed = true;
		Run(0.5f);
		GameObject player = Player;
		player.transform.position = new Vector3(0, -20, 0);
		Run(0.5f);
		Assert.Same(player, Player);
		Assert.True(player.transform.position.y > 0);
		Assert.False(Game_State.rewind_allowed);
		player.transform.position = new Vector3(0, -20, 0);
		Run(0.05f);
		Assert.NotSame(player, Player);
		Assert.Equal("level_1", Application.loadedLevelName);

		Level();
		// Without rewind, a fall on level 2 goes to menu_main.
		Game_State.rewind_allowed = false;
		Game_State.current_level = 2;
		Player.transform.position = new Vector3(0, -20, 0);
		Run(0.05f);
		Assert.Equal("menu_main", Application.loadedLevelName);
	}

	[Fact]
	public void CheckpointKeepsThePlaceAndTheReloadStartsThereWithoutWhatLiesBehind () {
		// A checkpoint at x 10 with a Torch child and two layer-16 crates, at x 20 and x 40.
		Engine.AddScene("checkpoint_1", () => {
			Scenes.Level();
			GameObject checkpoint = Scenes.Obj("checkpoint", null, 10, 1);
			Scenes.Box<Checkpoint>(checkpoint, 1, 2, true);
			Scenes.Obj("Torch", checkpoint.transform);
			Scenes.Obj("boundry", checkpoint.transform);
			Scenes.Obj("crate_behind", null, 20, 5).layer = 16;
			Scenes.Obj("crate_ahead", null, 40, 5).layer = 16;
		});
		Engine.LoadLevel("checkpoint_1");
		Engine.Step();
		// The Torch is inactive until the player reaches the checkpoint; reaching it sets the
		// checkpoint at x 5 (to one decimal), not at the checkpoint's own x 10.
		Assert.False(GameObject.Find("checkpoint").transform.FindChild("Torch").gameObject.activeSelf);
		Player.transform.position = new Vector3(10, 1, 0);
		Run(0.05f);
		Assert.True(GameObject.Find("Torch").activeSelf);
		Assert.True(Game_State.checkpoint);
		Assert.Equal(5, Game_State.checkpoint_position.x, 1);

		// The reload puts the player at x 5 and clears the flag. Of the two crates, the one at x
		// 20 is gone and the one at x 40 remains.
		Player.GetComponent<PlayerStats>().reloadLevel();
		Run(0.05f);
		Assert.Equal(5, Player.transform.position.x, 0);
		Assert.Null(GameObject.Find("crate_behind"));
		Assert.NotNull(GameObject.Find("crate_ahead"));
		Assert.False(Game_State.checkpoint);
	}

	/// <summary>Drops the player below the camera; the rewind brings it back between the given x and play goes on.</summary>
	static void FallAndRewindTo (float fromX, float toX) {
		Player.transform.position = new Vector3(Player.transform.position.x, -20, 0);
		Run(0.5f);
		Assert.False(Game_State.player_dead);
		Assert.Equal("rewind_1", Application.loadedLevelName);
		Assert.InRange(Player.transform.position.x, fromX, toX);
		Assert.True(Player.transform.position.y > 0);
	}

	[Fact]
	public void RewindMovesTheBodiesBackAfterAFallAndWorksASecondTime () {
		Engine.AddScene("rewind_1", () => {
			Scenes.Level();
			// Rewind start triggers at x 2 and x 30, and a lift at x 50 that Physics2D.Step moves
			// up at 1 unit per second.
			Scenes.Box<RewindTrigger>(Scenes.Obj("rewind_start", null, 2, 1), 1, 2, true).start = true;
			Scenes.Box<RewindTrigger>(Scenes.Obj("rewind_start2", null, 30, 1), 1, 2, true).start = true;
			GameObject lift = Scenes.Obj("lift", null, 50, 3, "ground");
			lift.AddComponent<BoxCollider2D>();
			lift.AddComponent<Rigidbody2D>().velocity = new Vector2(0, 1);
		});
		Engine.LoadLevel("rewind_1");
		Engine.SetAxis("Horizontal", 1);
		// Walking right for 1 s passes the first start trigger and allows the rewind. After the
		// fall the lift is lower than before it, so bodies other than the player are moved back
		// too.
		Run(1f);
		Assert.True(Game_State.rewind_allowed);
		Engine.SetAxis("Horizontal", 0);
		float liftY = GameObject.Find("lift").transform.position.y;
		FallAndRewindTo(0, 3);
		Assert.True(GameObject.Find("lift").transform.position.y < liftY);

		// Standing on the second trigger at x 30 allows the rewind again; after a 0.5 s walk the
		// fall returns the player to between x 29 and 31.
		Player.transform.position = new Vector3(30, 1, 0);
		Run(0.5f);
		Assert.True(Game_State.rewind_allowed);
		Engine.SetAxis("Horizontal", 1);
		Run(0.5f);
		Engine.SetAxis("Horizontal", 0);
		FallAndRewindTo(29, 31);
	}

	[Fact]
	public void AClearTriggerDropsTheRecords () {
		Level();
		// A trigger whose start flag stays unset: recording has begun after 0.5 s, and once the
		// player reaches x 5 the rewind is disallowed and MovementIndex is back to 0.
		Build(() => Scenes.Box<RewindTrigger>(Scenes.Obj("rewind_clear", null, 5, 1), 1, 2, true));
		Game_State.rewind_allowed = true;
		Run(0.5f);
		Assert.True(Rewind.MovementIndex > 0);
		Player.transform.position = new Vector3(5, 1, 0);
		Run(0.1f);
		Assert.False(Game_State.rewind_allowed);
		Assert.Equal(0, Rewind.MovementIndex);
	}

	[Fact]
	public void AReloadWhileSignedInReportsTheStoryScore () {
		// When signed in, reloadLevel reports the 500 score to the story board at once, without
		// the survival achievement. The next step loads level_1.
		Social.localUser.Authenticate(success => { });
		Level();
		Game_Data.data_stage_score = 500;
		Player.GetComponent<PlayerStats>().reloadLevel();
		Assert.Equal(500, Social.Reported[Game_State.leaderboard_storymode]);
		Assert.False(Social.Reported.ContainsKey(Game_State.achievement_survivalscore));
		Engine.Step();
		Assert.Equal("level_1", Application.loadedLevelName);
	}

	[Fact]
	public void SurvivalReportsToItsBoardWithTheAchievementFrom4000AndNothingWhenSignedOut () {
		Level();
		// Signed out, nothing is reported and the reload goes to menu_main.
		Game_Data.data_stage_score = 4200;
		Game_State.current_level = Game_Data.data_level_survival;
		Player.GetComponent<PlayerStats>().reloadLevel();
		Assert.Empty(Social.Reported);
		Engine.Step();
		Assert.Equal("menu_main", Application.loadedLevelName);

		// Signed in, 4200 survival points go to the survival board, and the survival achievement
		// is reported at 100.
		Social.localUser.Authenticate(success => { });
		Level();
		Game_Data.data_stage_score = 4200;
		Game_State.current_level = Game_Data.data_level_survival;
		Player.GetComponent<PlayerStats>().reloadLevel();
		Assert.Equal(4200, Social.Reported[Game_State.leaderboard_survival]);
		Assert.Equal(100, Social.Reported[Game_State.achievement_survivalscore]);
	}

	[Fact]
	public void PreviewTimerCountsDownThenKeepsCostingHearts () {
		Level();
		Build(() => {
			GameObject timer = Scenes.Obj("preview_timer");
			// The timer starts at 1: it shows 0 after 1.02 s with all 3 hearts. A heart goes 1 s
			// later, and after 2 s more only one is left.
			Scenes.Text("time", "1", timer.transform);
			return timer.AddComponent<PreviewTimer>();
		});
		Run(1.02f);
		Assert.Equal("0", Text("time"));
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Player_Heart").Length);
		Run(1f);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Player_Heart").Length);
		Run(2f);
		Assert.Single(GameObject.FindGameObjectsWithTag("Player_Heart"));
	}
}
