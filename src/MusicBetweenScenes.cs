using UnityEngine;

public class MusicBetweenScenes : MonoBehaviour
{
	public string gameObjectName = "audio_bg_music";
	GameObject _music;
	GameObject[] _musics;

	void Awake ()
	{
		_music = GameObject.Find(gameObjectName);
		_musics = GameObject.FindGameObjectsWithTag("audio");
		if (_music) {
			int i = 0;
			foreach (GameObject m in _musics) {
				// Keeps one "audio"-tagged object so music is not duplicated on reload. On
				// "prototype_night_2D" all of them are removed.
				if (i > 0 || Application.loadedLevelName == "prototype_night_2D") Destroy(m);
				i++;
			}

		}

		// The found music object survives scene loads.
		DontDestroyOnLoad(_music);
	}

	// Use this for initialization
	void Start ()
	{
	}
}
