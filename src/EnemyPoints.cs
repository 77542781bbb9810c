/*
 * Shows the score for one killed enemy: showScore spawns a score text at the enemy's position,
 * plays a sound on it, adds scoreAmount to the number in the stage_score text and sends the popup
 * back to the pool after 3 seconds. Each enemy builds one instance, which holds the prefab, amount
 * and pool it needs.
 */
using System;
using System.Collections;
using System.Timers;
using UnityEngine;

public class EnemyPoints
{
	GameObject _from, _score;
	TextMesh _score_text, _stageScore;
	int _scoreAmount;
	int _score_current = 0;
	MonoBehaviour _mono;
	float _countUpdate=0.05f;
	AudioClip _sound;
	GameObject _scoreEndEffect;
	AudioSource _audio;
	
	PathologicalGames.SpawnPool pool;

	public EnemyPoints(PathologicalGames.SpawnPool pool,MonoBehaviour mono, GameObject from, GameObject score, AudioClip sound,int scoreAmount, GameObject scoreEndEffect){
		_from = from;
		_score = score;
		_scoreAmount = scoreAmount;
		_mono = mono;
		_sound = sound;
		_scoreEndEffect = scoreEndEffect;
		this.pool = pool;
		// An object named stage_score must exist when the enemy creates this instance, or the
		// GetComponent call on the result of Find throws.
		_stageScore = GameObject.Find("stage_score").GetComponent<TextMesh>();
	}
	public void showScore(){
		GameObject score = pool.Spawn(_score.transform,_from.transform.position,new Quaternion()).gameObject;
		// A score taken back from the pool keeps the AudioSource added before.
		if (!score.audio) score.AddComponent<AudioSource>();
		_audio = score.GetComponent<AudioSource>();
		_audio.volume = 0.5f;
		if (_sound) _audio.PlayOneShot(_sound);
		
		_score_text = score.GetComponent<TextMesh>();
		_score_text.text="0";
		
		String textScore = _stageScore.text;
		// The stage total lives only in the displayed text, so that text must always parse as an
		// integer: "120" plus an amount of 50 writes "170".
		int scoreCount = Int32.Parse(textScore) + _scoreAmount;
		_stageScore.text = scoreCount.ToString();
		
		updatescore_static();
	}
	private void updatescore_static(){
		_score_text.text=_scoreAmount.ToString();
		pool.Despawn(_score_text.transform, 3);
	}
	
	IEnumerator updatescore ()
	{
		for(int i = 0; i < _scoreAmount; i++){
			_countUpdate = _countUpdate < 0 ? 0.001f : _countUpdate;
			
			yield return new WaitForSeconds(_countUpdate-0.007f);
			_score_current += 1;
			_score_text.text = _score_current.ToString ();
			
		}
		yield return new WaitForSeconds(0.5f);
		GameObject.Destroy(_score_text.transform.FindChild("pt").gameObject);
		UnityEngine.Object.DestroyImmediate(_score_text);
	}
}
