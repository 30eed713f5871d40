/*
 * Drives one entry in the song list. InitItem fills labels and points from a SongListParameters
 * record. It then either loads the downloaded bundle (LoadSong) or fetches a preview icon
 * (GetIconPreview). Clicking the entry either toggles the difficulty panel and plays the stored
 * clip, or, for a song not yet downloaded, fetches its preview clip and asks the ControllerSongs
 * owner to show the download panel. DownloadNewSong fetches the bundle, spends minScore points,
 * marks the song downloaded, saves the list and calls InitItem again so the entry takes its
 * downloaded form.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class ControllerItemSong : MonoBehaviour {

	public Text _lblSongName;
	public Image _iconSong;
	public Sprite _defaultIcon;
	public Slider _progressBar;
	public GameObject _pointElement;
	public Text _easyPoints;
	public Text _mediumPoints;
	public Text _hardPoints;
	public Text _godPoints;
	public Image _progressImage;
	public Image _godIcon;
	public Image _godButton;
	public Text _godtext;
	public Button _godContentButton;
	public Text _points;
	public Text _packSize;

	Animator _anim;
	String _server = "http://www.songserver.example/Unity/imgpreviewsong/";
	SongListParameters _parameters;
	PreviewSongListParameters _previewParameters;
	ControllerSongs _controller;
	AudioSource _aSource;

	public void InitItem (SongListParameters param, ControllerSongs controller) {		

		Debug.Log("--- ingresando ---");
		this._parameters = param;

		// Only non-local songs are reordered. A downloaded one moves to sibling index 4 and bumps
		// the shared countSongLoked counter, while a locked one is placed at the counter's current
		// value. With the counter at 2, a locked song goes to index 2, and a downloaded song goes
		// to index 4, leaving the counter at 3.
		if(_parameters.location != "local") {
			if(_parameters.state == "downloaded") {
				this.gameObject.transform.SetSiblingIndex(4);
				CurrentGameData.Instance.countSongLoked ++;
			} else {
				this.gameObject.transform.SetSiblingIndex(CurrentGameData.Instance.countSongLoked);
			}
		}

		_previewParameters = PreviewSongListData.Instance._previewSongListParameters[param.indexLevel];
		_controller = controller;
		_points.text = _parameters.minScore.ToString();
		_packSize.text = _parameters.packSize;
		_easyPoints.text = _parameters.pointsEasy.ToString();
		_mediumPoints.text = _parameters.pointsMedium.ToString();
		_hardPoints.text = _parameters.pointsHard.ToString();
		_godPoints.text = _parameters.pointsGod.ToString();

		// The god button depends on the hard score being nonzero; pointsGod itself is not
		// consulted.
		if(_parameters.pointsHard != 0) {
			EnableGodButton(true);
		} else {
			EnableGodButton(false);
		}
		
		// A downloaded song hides its points element and loads icon, clip and charts from its
		// bundle; otherwise only a preview icon is fetched below.
		if(_parameters.state == "downloaded")
		{
			_pointElement.SetActive(false);
			StartCoroutine(LoadSong());
		}

		_lblSongName.text = _previewParameters.songName + "\n" + _previewParameters.songBand;
		_progressBar.gameObject.SetActive(false);

		if(_parameters.state != "downloaded") {
			StartCoroutine(GetIconPreview());
		}
	}

	private void EnableGodButton (bool isEnable) {
		Color _colorEnable = (isEnable) ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.5f);
		Color _colorEnableTextColor = (isEnable) ? new Color(0f, 0f, 0f, 1f) : new Color(0f, 0f, 0f, 0.5f);

		_godContentButton.interactable = isEnable;			
		_godButton.color = _colorEnable;			
		_godIcon.color = _colorEnable;			
		_godPoints.color = _colorEnable;			
		_godtext.color = _colorEnableTextColor;			
	}

	IEnumerator GetIconPreview() {

		string _file = _parameters.fileName + "_preview.jpg";
		string _path = _server + _file;

		string bundleUrl = TransferFiles.isExistFile(_file);
		
		if(bundleUrl == string.Empty) {
			bundleUrl = _path;
		} else {
			bundleUrl = "file://" + bundleUrl;
		}

		Debug.Log("bundleUrl : " + bundleUrl);
		//Start a download of the given URL
		using(WWW www = new WWW(bundleUrl)) {
			
			//Wait for download to complete
			while(!www.isDone) {
				yield return new WaitForSeconds(0.01f);
				Debug.Log("---- " + www.progress);
			}

			yield return www;

			// An error throws and ends the coroutine before the icon is set, so the progress image
			// stays visible.
			if(www.error != null) {
				throw new Exception("WWW download had an error : " + www.error);
			}

			// The image is also written under persistentDataPath, but only when GetPathInside
			// accepts the combined path.
			string _target = GetPathInside(Application.persistentDataPath, _file);
			if(_target != null) {
				System.IO.File.WriteAllBytes(_target, www.bytes);
			}
			_parameters.songIcon = Sprite.Create (www.texture, new Rect(0, 0, 120f, 120f), Vector2.zero);
		}
		_iconSong.sprite = _parameters.songIcon;
		_progressImage.gameObject.SetActive(false);
	}

	/// <summary>
	/// Resolves fileName against baseFolder (the current directory when baseFolder is null or
	/// empty) and returns the full path only if it starts with the base folder plus a separator;
	/// otherwise it returns null. Base /data with a_preview.jpg gives /data/a_preview.jpg, while
	/// ../a.jpg resolves to /a.jpg and gives null. The added separator keeps a sibling folder such
	/// as /data2 from matching /data.
	/// </summary>
	private static string GetPathInside(string baseFolder, string fileName) {
		string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
		string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, fileName));
		string prefix = root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? root : root + System.IO.Path.DirectorySeparatorChar;
		return full.StartsWith(prefix, StringComparison.Ordinal) ? full : null;
	}

	void SetStateButtons() {
		// Children 0, 1 and 2 of Levels are the easy, medium and hard buttons; each is usable only
		// when its SongData was loaded.
		transform.FindChild("Levels").GetChild(0).GetComponent<Button>().interactable = _parameters.songEasy != null;
		transform.FindChild("Levels").GetChild(1).GetComponent<Button>().interactable = _parameters.songMedium != null;
		transform.FindChild("Levels").GetChild(2).GetComponent<Button>().interactable = _parameters.songHard != null;
	}

	void Start() {
		_anim = transform.FindChild("Levels").gameObject.GetComponent<Animator>();
	}
	
	/// <summary>
	/// Any name containing btnSong opens or starts the song, and exact names then pick a chart. The
	/// god level reuses songHard with level type god.
	/// </summary>
	public void ActionsButtons(GameObject button) {

		if(button.name.Contains("btnSong")) {
			ValidateStateSong();
		}

		switch(button.name) {
			case "btnEasy" :
			    CurrentGameData.Instance.song = _parameters.songEasy;
				ChangeScene("easy");
				break;

			case "btnMedium" :
				CurrentGameData.Instance.song = _parameters.songMedium;
				ChangeScene("medium");
				break;

			case "btnHard" :
				CurrentGameData.Instance.song = _parameters.songHard;
				ChangeScene("hard");
				break;

			case "btnGod" :
				CurrentGameData.Instance.song = _parameters.songHard;
				ChangeScene("god");
				break;
		}
	}

	void ValidateStateSong() {
		if(_parameters.state == "downloaded") {

			// Downloaded songs toggle the difficulty panel. Opening first makes the controller
			// hide other entries' buttons and then plays the preview; closing stops it. Songs not
			// yet downloaded cancel this entry's running coroutines, clear previews through the
			// controller, fetch this song's preview and show the download panel.
			if(!_anim.GetBool("isShow")) {
				_controller.HideAllButtons();
				PreviewSong(true);
				_anim.SetBool("isShow", true);
			} else {
				PreviewSong(false);
				_anim.SetBool("isShow", false);
			}
		} else {
			StopAllCoroutines();
			_controller.DeleteAllPreviews();
			StartCoroutine(DownloadPreviewNewSong());
			_controller.ShowPanelDownload(_parameters);
		}
	}

	public void PreviewSong(bool load) {
		if(load) {			
			BackgroundSong.PauseSong();
			// Each call with true adds a fresh AudioSource to this object; the false branch
			// destroys only the one last stored and resumes the background track.
			_aSource = gameObject.AddComponent<AudioSource>();
			_aSource.clip = _parameters.clip;
			_aSource.Play();
		} else {
			BackgroundSong.PlaySong();
			if(_aSource != null) {
		    	Destroy(_aSource);
			}
		}
	}

	public IEnumerator LoadSong() {

		string bundleUrl = TransferFiles.GetPathFile(_parameters.fileName + ".unity3d", _parameters.location, true);
		
		Debug.Log("bundleUrl : " + bundleUrl);
		
		yield return new WaitForSeconds(.01f);

		//Start a download of the given URL
		using(WWW www = new WWW(bundleUrl)) {

			//Wait for download to complete
			while(!www.isDone) {
				yield return new WaitForSeconds(0.01f);
				Debug.Log("---- " + www.progress);
			}

			yield return www;

			if(www.error != null) {
				throw new Exception("WWW download had an error : " + www.error);
			}
			
			// Assets are looked up by fileName plus fixed suffixes: -Portada for the icon, -song
			// for the clip, and -easy, -medium and -hard for the charts. A missing asset gives
			// null, which SetStateButtons turns into a disabled button.
			_parameters.songIcon = www.assetBundle.LoadAsset(_parameters.fileName + "-Portada", typeof(Sprite)) as Sprite;
			_iconSong.sprite = _parameters.songIcon;
			_progressImage.gameObject.SetActive(false);
			
			_parameters.clip = www.assetBundle.LoadAsset(_parameters.fileName + "-song", typeof(AudioClip)) as AudioClip;			
			_parameters.songEasy = www.assetBundle.LoadAsset(_parameters.fileName + "-easy", typeof(SongData)) as SongData;			
			_parameters.songMedium = www.assetBundle.LoadAsset(_parameters.fileName + "-medium", typeof(SongData)) as SongData;			
			_parameters.songHard = www.assetBundle.LoadAsset(_parameters.fileName + "-hard", typeof(SongData)) as SongData;

			www.assetBundle.Unload(false);
			www.Dispose();
		}
		SetStateButtons();
	}

	public IEnumerator DownloadPreviewNewSong() {

		string bundleUrl = string.Empty;
		
		// Runs only when no clip is cached and either a preview was saved earlier (songDownload)
		// or TransferFiles reports a connection. Otherwise it just hides the buttons and plays any
		// existing clip.
		if(_parameters.clip == null && (_previewParameters.songDownload || TransferFiles.isConnection)) {
			
			Debug.Log ("_previewParameters.songDownload = " + _previewParameters.songDownload);
			if(_previewParameters.songDownload) {
				bundleUrl = TransferFiles.GetPathFile(_parameters.fileName + "-prev.mp3", "extern", true);
				Debug.Log("bundleUrl : " + bundleUrl);
    			yield return StartCoroutine(TransferFiles.GetPreviewFile(bundleUrl, _parameters.fileName + "-prev.mp3", false));
			} else if (TransferFiles.isConnection) {
				bundleUrl = _controller._server + "SongPreview/" + _parameters.fileName + "-prev.mp3";
				Debug.Log("bundleUrl : " + bundleUrl);
				yield return StartCoroutine(TransferFiles.GetPreviewFile(bundleUrl, _parameters.fileName + "-prev.mp3", true));
			}

			// GetPreviewFile leaves its result in the static TransferFiles.clip, so this read must
			// follow the yield.
			_parameters.clip = TransferFiles.clip;

			// The records are written back at indexLevel and songDownload is set, so later clicks
			// take the saved-preview branch; SaveSongList persists both.
			SongListData.songList[_parameters.indexLevel] = _parameters;
			_previewParameters.songDownload = true;
			PreviewSongListData.previewSongList[_parameters.indexLevel] = _previewParameters;		
			_controller.SaveSongList();
		}
		_controller.HideAllButtons();
		if(_parameters.clip != null) {
    		PreviewSong(true);
		}
	}

	public IEnumerator DownloadNewSong () {

		string bundleUrl = _controller._server + Application.platform + "/" + _parameters.fileName + ".unity3d";
		
		Debug.Log("bundleUrl : " + bundleUrl);
		
		_progressBar.gameObject.SetActive(true);

		yield return StartCoroutine(TransferFiles.GetBundleFile(bundleUrl, _progressBar, _parameters.fileName + ".unity3d"));
		
		_parameters.clip = TransferFiles.bundle.LoadAsset(_parameters.fileName + "-song", typeof(AudioClip)) as AudioClip;
		_parameters.songIcon = TransferFiles.bundle.LoadAsset(_parameters.fileName + "-Portada", typeof(Sprite)) as Sprite;
		_parameters.songEasy = TransferFiles.bundle.LoadAsset(_parameters.fileName + "-easy", typeof(SongData)) as SongData;				
		_parameters.songMedium = TransferFiles.bundle.LoadAsset(_parameters.fileName + "-medium", typeof(SongData)) as SongData;				
		_parameters.songHard = TransferFiles.bundle.LoadAsset(_parameters.fileName + "-hard", typeof(SongData)) as SongData;
		TransferFiles.bundle.Unload(false);
		// Downloading costs minScore points, removed through the ControllerPoints found at
		// Canvas/Panel/Points.
		GameObject.Find("Canvas/Panel/Points").GetComponent<ControllerPoints>().RemovePoints(_parameters.minScore);
		_parameters.state = "downloaded";		
		
		// The state is set on both the local record and the SongListData entry before saving.
		// InitItem then reruns so the entry is re-sorted and LoadSong fills its assets.
		SongListData.songList[_parameters.indexLevel].state = "downloaded";
		_controller.SaveSongList();
		EnviarDatosFlurry(SongListData.songList[_parameters.indexLevel]);
		InitItem(_parameters, _controller);
	}

	void EnviarDatosFlurry (SongListParameters sParameters) {
		
		var dictionary = new System.Collections.Generic.Dictionary<string, object> ();		
		dictionary.Add("Song", sParameters.fileName);
		UnityEngine.Analytics.Analytics.CustomEvent("Download", dictionary);
	}

	public void HideButtons() {
		_anim.SetBool("isShow", false);
		PreviewSong(false);
	}

	/// <summary>
	/// Resumes background music, asks the controller for an interstitial and records the level
	/// index, the two-line label and the difficulty in CurrentGameData. It does not load a scene
	/// itself.
	/// </summary>
	void ChangeScene(string level) {
		BackgroundSong.PlaySong();
		_controller.ShowInterstitial();
		CurrentGameData.Instance.levelGame = _parameters.indexLevel;
		CurrentGameData.Instance.songName = _lblSongName.text;
		CurrentGameData.Instance.levelType = level;
	}
}
