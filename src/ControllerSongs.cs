using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds the song list. Awake reads and clears the store's return flag, and LoadSongs waits until
/// SongListData holds songs. It then clones the item prefab once per song under _listSongs and
/// keeps each clone by its song's indexLevel. Items call back into the Show methods.
/// ShowPanelSecurity records the index that the security panel's accept button later uses to start
/// that item's download. Leaving the scene stops any previews first.
/// </summary>
public class ControllerSongs : MonoBehaviour {

	public string _server;
	public GameObject _itemSong;
	public Transform _listSongs;
	public GameObject _panelDownload;
	public GameObject _panelSecurity;
	public Text _lblSecurity;
	public GameObject _panelInternet;

	/// <summary>
	/// Keyed by song.indexLevel; a duplicate indexLevel overwrites the earlier entry, so that item
	/// stays in the list but is no longer reached by the loops below.
	/// </summary>
	private Dictionary<int, ControllerItemSong> _items = new Dictionary<int, ControllerItemSong>();
	/// <summary>
	/// Set by ShowPanelSecurity and read by btnAcceptS; the lookup throws if the index was never an
	/// item key.
	/// </summary>
	private int _securityIndex;

	void Awake () {
		// Set by ControllerPanelPointsSong.GoStore; cleared so a later visit opens the plain list.
		SongListParameters curSong = null;
		if(ControllerSongStore.instance.showStore) {
			ControllerSongStore.instance.showStore = false;
			curSong = ControllerSongStore.instance.curSong;
		}
		StartCoroutine(LoadSongs(curSong));
	}

	IEnumerator LoadSongs (SongListParameters curSong) {
		CurrentGameData.Instance.countSongLoked = 0;
		// Polls once a frame; if the list never fills, no items are built and the coroutine keeps
		// waiting.
		while(SongListData.songList.Count == 0)
			yield return new WaitForEndOfFrame();

		for(int i = 0; i < SongListData.songList.Count; i++) {
			SongListParameters song = SongListData.songList[i];
			GameObject clone = (GameObject) Instantiate(_itemSong);
			// Reparenting keeps the world scale, so the local scale is reset to one afterwards.
			clone.transform.parent = _listSongs;
			clone.transform.localScale = Vector3.one;
			ControllerItemSong item = clone.GetComponent<ControllerItemSong>();
			_items[song.indexLevel] = item;
			item.InitItem(song, this);
		}

		if(curSong != null) {
			// Opened only after every item exists, so the panel shows over a complete list.
			ShowPanelDownload(curSong);
		}
	}

	public void ActionsButtons (GameObject button) {
		switch(button.name) {
			case "btnBack" :
				DeleteAllPreviews();
				SceneManager.LoadScene("Scene 2 - Characters");
				break;
			case "btnAcceptS" :
				_panelSecurity.SetActive(false);
				// The coroutine runs on the item itself, so the download belongs to that item's
				// lifetime.
				ControllerItemSong item = _items[_securityIndex];
				item.StartCoroutine(item.DownloadNewSong());
				break;
			case "btnCancelS" :
				_panelSecurity.SetActive(false);
				DeleteAllPreviews();
				break;
			case "btnCloseI" :
				ShowPanelInternet(false);
				break;
		}
	}

	public void ShowPanelDownload (SongListParameters song) {
		_panelDownload.SetActive(true);
		_panelDownload.GetComponent<ControllerPanelPointsSong>().SetDataSong(song);
	}

	public void ShowPanelSecurity (bool show, int indexLevel, int minScore) {
		_panelSecurity.SetActive(show);
		if(show) {
			_securityIndex = indexLevel;
			_lblSecurity.text = string.Format(Utility.GetTextLocalize("titlePopupSecurity"), minScore);
		}
	}

	public void ShowPanelInternet (bool show) {
		_panelInternet.SetActive(show);
	}

	// Only an item playing a preview holds an AudioSource.
	public void DeleteAllPreviews () {
		foreach(ControllerItemSong item in _items.Values) {
			if(item != null && item.GetComponent<AudioSource>() != null) {
				item.PreviewSong(false);
			}
		}
	}

	public void HideAllButtons () {
		foreach(ControllerItemSong item in _items.Values) {
			if(item != null) {
				item.HideButtons();
			}
		}
	}

	public void SaveSongList () {
		// The file names are the ones the loading scene is given, so the saved lists are in the
		// place it reads.
		SongListData.Instance.Save(Path.Combine(Application.persistentDataPath, "SongList.xml"));
		PreviewSongListData.Instance.Save(Path.Combine(Application.persistentDataPath, "PreviewSongList.xml"));
	}

	public void ShowInterstitial () {
		// When interstitials are ready, MyAds is told which scene to load after the ad; otherwise
		// the scene loads at once.
		if(MyAds.IsInterstitialInitialized) {
			MyAds.SetNextSceneAds = "Scene 4 - PreviusGame";
			MyAds.ShowInterstitial();
		} else {
			SceneManager.LoadScene("Scene 4 - PreviusGame");
		}
	}
}
