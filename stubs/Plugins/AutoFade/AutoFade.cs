// Replacement of the AutoFade asset: loads a scene between a fade out and a fade in (nothing is drawn).
using System.Collections;
using UnityEngine;

public class AutoFade : MonoBehaviour {
	float fadeOut, fadeIn;
	string level;

	public static void LoadLevel (string levelName, float fadeOutTime, float fadeInTime, Color color) {
		GameObject go = new GameObject("AutoFade");
		DontDestroyOnLoad(go);
		AutoFade fade = go.AddComponent<AutoFade>();
		fade.level = levelName;
		fade.fadeOut = fadeOutTime;
		fade.fadeIn = fadeInTime;
	}

	IEnumerator Start () {
		yield return new WaitForSeconds(fadeOut);
		Application.LoadLevel(level);
		yield return new WaitForSeconds(fadeIn);
		Destroy(gameObject);
	}
}
