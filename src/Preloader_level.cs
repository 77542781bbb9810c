using UnityEngine;
using System.Collections;

public class Preloader_level : MonoBehaviour {

	AsyncOperation loadLevel = null;
	string scene = "";
	TextMesh levelName = null;
	TextMesh loading = null;
	TextMesh ProgressStatus = null;

	// Use this for initialization
	void Start () {

		Game_State.survival = false;
		Game_State.checkpoint = false; //Start checkpoint system
		Game_State.checkpoint_position = Vector3.zero;//always level start

		//keep single gun if has
		Game_State.player_gun_single = true;
		Game_State.player_gun_fastsingle = false;
		Game_State.player_gun_spread = false;
		Game_State.player_gun_bazooka = false;

		scene = "level_"+Game_State.current_level;

		if(scene == "level_"+ Game_Data.data_level_survival){

			Game_State.survival = true;
			int rand = Random.Range (1,15);
			if(rand > 10){
				rand = 3;
			}else if (rand > 5){
				rand = 2;
			}else{
				rand = 1;
			}
			scene = "level_survival"+ rand;
		}

		ProgressStatus = GameObject.Find ("ProgressStatus").GetComponent<TextMesh> ();
		loading = GameObject.Find ("loading").GetComponent<TextMesh> ();
		levelName = GameObject.Find ("LevelName").GetComponent<TextMesh> ();
		//Setting Loading detail
		if (Game_State.current_level == 1) {
						levelName.text = "Jungle";
				}
				if (Game_State.current_level == 2) {
						levelName.text = "The Cave";
				}
				if (Game_State.current_level == 3) {
						levelName.text = "Desert";
				}
				if (Game_State.current_level == 4) {
						levelName.text = "Snow";
				}
				if (Game_State.current_level == 5) {
						levelName.text = "Volcano";
				}
				if (scene.Contains ("level_survival")) {
						levelName.text = "Survival";
				}

		//forcing slide due to low fricion at normal start
		APCharacterController.forceSlide = false;
		if(Game_State.current_level == 4){
			APCharacterController.forceSlide = true;
		}

		Destroy(GameObject.Find("audio_bg_music"));

		if(!Application.CanStreamedLevelBeLoaded(scene)){
			#if UNITY_IPHONE
			loading.text = "Get the";
			ProgressStatus.text = "Bullet Time Bob";
			#endif
			#if UNITY_ANDROID
			loading.text = "Get the full game today";
			ProgressStatus.text = "Bullet Time Bob";
			#endif
			StartCoroutine("loadMain");
		}else{
			StartCoroutine ("LoadLevelAsync");
		}

		float targetaspect = 16.0f/9.0f;
		float windowaspect = (float)Screen.width/(float)Screen.height;
		float scaleheight = windowaspect/targetaspect;

		//ORTHOGRAPHIC CAMERA
		Camera cam = GetComponent<Camera>();
		if(scaleheight < 1.0f){
			Rect rect = cam.rect;
			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight)/2.0f;
			cam.rect = rect;
		}else{
			float scalewidth = 1.0f / scaleheight;
			Rect rect = cam.rect;
			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth)/2.0f;
			rect.y = 0;
			cam.rect = rect;
		}
	}

	IEnumerator LoadLevelAsync(){

		yield return new WaitForSeconds(0.5f);
		loadLevel = Application.LoadLevelAsync (scene);
		loadLevel.allowSceneActivation = false;
		while ( ! loadLevel.isDone ) {
			ProgressStatus.text = Mathf.RoundToInt((loadLevel.progress*100f)) + "%";
			System.GC.Collect ();
			if(loadLevel.progress >= 0.9f){
				ProgressStatus.text = "99%";
				yield return new WaitForSeconds(0.5f);
				break;
			}
			yield return null;
		}

		loadLevel.allowSceneActivation = true;
		StopCoroutine("LoadLevelAsync");
	}

	IEnumerator loadMain(){
		yield return new WaitForSeconds(3f);
		AutoFade.LoadLevel("menu_main",0.5f,0.5f, Color.black);
	}
}
