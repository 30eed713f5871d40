/*
 * Shows the unlock panel for one song. The download button is enabled only when the saved points
 * reach the song's minScore; otherwise a localized message shows the required score and the
 * shortfall. The title comes from the preview list entry at the song's indexLevel. Downloading is
 * handed to ControllerSongs, and GoHide also clears its previews.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerPanelPointsSong : MonoBehaviour {
	
	public Text _titelSong;
	public Text _message;
	public Image _icon;
	public Button _download;
	public ControllerPoints _points;
	public ControllerSongs _controller;

	private SongListParameters _song;

	void Start () {
	
	}

	/// <summary>
	/// For example, with a minScore of 100 and 40 saved points, the button stays locked and the
	/// message receives "100" and 60.
	/// </summary>
	public void SetDataSong(SongListParameters song){

		_song = song;
		Debug.Log("_song.minScore = " + _song.minScore + " --- _points.GetPoints() = "+ ControllerPoints.GetPoints);
		_download.interactable = false;
		_message.gameObject.SetActive(true);
		if(ControllerPoints.GetPoints >= _song.minScore){
			_download.interactable = true;
			_message.gameObject.SetActive(false);
		}else{
			// MOSTRAR MESAJE NO TIENES PUNTOS
			Debug.Log("DEBERIA DE MOSTRAR MENSAJE DE NO PUNTOS");
			_message.text = string.Format(Utility.GetTextLocalize("titlePopupNoDownload"), _song.minScore.ToString(), _song.minScore - ControllerPoints.GetPoints);
		}


		// indexLevel must be a valid position in the preview list, or this lookup fails.
		PreviewSongListParameters song_preview = PreviewSongListData.Instance._previewSongListParameters[song.indexLevel];
		_titelSong.text = song_preview.songName + "\n" + song_preview.songBand;
		_icon.sprite = song.songIcon;
	}

	public void GoStore(){
		ControllerSongStore.instance.SaveDataSelectSong(_song);
		Application.LoadLevel("Scene 6 - Store");	
	}

	public void GoDownload(){
		gameObject.SetActive(false);
		if(TransferFiles.isConnection){
			// The security panel receives the level index and the cost, so the points are deducted
			// there rather than here.
			_controller.ShowPanelSecurity(true, _song.indexLevel, _song.minScore);
		}else{
			_controller.ShowPanelInternet(true);
		}
	}

	public void GoHide(){
		StopAllCoroutines();
		_controller.DeleteAllPreviews();
		gameObject.SetActive(false);
	}
}
