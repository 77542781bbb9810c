/*
 * Static save state for level unlock flags, the autologin flag and the running stage score.
 * getData loads the flags from PlayerPrefs and saveData writes them back and flushes to disk. A
 * level flag of 0 means locked and 1 means playable, so only level 1 starts unlocked.
 * data_stage_score is never read or written by these PlayerPrefs calls.
 */
using UnityEngine;

public class Game_Data {

	public static int data_level_01 = 1;
	public static int data_level_02;
	public static int data_level_03;
	public static int data_level_04;
	public static int data_level_05;
	
	public static int data_level_survival = 500;
	
	public static int data_autologin;
	public static int data_stage_score;
	
	//grab data for the game save data
	public static void getData()
	{
		// Each key falls back to the field's current value, so on a first run level 1 reads as 1
		// and levels 2 to 5 read as 0.
		data_level_01 = PlayerPrefs.GetInt("data_level_01", data_level_01);
		data_level_02 = PlayerPrefs.GetInt("data_level_02", data_level_02);
		data_level_03 = PlayerPrefs.GetInt("data_level_03", data_level_03);
		data_level_04 = PlayerPrefs.GetInt("data_level_04", data_level_04);
		data_level_05 = PlayerPrefs.GetInt("data_level_05", data_level_05);
		data_autologin = PlayerPrefs.GetInt("data_autologin", data_autologin);
	}
	
	//when game is done, save the data
	public static void saveData()
	{
		PlayerPrefs.SetInt("data_level_01", data_level_01);
		PlayerPrefs.SetInt("data_level_02", data_level_02);
		PlayerPrefs.SetInt("data_level_03", data_level_03);
		PlayerPrefs.SetInt("data_level_04", data_level_04);
		PlayerPrefs.SetInt("data_level_05", data_level_05);
		PlayerPrefs.SetInt("data_autologin", data_autologin);
		
		PlayerPrefs.Save();
	}
	
	public static void saveDataForceUnlockedLevels()
	{
		// Writes directly to PlayerPrefs without touching the static fields, so a later saveData
		// call overwrites these keys with whatever the fields still hold.
		PlayerPrefs.SetInt("data_level_01", 1);
		PlayerPrefs.SetInt("data_level_02", 1);
		PlayerPrefs.SetInt("data_autologin", data_autologin);
		
		PlayerPrefs.Save();
	}
	
	//make next level playable
	public static void setLevelCompleteAndNextLevelAvailable(int currentLevel)
	{
		// Only a 0 is raised to 1, so an existing nonzero value is kept. For example, currentLevel
		// 2 unlocks level 3. Any value outside 1 to 4 unlocks nothing but still triggers a save.
		if(currentLevel == 1)
		{
			if(data_level_02 == 0)
				data_level_02 = 1;
		}
		
		if(currentLevel == 2)
		{
			if(data_level_03 == 0)
				data_level_03 = 1;
		}
		
		if(currentLevel == 3)
		{
			if(data_level_04 == 0)
				data_level_04 = 1;
		}
		
		if(currentLevel == 4)
		{
			if(data_level_05 == 0)
				data_level_05 = 1;
		}
		
		saveData();
	}
}
