/*
 * Start writes default sound, character and volume settings into PlayerPrefs when they are
 * missing. It then starts background music if enabled, calls AsyncTask.instance.LoadInfoGame and
 * loads the main scene. The coroutines form a chain in which each stage starts the next: the song
 * and preview lists are read from local files and, when online, refreshed from _domain; then the
 * character list is handled the same way; then comes a wait for the notification flag; and finally
 * the main scene loads. Each list stage advances _progressBar by one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.IO;

public class ControllerLoading : MonoBehaviour {

	public string _domain;
	
	public string _filenameSongs;
	public string _filenamePreviewSongs;
	public string _filenameCharacters;
	public Slider _progressBar;
	public float _timeOut = 60f;

	private NotificationController _notification;
	
	public string _server;
	public string _fileName;
	public string _fileNamePreview;
	
	void Start() {

		// Flags are stored as the strings true and false, which ControllerMain later feeds to
		// bool.Parse.
		if (!PlayerPrefs.HasKey("enable_song")) {
			PlayerPrefs.SetString("enable_song", "true");
		}

		if(PlayerPrefs.GetString("enable_song") == "true") {			
			BackgroundSong.PlaySong();
		}

		if (!PlayerPrefs.HasKey("enable_character")) {
			PlayerPrefs.SetString("enable_character", "true");
		}

		if (!PlayerPrefs.HasKey("volum_value")) {
			PlayerPrefs.SetFloat("volum_value", 1.0f);
		}
		BackgroundSong.maxVolum = PlayerPrefs.GetFloat("volum_value");

		AsyncTask.instance.LoadInfoGame();

		ChangeScene();
	}

	IEnumerator LoadSongList() {

		string file = TransferFiles.GetPathFile(_filenameSongs);

		yield return StartCoroutine(TransferFiles.GetTextFile(file));		
		SongListData.LoadText(TransferFiles.dataText);
		Debug.Log(TransferFiles.dataText);

		file = TransferFiles.GetPathFile(_filenamePreviewSongs);

		yield return StartCoroutine(TransferFiles.GetTextFile(file));		
		PreviewSongListData.LoadText(TransferFiles.dataText);
		Debug.Log(TransferFiles.dataText);

		if (TransferFiles.isConnectionToInternet()) {
			yield return StartCoroutine(UpdateSongList());
		}

		_progressBar.value ++;

		StartCoroutine(LoadCharacterList());
	}

	IEnumerator UpdateSongList() {

		string _path = "http://" + _domain + "/Unity/" + _filenameSongs;
		// Holds the list from before the reload so per-song local fields can be copied across by
		// position.
		List<SongListParameters> _tmpSongs = SongListData.songList;

		yield return StartCoroutine(TransferFiles.GetTextFile(_path));		
		SongListData.LoadText(TransferFiles.dataText);
		Debug.Log(TransferFiles.dataText);

		_path = "http://" + _domain + "/Unity/" + _filenamePreviewSongs;
		List<PreviewSongListParameters> _tmpPreviewSongs = PreviewSongListData.previewSongList;

		yield return StartCoroutine(TransferFiles.GetTextFile(_path));		
		PreviewSongListData.LoadText(TransferFiles.dataText);
		Debug.Log(TransferFiles.dataText);

		Debug.Log (_tmpSongs.Count);
		Debug.Log (_tmpPreviewSongs.Count);
		Debug.Log (SongListData.songList.Count);
		Debug.Log (PreviewSongListData.previewSongList.Count);

		// Copies fileName, location, indexLevel, minScore and state from each old entry onto the
		// same index of the new list, and replaces the preview entry whole. The new lists need at
		// least as many entries as the old ones. With 3 old and 5 new entries, entries 3 and 4
		// stay as served.
		for(int i=0; i < _tmpSongs.Count; i++) {
			Debug.Log ("valor de i = " + i);
			SongListData.songList[i].fileName = _tmpSongs[i].fileName;
			SongListData.songList[i].location = _tmpSongs[i].location;
			SongListData.songList[i].indexLevel = _tmpSongs[i].indexLevel;
			SongListData.songList[i].minScore = _tmpSongs[i].minScore;
			SongListData.songList[i].state = _tmpSongs[i].state;
			PreviewSongListData.previewSongList[i] = _tmpPreviewSongs[i];
		}

		SongListData.Instance.Save(Path.Combine(Application.persistentDataPath, "SongList.xml"));
		PreviewSongListData.Instance.Save(Path.Combine(Application.persistentDataPath, "PreviewSongList.xml"));
	}

	IEnumerator LoadCharacterList() {

		string file = TransferFiles.GetPathFile(_filenameCharacters);

		yield return StartCoroutine(TransferFiles.GetTextFile(file));
		CharacterListData.LoadText(TransferFiles.dataText);
		
		if (TransferFiles.isConnectionToInternet()) {
			yield return StartCoroutine(UpdateCharacterList());
		}

		_progressBar.value ++;

		StartCoroutine(RegisterForNotifications());
	}

	IEnumerator UpdateCharacterList() {
		
		string _path = "http://" + _domain + "/Unity/" + _filenameCharacters;

		List<CharacterListParameters> _tmpChar = CharacterListData.characterList;

		yield return StartCoroutine(TransferFiles.GetTextFile(_path));
		CharacterListData.LoadText(TransferFiles.dataText);
		
		// Only each character's state carries over from the old list, again matched by position.
		for(int i=0; i < _tmpChar.Count; i++) {
			CharacterListData.characterList[i].state = _tmpChar[i].state;
		}

		CharacterListData.Instance.Save(Path.Combine(Application.persistentDataPath, "CharacterList.xml"));
	}

	IEnumerator RegisterForNotifications() {

		float _initTime = Time.time;
		// Waits in 0.1 s steps while gcmSuccess is the string false. After _timeOut seconds (60 by
		// default) the flag is forced to true, so the next check exits. A missing key reads as an
		// empty string, so the loop is skipped.
		while(PlayerPrefs.GetString("gcmSuccess") == "false") {
			float _currentTime = Time.time;
			Debug.Log ("diferencia = " + (_currentTime - _initTime));
			if((_currentTime - _initTime) > _timeOut) {
				PlayerPrefs.SetString("gcmSuccess", "true");
			}
			yield return new WaitForSeconds(0.1F);
		}
		ChangeScene();
	}

	IEnumerator LoadCharacterGame() {

		_progressBar.maxValue += CharacterListData.characterList.Count;

		for (int i=0; i < CharacterListData.characterList.Count; i++) {

			CharacterListParameters charac = CharacterListData.characterList[i];

			string bundleUrl = TransferFiles.GetPathFile(charac.fileName + ".unity3d", charac.location, true);

			yield return StartCoroutine(TransferFiles.GetBundleFile(bundleUrl, _progressBar));
			charac.characterGame = TransferFiles.bundle.LoadAsset(charac.charName, typeof(GameObject)) as GameObject;

			CharacterListData.characterList[i] = charac;

			// Rounds progress up after each bundle, so 2.4 becomes 3 and each character adds one
			// whole step to the extended maximum.
			_progressBar.value = Mathf.CeilToInt(_progressBar.value);
		}		
		ChangeScene();
	}

	private void ChangeScene() {
		Application.LoadLevel("Scene 1 - Main");
	}
}
