/*
 * Drives a song popup: SetElement fills the title and per-difficulty point labels from the song
 * list and its matching preview entry, and the buttons then play a looping preview, download the
 * full song bundle, or start a level. Previews and bundles are fetched through TransferFiles
 * coroutines, and their results are read from its static clip and bundle fields once the awaited
 * coroutine ends. After a download, the song list and preview list are saved as XML in the
 * persistent data path. Starting a level writes the chosen song into CurrentGameData before
 * loading the pre-game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;

public class ControllerSongPopup : MonoBehaviour 
{
    
    public Image _img;
    public Text _title;
	public Text _songName;
	public Text _easyPoint;
	public Text _mediumPoint;
	public Text _hardPoint;
    public Text _godPoint;
    public Image _godIcon;
    public Image _godButton;
    public Text _godtext;
    public Button _godContentButton;
	public GameObject _panelDownload;
	public Slider _slider;

	/// <summary>
	/// Set only by SetElement; the song methods read it, so SetElement must be called before them.
	/// </summary>
	private SongListParameters _param;
	private PreviewSongListParameters _prevParam;
	/// <summary>
	/// Doubles as the preview's on/off state: a live component means a preview is playing.
	/// </summary>
	private AudioSource _aSource;

    string _server = "https://assets.example/Unity/";


	public void SetElement(SongListParameters param, string type)
	{
		_param = param;
	
		// The preview entry is looked up by the same indexLevel, so both lists must be ordered
		// alike.
		_prevParam = PreviewSongListData.Instance._previewSongListParameters [_param.indexLevel];
        _title.text = _prevParam.songName + "\n" + _prevParam.songBand;

		_easyPoint.text = _param.pointsEasy.ToString ();
		_mediumPoint.text = _param.pointsMedium.ToString ();
		_hardPoint.text = _param.pointsHard.ToString ();

        // The fourth button is enabled only when the hard score is nonzero; pointsHard 0 leaves it
        // half-transparent and not clickable.
        if(_param.pointsHard != 0) {
            EnableGodButton(true);
        }
        else {
            EnableGodButton(false);
        }

        string songType = string.Empty;

        // For any type other than "next", the difficulty steps up from the current level type:
        // hard gives bonus, easy gives medium, anything else gives hard.
        if(type == "next")
        {
            songType = CurrentGameData.Instance.levelType;
        }
		else
		{
            if (CurrentGameData.Instance.levelType == "hard")
            {
                songType = "bonus";
            }
            else if (CurrentGameData.Instance.levelType == "easy")
            {
                songType = "medium";
            }
            else
            {
				songType = "hard";
            }
        }

        _img.sprite = _param.songIcon;
	}

    private void EnableGodButton(bool isEnable)
    {
        // The disabled look keeps the same colours and only halves alpha to 0.5.
        Color color = isEnable ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0.5f);
        Color colorText = isEnable ? new Color(0, 0, 0, 1) : new Color(0, 0, 0, 0.5f);

        _godContentButton.interactable = isEnable;
        _godButton.color = color;
        _godIcon.color = color;
        _godPoint.color = color;
        _godtext.color = colorText;
    }

    IEnumerator GetIconPreview()
    {
        string _file = _param.fileName + "_preview.jpg";
        string _path = _server + "imgpreviewsong/" + _file;

        string bundleUrl = TransferFiles.isExistFile(_file);

        if(bundleUrl == string.Empty)
        {
            bundleUrl = _path;
        }
        else
        {
            bundleUrl = "file://" + bundleUrl;
        }

        Debug.Log("bundleUrl : " + bundleUrl);

        using (WWW www = new WWW (bundleUrl)) 
        {
            // Polls every 0.01 s while logging progress; the following yield on the request
            // returns at once because it is already done.
            while (!www.isDone) 
            {
                yield return new WaitForSeconds(0.01f);
                Debug.Log ("---- " + www.progress);
            }
            yield return www;
            
            if (www.error != null) 
            {
                // The exception ends the coroutine before anything is written or shown.
                throw new Exception("WWW download had an error : " + www.error);
            }

            // Saving under the same file name lets isExistFile find it on a later call; the sprite
            // takes a fixed 120 by 120 area from the texture's bottom-left corner.
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, _file), www.bytes);
            _img.sprite = Sprite.Create(www.texture, new Rect(0, 0, 120f, 120f), Vector2.zero);
        }
    }

	public void PreviewSong()
	{
		// Unity's overloaded == treats a destroyed component as null, so after the Destroy below
		// the next call starts a preview again.
		if (_aSource == null)
		{
			StartCoroutine(DownloadPreviewNewSong());
		}
		else
		{
			Destroy(_aSource);
			BackgroundSong.PlaySong();
		}
	}

	public void DownloadSong()
	{
		StartCoroutine(DownloadNewSong());
	}

	public IEnumerator DownloadPreviewNewSong()
	{
		string bundleUrl = string.Empty;

		// A clip already held in memory skips the fetch and the saves, as does being offline with
		// no preview on disk.
		if(_param.clip == null && (_prevParam.songDownload || TransferFiles.isConnection))
		{
			Debug.Log("_previewParameters.songDownload = " + _prevParam.songDownload);

			// A preview already marked downloaded is read from the local path; otherwise it is
			// fetched from the server, and the last flag passed to GetPreviewFile is true only for
			// that server fetch.
			if(_prevParam.songDownload)
			{
				bundleUrl = TransferFiles.GetPathFile(_param.fileName + "-prev.mp3", "extern", true);
			
                Debug.Log("bundleUrl : " + bundleUrl);

                yield return StartCoroutine(TransferFiles.GetPreviewFile(bundleUrl, _param.fileName + "-prev.mp3", false));
			}
			else if(TransferFiles.isConnection)
			{
				bundleUrl = _server + "SongPreview/" + _param.fileName + "-prev.mp3";
               
                Debug.Log("bundleUrl : " + bundleUrl);

                yield return StartCoroutine(TransferFiles.GetPreviewFile(bundleUrl, _param.fileName + "-prev.mp3", true));
			}

			// Keeping the clip on the parameters means a later preview from this popup skips the
			// fetch; the preview is marked downloaded whichever source it came from.
			_param.clip = TransferFiles.clip;	
			SongListData.songList[_param.indexLevel] = _param;

			_prevParam.songDownload = true;
			PreviewSongListData.previewSongList[_param.indexLevel] = _prevParam;

			SongListData.Instance.Save (Path.Combine(Application.persistentDataPath, "SongList.xml"));
			PreviewSongListData.Instance.Save (Path.Combine(Application.persistentDataPath, "PreviewSongList.xml"));
		}

		// Also reached offline with no stored clip, in which case nothing plays.
		if(_param.clip != null) 
		{
			_aSource = gameObject.AddComponent<AudioSource>();
			_aSource.clip = _param.clip;
			_aSource.loop = true;
			_aSource.Play();
			// Background music stays paused while the preview loops and is resumed by PreviewSong
			// when the preview is stopped.
			BackgroundSong.PauseSong();
		}

	}
    
	public IEnumerator DownloadNewSong()
	{
		// Application.platform is part of the path, so each platform fetches its own bundle.
		string bundleUrl = _server + Application.platform + "/" + _param.fileName + ".unity3d";

	    Debug.Log("bundleUrl : " + bundleUrl);

		_panelDownload.SetActive (true);
        yield return StartCoroutine(TransferFiles.GetBundleFile(bundleUrl, _slider, _param.fileName + ".unity3d"));

		// Assets are found by suffixes on the file name, e.g. fileName "x" gives "x-song",
		// "x-Portada" and "x-easy"; a missing asset gives null. Unload(false) frees the bundle but
		// keeps these loaded assets.
		_param.clip = TransferFiles.bundle.LoadAsset (_param.fileName + "-song", typeof(AudioClip)) as AudioClip;
        _param.songIcon = TransferFiles.bundle.LoadAsset (_param.fileName + "-Portada", typeof(Sprite)) as Sprite;
		_param.songEasy = TransferFiles.bundle.LoadAsset (_param.fileName + "-easy", typeof(SongData)) as SongData;
        _param.songMedium = TransferFiles.bundle.LoadAsset (_param.fileName + "-medium", typeof(SongData)) as SongData;
        _param.songHard = TransferFiles.bundle.LoadAsset (_param.fileName + "-hard", typeof(SongData)) as SongData;
		TransferFiles.bundle.Unload (false);
        // Points are removed only once the bundle is in, so a cancelled or failed download keeps
        // them.
        GameObject.Find("GUI Canvas/Panel Finish/Points").GetComponent<ControllerPoints>().RemovePoints(_param.minScore);
		// The state is set on both the local copy and the list entry before saving, so
		// SongList.xml records the download.
		_param.state = "downloaded";
		SongListData.songList [_param.indexLevel].state = "downloaded";
		SongListData.Instance.Save (Path.Combine(Application.persistentDataPath, "SongList.xml"));
		PreviewSongListData.Instance.Save (Path.Combine(Application.persistentDataPath, "PreviewSongList.xml"));

		gameObject.GetComponent<Animator> ().SetTrigger ("Show");
		EnviarDatosFlurry (SongListData.songList[_param.indexLevel]);

		CurrentGameData.Instance.levelGame = _param.indexLevel;
		CurrentGameData.Instance.songName = _title.text;
        
		// For a level type outside these three, such as "bonus", CurrentGameData.song keeps its
		// previous value.
		if(CurrentGameData.Instance.levelType == "hard") 
		{
			CurrentGameData.Instance.song = _param.songHard;
		} 
		else if (CurrentGameData.Instance.levelType == "medium") 
		{
			CurrentGameData.Instance.song = _param.songMedium;
		} 
		else if(CurrentGameData.Instance.levelType == "easy") 
		{
			CurrentGameData.Instance.song = _param.songEasy;
		}

		Application.LoadLevel ("Scene 4 - PreviusGame");
	}

	/// <summary>
	/// Same hand-off as the end of DownloadNewSong, but the difficulty comes from the button; an
	/// unknown string leaves the current song unchanged.
	/// </summary>
	public void btnLevel(string level)
	{
		gameObject.GetComponent<Animator> ().SetTrigger ("Show");

		EnviarDatosFlurry (_param);

		CurrentGameData.Instance.levelGame = _param.indexLevel;
		CurrentGameData.Instance.songName = _title.text;

		if(level == "hard") 
		{
			CurrentGameData.Instance.song = _param.songHard;
		} 
		else if (level == "medium") 
		{
			CurrentGameData.Instance.song = _param.songMedium;
		} 
		else if(level == "easy") 
		{
			CurrentGameData.Instance.song = _param.songEasy;
		}
		
		Application.LoadLevel ("Scene 4 - PreviusGame");
	}

	public void CancelDownloadCharacter ()
	{
		// Stops every coroutine on this popup, including a running download or preview, so no
		// points are removed and no lists are saved.
		StopAllCoroutines ();
		_panelDownload.SetActive (false);
	}

	private void EnviarDatosFlurry(SongListParameters sParameters)
	{
		Dictionary<string, string> articleParams = new Dictionary<string, string>();		
		articleParams.Add("SongUnloked", sParameters.fileName);
	}
}
