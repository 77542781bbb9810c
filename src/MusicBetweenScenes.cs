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
			foreach (GameObject m in _musics) {
				// Keeps only the found music of the "audio"-tagged objects, the one kept across
				// loads, so music is not duplicated on reload. On "prototype_night_2D" all of them
				// are removed.
				if (m != _music || Application.loadedLevelName == "prototype_night_2D") Destroy(m);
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
