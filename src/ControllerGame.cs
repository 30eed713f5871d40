/*
 * Runs the play scene around GuitarGameplay. On start it applies the chosen visual style, reads
 * the dancer switch from PlayerPrefs and starts the song, either at once or after spawning the
 * dancer. ProgressBarController, ChangeStateButton, FinishGame and GameOver are public entry
 * points for play; an empty bar calls GameOver itself. FinishGame computes the score, the hit
 * percentage and a rating of up to three checks, stores the best score and the rating for the
 * level type in SongListData and saves them, then animates the checks, offers another song and may
 * post a share. Pause and game over freeze play and, when it is switched on, the dancer.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class ControllerGame : MonoBehaviour 
{
	public Image _background;
	public List<SpriteRenderer> _trajectorys = new List<SpriteRenderer>();
	public List<SpriteRenderer> _paddles = new List<SpriteRenderer>();
	public List<Sprite> _backgrounds = new List<Sprite>();
	public List<Sprite> _trajectories = new List<Sprite>();
	public List<Sprite> _buttons = new List<Sprite>();
	public List<Sprite> _buttonsHover = new List<Sprite>();
	public List<Sprite> _marcador = new List<Sprite>();

	public Text _lblMultipler;
	public Text _lblScore;
	public Text _lblSong;
	public Slider _progress;

	public GameObject _panelPause;
	public GameObject _panelFinish;

	public Text _lblBestScoreF;
	public Text _lblScoreF;
	public Text _lblHits;
	public Text _lblStreak;
	public GameObject _panelGameOver;

	public List<ControllerPointsAnimation> _points = new List<ControllerPointsAnimation>();
	public List<Sprite> _finishCharacters = new List<Sprite>();

	public GuitarGameplay _gPlay;
	[HideInInspector]
	public ControllerCharacterAnimationGame _cChar;
	public Animator _stampAnim;
	public Text _stampText;
	public string _stampKey;
	public Image _fCharacter;
	public Image _gCharacter;
	[HideInInspector]
	public bool _enableCharacter;
	public Text _btnEnableChar;
	public string _normalKey;
	public string _bestKey;
	public ControllerPoints _cPoints;
	public Animator _animPopup;
	
	void Start()
	{
		Debug.Log("en el start");

		SendEventData("complete");

		BackgroundSong.PauseSong();
		// In "god" mode the bar starts full and only misses move it.
		if(CurrentGameData.Instance.levelType == "god")
		{
			_progress.value = 1;
		}
		_lblSong.text = CurrentGameData.Instance.songName;

		// The key must hold "true" or "false"; bool.Parse throws on any other text, including when
		// the key was never set.
		_enableCharacter = bool.Parse(PlayerPrefs.GetString("enable_character"));
		SetStyleGame();
		// The style is applied first; EnableCharacterState is what starts the song.
		EnableCharacterState();
	}

	public void SetStyleGame()
	{
		// The style number indexes the parallel lists _backgrounds, _trajectories, _buttons and
		// _buttonsHover, so each list needs an entry for every style, and _paddles must be at
		// least as long as _trajectorys.
		int index = CurrentGameData.Instance.style;
		_background.sprite = _backgrounds[index];
		for(int i = 0; i < _trajectorys.Count; i++)
		{	
			_trajectorys[i].sprite = _trajectories[index];
			_paddles[i].sprite = _buttons[index];

			// Each paddle's parent gets its own spark effect from the Resources prefab named
			// "Sparks-style" plus the style number, for example "Sparks-style2".
			CreateObjs((GameObject)Resources.Load("Sparks-style" + CurrentGameData.Instance.style, typeof(GameObject)),"Sparks", _paddles[i].transform.parent);
		}	
	}

	IEnumerator CreateCharacter()
	{
		GameObject _obj = CreateObjs(CurrentGameData.Instance.character, "Character", null);
		Vector3 _nPos = _obj.transform.position;
		// With no parent, CreateObjs placed the dancer at the origin; only x is moved, to -20.
		_nPos.x = -20;
		_obj.transform.position = _nPos;
		_cChar = _obj.GetComponent<ControllerCharacterAnimationGame>();

		// The song starts half a second after the dancer appears.
		yield return new WaitForSeconds(0.5f);

		_gPlay.Playlist[0] = CurrentGameData.Instance.song;
		_gPlay.StartPlaying(0);
	}


	GameObject CreateObjs(GameObject obj, string name, Transform parent)
	{
		GameObject _obj = (GameObject)Instantiate(obj);
		_obj.name = name;
		// The parent is set before scale and position are reset, so both are relative to it; a
		// null parent leaves the object at the world origin with unit scale.
		_obj.transform.parent = parent;
		_obj.transform.localScale = Vector3.one;
		_obj.transform.localPosition = Vector3.zero;
		return _obj;
	}

	public void ChangeStateButton(bool state, int index)
	{
		if(state)
		{
			_paddles[index].sprite = _buttonsHover[CurrentGameData.Instance.style];
		}
		else
		{
			_paddles[index].sprite = _buttons[CurrentGameData.Instance.style];
		}
	}

	public void ProgressBarController(bool upDirection, int totalNotes)
	{
		// In "god" mode hits leave the bar alone and each miss removes a third, so about three
		// misses drain the full bar. In other modes each hit adds 5/totalNotes and each miss
		// removes twice that; for example, 200 notes give +0.025 per hit and -0.05 per miss.
		if(CurrentGameData.Instance.levelType == "god" && !upDirection)
		{
			_progress.value -= 1f / 3;
		}
		else if(CurrentGameData.Instance.levelType != "god")
		{
			float sModify = (1f / totalNotes) * 5;

			if(upDirection)
			{
				_progress.value += sModify;
			}
			else if(!upDirection)
			{
				sModify *= 2;
				_progress.value -= sModify;
			}
		}

		if(_progress.value == 0)
		{	
			GameOver();
		}
	}

	public void ActionsButtons(GameObject button)
	{
		// Buttons are told apart by their GameObject name; names not listed here do nothing.
		// "btnSong" restores the menu music and logs an "interrupt" event before leaving.
		switch (button.name) 
		{
		case "btnPause":
			ShowPanelPause(true);
			break;

		case "btnResume":
			ShowPanelPause(false);
			break;

		case "btnSong":
			BackgroundSong.PlaySong();
			SendEventData("interrupt");
			SceneManager.LoadScene("Scene 3 - Songs");
			break;

		case "btnReset":
			SceneManager.LoadScene("Scene 5 - Game");
			break;

		case "btnEnableChar":
			SwitchEnableCharacterState();
			break;
		}
	}

	private void SwitchEnableCharacterState()
	{
		// Switching off only clears the flag; the dancer object stays in the scene.
		if(_enableCharacter)
		{	
			_enableCharacter = false;			
			PlayerPrefs.SetString("enable_character", "false");
		}
		// The dancer can come on only when its prefab was loaded (PreviusGame loads it when the
		// dancer is on); else the switch stays off.
		else if(CurrentGameData.Instance.character != null)
		{
			_enableCharacter = true;
			PlayerPrefs.SetString("enable_character", "true");
		}
		
		// Switching off restarts the song through the else branch below; switching on spawns a
		// dancer and restarts the song only if no dancer exists yet.
		EnableCharacterState();
	}

	private void EnableCharacterState()
	{
		Debug.Log("EnableCharacterState 1");

		Debug.Log("if _enableCharacter " + _enableCharacter);
		if(_enableCharacter)
		{

			Debug.Log("if _enableCharacter " + _enableCharacter);
			//Instantiate character
			if(_cChar == null)
			{
				StartCoroutine(CreateCharacter());
			}
		}
		else
		{
			Debug.Log("else _enableCharacter " + _enableCharacter);
			_gPlay.Playlist[0] = CurrentGameData.Instance.song;
			_gPlay.StartPlaying(0);
		}
	}

	private void SetDataFinish()
	{
		//***** Puntaje final *****
		float hitsFinal = _gPlay.GetNumNotesHit();
		float missedFinal = _gPlay.GetNumNotesMissed();
		float notesFinal = hitsFinal + missedFinal;
		// The hit percentage is floored; for example, 150 hits and 50 misses give 75%.
		float percentFinal = Mathf.Floor((hitsFinal/notesFinal) * 100);
		_lblScoreF.text = _gPlay.GetScore().ToString("0");
		_lblHits.text = percentFinal.ToString("0") + "%";
		_lblStreak.text = _gPlay.GetMaximumStreak().ToString("0");
		//////////////////////////////////////////

		//***** Puntajes *****
		SongListParameters sParameters = SongListData.Instance._songListParameters[CurrentGameData.Instance.levelGame];
		string _levelType = CurrentGameData.Instance.levelType;

		// Shows the stored best for the level type; any type other than god, hard or medium reads
		// the easy score.
		_lblBestScoreF.text = _levelType == "god"? sParameters.scoreGod : _levelType == "hard"? sParameters.scoreHard : _levelType == "medium"? sParameters.scoreMedium : 
			sParameters.scoreEasy;
		//////////////////////////////////////////

		//***** Checks *****
		int peso = 5500;//El peso que le sumo al puntaje por la cantidad de notas acertadas
		// Example with 400 notes and three entries in _points: notas is 300, mitad 15500 and
		// maximo 35500, and intervalo is (35500 - 15500) / 3 = 6666 after integer division. A
		// score above 13332 earns 3 checks, above 6666 earns 2, above 0 earns 1, and otherwise 0.
		int notas = (int)(notesFinal - 100);
		int mitad = (((notas*100)/3) + peso);
		int maximo = ((notas*100) + peso);//Puntaje maximo que se puede lograr
		float intervalo = (maximo - mitad)/_points.Count;//El intervalo sirve para saber en que parte se encuentra el puntaje

		int contChecks = _gPlay.GetScore() > intervalo*2? 3 : _gPlay.GetScore() > intervalo? 2 
			:_gPlay.GetScore() > 0? 1 : 0;


		//*****************************************

		SendEventData("complete");

		Debug.Log("levelType = " + _levelType);
		// The song data is updated and saved before the checks are shown.
		bool isBest = SetBestScore(_levelType, sParameters, contChecks);

		Debug.Log("_contChecks : " + contChecks);
		StartCoroutine(ShowChecks(contChecks, isBest));
	}

	bool SetBestScore(string levelType, SongListParameters param, int contChecks)
	{
		Debug.Log("_lblBestScoreF.text = " + _lblBestScoreF.text);
		// Both labels must hold plain integers: the score label was written with format "0" above,
		// and the best label comes from the stored string.
		int hitsSaved = int.Parse(_lblBestScoreF.text);
		int hitsFinal = int.Parse(_lblScoreF.text);
		bool isBest = false;
		// Only a strictly higher score replaces the best, yet the level type's stored score is
		// rewritten either way with the label's current value.
		if(hitsFinal > hitsSaved)
		{
			_lblBestScoreF.text = hitsFinal.ToString();
			isBest = true;
		}
		switch(levelType)
		{
		case "easy":
			param.scoreEasy = _lblBestScoreF.text;
			// The checks for a level type only rise; a worse run keeps the earlier rating.
			if(param.pointsEasy < contChecks)
			{
				param.pointsEasy = contChecks;
			}
			break;
		case "medium":
			param.scoreMedium = _lblBestScoreF.text;
			if(param.pointsMedium < contChecks)
			{
				param.pointsMedium = contChecks;
			}
			break;
		case "hard":
			param.scoreHard = _lblBestScoreF.text;
			if(param.pointsHard < contChecks)
			{
				param.pointsHard = contChecks;
			}
			break;
		case "god":
			param.scoreGod = _lblBestScoreF.text;
			if(param.pointsGod < contChecks)
			{
				param.pointsGod = contChecks;
			}
			break;
		}
		//Save data
		SongListData.Instance._songListParameters[CurrentGameData.Instance.levelGame] = param;
		SongListData.Instance.Save( Path.Combine( Application.persistentDataPath, Application.platform == RuntimePlatform.IPhonePlayer ? "SongListIOS.xml" : "SongList.xml" ) );
		return isBest;
	}

	private void SetFinishCharacter()
	{
		// _finishCharacters is indexed by charIndex, so it needs one sprite per dancer in list
		// order.
		_fCharacter.sprite = _finishCharacters[CurrentGameData.Instance.charIndex];
		_fCharacter.SetNativeSize();
	}

	private void SetGameOverCharacter()
	{
		_gCharacter.sprite = _finishCharacters[CurrentGameData.Instance.charIndex];
		_gCharacter.SetNativeSize();
	}

	private void SetStamp(int points)
	{
		_stampText.text = string.Format(Utility.GetTextLocalize(_stampKey), points.ToString());
		_stampAnim.SetTrigger("AnimarSello");
	}

	//Muestro los checks
	private IEnumerator ShowChecks(int cont, bool isBest)
	{
		Debug.Log("isBest  " + isBest);
		ShowPanelFinish(true);

		// In "god" mode the stamp shows twice the checks; for example, 3 checks are shown as 6.
		if(CurrentGameData.Instance.levelType == "god")
		{
			SetStamp(cont * 2);
		}
		else
			SetStamp(cont);


		yield return new WaitForSeconds(1.5f);

		// One check animates per second after a 1.5 second pause, so _points needs at least cont
		// entries.
		for(int i = 0; i < cont; i++)
		{
			Debug.Log("i : " + i);
			_points[i].AnimateCheck();
			yield return new WaitForSeconds(1);
		}

		bool selectSong = false;

		// Offers the first song after the current one whose state is "downloaded" as "next"; if
		// there is none, the current song is offered again as "other".
		for(int i = (CurrentGameData.Instance.levelGame + 1); i < SongListData.songList.Count; i++)
		{			
			SongListParameters songPar = SongListData.songList[i];			
			if(songPar.state == "downloaded")
			{
				selectSong = true;				
				_animPopup.SetTrigger("Show");
				_animPopup.gameObject.GetComponent<ControllerSongPopup>().SetElement(songPar, "next");		
				break;			
			}
		}

		if(!selectSong)
		{
			_animPopup.SetTrigger("Show");
			_animPopup.gameObject.GetComponent<ControllerSongPopup>().SetElement(SongListData.songList[CurrentGameData.Instance.levelGame], "other");	
		}

		ShowMessageFacebook(cont, isBest);
	}

	//Publicar mensaje en facebook
	private void ShowMessageFacebook(int cont, bool isBest)
	{
		string share = string.Empty;
		// Share text is built only for a new best or for more than one check, with the best
		// message first; otherwise nothing is posted.
		if(isBest)
		{
			share = string.Format(Utility.GetTextLocalize(_bestKey), CurrentGameData.Instance.songName, _gPlay.GetScore().ToString("0"), CurrentGameData.Instance.levelType);
		}
		else if(cont > 1)
		{
			share = string.Format(Utility.GetTextLocalize(_normalKey), CurrentGameData.Instance.songName, _gPlay.GetScore().ToString("0"), CurrentGameData.Instance.levelType);
		}
		Debug.Log("share = " + share);
		// Posting needs a logged-in session and a non-empty message.
		if(Facebook.Unity.FB.IsLoggedIn && share != string.Empty)
		{
			System.Uri linkfeed = new System.Uri("https://example.com/myapp/?storyID=thelarch");
			
			System.Uri theUrl = new System.Uri ("http://media@media.example/icono_aplicacion/iconoAplicacion-ssd.png");
			Facebook.Unity.FB.FeedShare(string.Empty, linkfeed, string.Empty, "Super Sexy Dance", share, theUrl, string.Empty, FeedCallback);
		}
	}

	private void FeedCallback(Facebook.Unity.IShareResult result)
	{
		// Errors are only logged; success needs no further step.
		if (result.Error != null)
		{
			Debug.Log ( result.Error );
			return;
		}
	}

	public void SendEventData(string type)
	{
		// Each analytics event carries the current dancer and song names; Start also sends
		// "complete".
		Dictionary<string, object> characterSong = new Dictionary<string, object>();
		characterSong.Add( "Characters", CurrentGameData.Instance.charName );
		characterSong.Add( "Song", CurrentGameData.Instance.songName );

		Analytics.CustomEvent(type, characterSong);//UnityAnalytics
	}

	public void FinishGame()
	{
		BackgroundSong.PlaySong();
		
		SetFinishCharacter();
		SetDataFinish();
	}

	public void GameOver()
	{
		SetGameOverCharacter();

		BackgroundSong.PlaySong();
		_gPlay.PauseGame(true);
		// The dancer is paused only while the switch is on, and _cChar must exist then.
		if(_enableCharacter)
			_cChar.PauseCharacter(true);
		_panelGameOver.SetActive(true);

		SendEventData("fail");
	}

	private void ShowPanelPause(bool isShow)
	{
		// The same bool pauses or resumes both play and the dancer, so the two stay in step.
		_gPlay.PauseGame(isShow);
		if(_enableCharacter)
			_cChar.PauseCharacter(isShow);
		_panelPause.SetActive(isShow);
	}

	private void ShowPanelFinish(bool isShow)
	{	
		_panelFinish.SetActive(isShow);
	}
}
