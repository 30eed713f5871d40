/*
 * Loads the character list and then the song and preview song lists at startup, first from local
 * files and then, when online, from the server under _domain. LoadInfoGame starts the chain, and
 * each step waits for the one before it: characters, an optional character update, songs and
 * previews, an optional song update, then the new-song popup. Every download goes through
 * TransferFiles.GetTextFile and is read back from the shared static TransferFiles.dataText, so two
 * downloads must never overlap. After a server update, saved progress from the local lists is
 * copied onto the new entries and written to persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

public class AsyncTask : MonoBehaviour
{
	private static AsyncTask _instance;
	public string _domain;
	public string _filenameSongs;
	public string _filenamePreviewSongs;
	public string _filenameSongsIOS;
	public string _filenamePreviewSongsIOS;
	public string _filenameCharacters;
	/// <summary>
	/// Seconds RegisterForNotifications waits before it sets "gcmSuccess" to "true" itself.
	/// </summary>
	public float _timeOut = 60f;
	public GameObject _panelNewSong;

	private NotificationController _notification;

	/// <summary>
	/// If no instance exists yet, this creates a host GameObject for one; Awake then stores it and
	/// keeps it alive across scene loads.
	/// </summary>
	public static AsyncTask instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("AsyncTask").AddComponent<AsyncTask>();
			}
			
			return _instance;
		}
	}
	
	void Awake ()
	{ 
		DontDestroyOnLoad (this); 
		_instance = this; 
	}

	public void LoadInfoGame()
	{
		// Needs a NotificationController on this same GameObject. Character loading runs as a
		// coroutine, so RegisterDevice is called before any list has finished loading.
		_notification = GetComponent<NotificationController>();
		StartCoroutine (LoadCharacterList ());

		_notification.RegisterDevice ();
	}

	IEnumerator LoadSongList ()
	{
		// iPhone builds use the iOS file names; every other platform uses the default ones.
		string file = TransferFiles.GetPathFile(Application.platform == RuntimePlatform.IPhonePlayer ? _filenameSongsIOS : _filenameSongs);
		yield return StartCoroutine (TransferFiles.GetTextFile (file));
		// dataText is read only after the yield, once the download has finished.
		SongListData.LoadText ( TransferFiles.dataText );
		Debug.Log(TransferFiles.dataText);

		file = TransferFiles.GetPathFile(Application.platform == RuntimePlatform.IPhonePlayer ? _filenamePreviewSongsIOS : _filenamePreviewSongs);
		yield return StartCoroutine (TransferFiles.GetTextFile (file));
		PreviewSongListData.LoadText ( TransferFiles.dataText );
		Debug.Log(TransferFiles.dataText);

		Debug.Log ("isConnectionToInternet = " +  TransferFiles.isConnectionToInternet());
		if(TransferFiles.isConnectionToInternet())
		{
			yield return StartCoroutine(UpdateSongList());
		}
		else
		{
			CreatePanelNewSong();
		}
	}

	IEnumerator UpdateSongList ()
	{
		string _path = "http://" + _domain + "/Unity/" + (Application.platform == RuntimePlatform.IPhonePlayer ? _filenameSongsIOS : _filenameSongs);
		// Takes a reference to the locally loaded list before the server text is loaded, so its
		// progress can be copied onto the server entries afterwards.
		List<SongListParameters> _tmpSongs = SongListData.songList;
		yield return StartCoroutine (TransferFiles.GetTextFile (_path));
		SongListData.LoadText ( TransferFiles.dataText );
		Debug.Log(TransferFiles.dataText);
		
		_path = "http://" + _domain + "/Unity/" + (Application.platform == RuntimePlatform.IPhonePlayer ? _filenamePreviewSongsIOS : _filenamePreviewSongs);
		List<PreviewSongListParameters> _tmpPreviewSongs = PreviewSongListData.previewSongList;
		yield return StartCoroutine (TransferFiles.GetTextFile (_path));
		PreviewSongListData.LoadText ( TransferFiles.dataText );
		Debug.Log(TransferFiles.dataText);

		Debug.Log (_tmpSongs.Count);
		Debug.Log (_tmpPreviewSongs.Count);
		Debug.Log (SongListData.songList.Count);
		Debug.Log (PreviewSongListData.previewSongList.Count);

		// Progress is matched by position, so server entry i must be the same song as old entry i.
		// Only the entries both lists hold are merged. Songs past the old count keep the server's
		// values. Each preview entry is replaced by the old entry as a whole.
		for(int i = 0; i < _tmpSongs.Count && i < SongListData.songList.Count; i++)
		{
			Debug.Log ("valor de i = " + i);
			SongListData.songList[i].fileName = _tmpSongs[i].fileName;
			SongListData.songList[i].location = _tmpSongs[i].location;
			SongListData.songList[i].indexLevel = _tmpSongs[i].indexLevel;
			SongListData.songList[i].state = _tmpSongs[i].state;
			SongListData.songList[i].pointsEasy = _tmpSongs[i].pointsEasy;
			SongListData.songList[i].pointsMedium = _tmpSongs[i].pointsMedium;
			SongListData.songList[i].pointsHard = _tmpSongs[i].pointsHard;

			// Copies a reference to the old preview entry into the new list; the server's preview
			// entry is not kept.
			PreviewSongListData.previewSongList[i] = _tmpPreviewSongs[i];
		}

		// Saves each list to persistentDataPath under the same file name it was loaded from.
		SongListData.Instance.Save (Path.Combine (Application.persistentDataPath, (Application.platform == RuntimePlatform.IPhonePlayer ? _filenameSongsIOS : _filenameSongs)));
		PreviewSongListData.Instance.Save (Path.Combine (Application.persistentDataPath, (Application.platform == RuntimePlatform.IPhonePlayer ? _filenamePreviewSongsIOS : _filenamePreviewSongs)));

		// If the loading scene is still active, waits until the end of the frame before the popup
		// is created.
		if (Application.loadedLevelName == "Scene 0 - Loading") {
			Debug.Log ("aun seguimos en esta escena");
			yield return new WaitForEndOfFrame();
		}
		CreatePanelNewSong ();
	}

	void CreatePanelNewSong ()
	{
		// The popup is skipped on the first run, because the key is only set after this check. It
		// needs an object named "Canvas" in the scene.
		if (PlayerPrefs.HasKey("NO_ES_PRIMERA_VEZ"))
		{
			GameObject clone = Instantiate(_panelNewSong) as GameObject;
			clone.transform.parent = GameObject.Find("Canvas").transform;
			clone.transform.localScale = Vector3.one;
			clone.GetComponent<RectTransform>().localPosition = Vector3.zero;
			clone.GetComponent<ControllerPopupNewSong>().Init();
		}
		PlayerPrefs.SetString ("NO_ES_PRIMERA_VEZ", "HOLA");
	}

	private IEnumerator LoadCharacterList()
	{
		string file = TransferFiles.GetPathFile(_filenameCharacters);
		Debug.Log ("file : " + file);
		yield return StartCoroutine (TransferFiles.GetTextFile (file));
		Debug.Log(TransferFiles.dataText);
		CharacterListData.LoadText ( TransferFiles.dataText );

		// Runs the server update only when online. LoadSongList is started in either case, and
		// this coroutine does not wait for it.
		if (TransferFiles.isConnectionToInternet ())
		{
			yield return StartCoroutine(UpdateCharacterList());
		}

		StartCoroutine (LoadSongList ());
	}

	IEnumerator UpdateCharacterList()
	{
		string _path = "http://" + _domain + "/Unity/" + _filenameCharacters;
		// CharacterListData.LoadText assigns a new list, so this reference still holds the local
		// entries after the server list is loaded.
		List<CharacterListParameters> _tmpChar = CharacterListData.characterList;
		yield return StartCoroutine (TransferFiles.GetTextFile (_path));
		Debug.Log(TransferFiles.dataText);
		CharacterListData.LoadText ( TransferFiles.dataText );

		for(int i = 0; i < _tmpChar.Count && i < CharacterListData.characterList.Count; i++)
		{
			CharacterListData.characterList[i].state = _tmpChar[i].state;
			// The first character is always marked as updated; every other character keeps its old
			// flag.
			CharacterListData.characterList[i].isUpdate = i == 0 ? true : _tmpChar[i].isUpdate;
		}

		// Saves under the fixed name "CharacterList.xml", not under _filenameCharacters.
		CharacterListData.Instance.Save (Path.Combine (Application.persistentDataPath,"CharacterList.xml"));
	}

	IEnumerator RegisterForNotifications()
	{
		float _initTime = Time.time;
		// Polls every 0.1 s while the value is "false". If the key is missing, GetString returns
		// "", so the loop does not run at all. Once _timeOut has passed, the value is set to
		// "true", which ends the loop.
		while(PlayerPrefs.GetString("gcmSuccess") == "false")
		{
			float _currentTime = Time.time;
			if((_currentTime-_initTime) > _timeOut)
			{
				PlayerPrefs.SetString("gcmSuccess", "true");
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
