/*
 * StartPlaying resets every per-run counter and sizes the note arrays to the chart. Each Update
 * maps touches to lanes, moves notes that are within LeadTime toward their paddle, and misses
 * notes that are past HitWindow. The run finishes once every note is judged. Hit and Miss both go
 * through Judge, which marks the note and destroys its object. They then update the streak, the
 * multiplier, the score labels and the life bar on ControllerGame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a chart against the SongPlayer's clock: spawns the notes on their lanes, judges the
/// player's touches (one lane per screen column) and reports hits, misses and the end to
/// ControllerGame.
/// </summary>
[RequireComponent(typeof(SongPlayer))]
public class GuitarGameplay : MonoBehaviour
{
	/// <summary>
	/// StartPlaying's index selects from this array; with one entry only 0 is valid.
	/// </summary>
	public SongData[] Playlist = new SongData[1];
	public ControllerGame _controllerGame;
	public ControllerComboHits _comboHits;
	public GameObject _notePrefab;

	/// <summary>
	/// Notes appear 2 seconds before their time, 600 units above the paddle, and can be hit up to
	/// 0.15 seconds either side of it.
	/// </summary>
	const float LeadTime = 2f;
	const float HitWindow = 0.15f;
	const float Distance = 600f;

	SongPlayer _player;
	List<SongData.Note> _notes = new List<SongData.Note>();
	GameObject[] _objs = new GameObject[0];
	/// <summary>
	/// Parallel to _notes; a judged note is never hit, missed or moved again.
	/// </summary>
	bool[] _judged = new bool[0];
	int _hits, _missed, _streak, _maxStreak, _multiplier = 1;
	float _score;
	bool _isPlaying, _isPaused, _finished;

	void Awake()
	{
		_player = GetComponent<SongPlayer>();
	}

	public void StartPlaying(int index)
	{
		StopPlaying();
		SongData song = Playlist[index];
		// A chart without notes gives an empty list; the first unpaused Update then sees 0 judged
		// of 0 and finishes at once.
		_notes = song.Notes ?? new List<SongData.Note>();
		_objs = new GameObject[_notes.Count];
		_judged = new bool[_notes.Count];
		_hits = _missed = _streak = _maxStreak = 0;
		_multiplier = 1;
		_score = 0;
		_finished = _isPaused = false;
		_player.Song = song;
		_player.Play();
		_isPlaying = true;
		Debug.Log("StartPlaying " + song.Name + " notes: " + _notes.Count);
	}

	public void StopPlaying()
	{
		_isPlaying = false;
		_player.Stop();
		foreach(GameObject obj in _objs)
		{
			if(obj)
				Destroy(obj);
		}
	}

	public void PauseGame(bool pause)
	{
		_isPaused = pause;
		// The flag is stored even when nothing is playing; the player's clock is paused or resumed
		// only during a run.
		if(!_isPlaying)
			return;
		if(pause)
			_player.Pause();
		else
			_player.Play();
	}

	void Update()
	{
		if(!_isPlaying || _isPaused || _player.isPaused)
			return;

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GetComponent<InGameMenu>().ShowMenu();
			return;
		}

		float time = _player.time;
		int lanes = _controllerGame._paddles.Count;
		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			// The screen is split into equal columns. At a width of 1080 with 4 lanes each column
			// is 270 wide, so x = 600 is lane 2; the clamp keeps touches at or past the edge in a
			// valid lane.
			int lane = Mathf.Clamp((int)(touch.position.x / ((float)Screen.width / lanes)), 0, lanes - 1);
			if(touch.phase == TouchPhase.Began)
			{
				_controllerGame.ChangeStateButton(true, lane);
				Press(lane, time);
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				_controllerGame.ChangeStateButton(false, lane);
			}
		}

		// Pausing is checked again for each note, so once the game pauses no further notes are
		// missed or moved.
		for(int i = 0; i < _notes.Count && !_isPaused; i++)
		{
			if(_judged[i])
				continue;
			float delta = _notes[i].Time - time;
			// A note at 10.0 seen at 10.2 has delta -0.2, which is below -0.15, so it is missed;
			// notes further ahead than LeadTime are not yet drawn.
			if(delta < -HitWindow)
			{
				Miss(i);
			}
			else if(delta <= LeadTime)
			{
				Transform paddle = _controllerGame._paddles[_notes[i].Lane].transform;
				if(_objs[i] == null)
				{
					_objs[i] = (GameObject)Instantiate(_notePrefab);
					_objs[i].transform.parent = paddle.parent;
				}
				// The height is 600 * delta / 2: delta 2 puts the note 600 above the paddle, delta
				// 1 puts it 300 above, and delta 0 puts it on the paddle.
				_objs[i].transform.position = paddle.position + new Vector3(0, Distance * delta / LeadTime, 0);
			}
		}

		if(!_finished && !_isPaused && _hits + _missed == _notes.Count)
		{
			_finished = true;
			_isPlaying = false;
			_controllerGame.FinishGame();
		}
	}

	void Press(int lane, float time)
	{
		for(int i = 0; i < _notes.Count; i++)
		{
			// Takes the first unjudged note in chart order on that lane within the window, so one
			// touch hits at most one note; a touch with no such note costs nothing.
			if(!_judged[i] && _notes[i].Lane == lane && Mathf.Abs(_notes[i].Time - time) <= HitWindow)
			{
				Hit(i);
				return;
			}
		}
	}

	void Hit(int i)
	{
		Judge(i);
		_hits++;
		_streak++;
		_maxStreak = Mathf.Max(_maxStreak, _streak);
		// Integer division: a streak of 9 gives x1, 10 gives x2, and 30 or more is capped at x4,
		// so the 10th hit in a row adds 200.
		_multiplier = Mathf.Min(1 + _streak / 10, 4);
		_score += 100 * _multiplier;
		ShowScore();
		_comboHits.AddComboHit(_streak);

		GameObject sparks = _controllerGame._paddles[_notes[i].Lane].transform.parent.FindChild("Sparks").gameObject;
		sparks.SetActive(false);
		// Switching Sparks off and on restarts it on every hit, even while it is still showing.
		sparks.SetActive(true);

		_controllerGame.ProgressBarController(true, _notes.Count);
		// Every 10th hit in a row advances the dancer's animation, when the dancer is enabled and
		// present.
		if(_streak % 10 == 0 && HasDancer())
			_controllerGame._cChar.SetNextAnimation();
	}

	void Miss(int i)
	{
		Judge(i);
		_missed++;
		_streak = 0;
		_multiplier = 1;
		ShowScore();
		_comboHits.ClearCombo();
		if(HasDancer())
			_controllerGame._cChar.ResetAnimation();
		_controllerGame.ProgressBarController(false, _notes.Count);
	}

	void Judge(int i)
	{
		_judged[i] = true;
		if(_objs[i])
			Destroy(_objs[i]);
	}

	bool HasDancer()
	{
		return _controllerGame._enableCharacter && _controllerGame._cChar != null;
	}

	void ShowScore()
	{
		_controllerGame._lblScore.text = _score.ToString("0");
		_controllerGame._lblMultipler.text = "x" + _multiplier;
	}

	public int GetNumNotesHit()
	{
		return _hits;
	}

	public int GetNumNotesMissed()
	{
		return _missed;
	}

	public float GetScore()
	{
		return _score;
	}

	public int GetMaximumStreak()
	{
		return _maxStreak;
	}
}
