/*
 * Static fields shared across scenes: the checkpoint, unlocked guns (only single from the start),
 * stage, level and survival mode, player flags, and leaderboard and achievement names.
 */
using UnityEngine;

public class Game_State {

	public static bool checkpoint;
	public static Vector3 checkpoint_position;

	public static bool player_gun_single = true;
	public static bool player_gun_fastsingle;
	public static bool player_gun_spread;
	public static bool player_gun_bazooka;

	public static int current_stage;
	public static int current_level = 1;
	public static bool survival;

	public static bool player_dead;
	public static bool player_powerup_godmode;
	public static bool rewind_allowed;

	public static string leaderboard_storymode = "leaderboard_storymode";
	public static string leaderboard_survival = "leaderboard_survival";
	public static string achievement_survivalscore = "achievement_survivalscore";
}
