using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.IO;
using System;

/// <summary>
/// Offers the newest song once. Init shows the popup only when the song is not yet downloaded and
/// has not been shown before. DescagarCancion checks the points, then the connection.
/// ContinueDownload gets the bundle, charges the points, saves both lists and starts the song.
/// </summary>
public class ControllerPopupNewSong : MonoBehaviour {

	public Image _backg;
	public Image _icon;
	public Text _songName;
	public Text _songSize;
	public Text _message;
	public GameObject _btnCancel;
	public GameObject _btnDownload;
	public Slider _progress;
	public Animator _anim;

	private PreviewSongListParameters _param;
	private SongListParameters _songParam;
	private string _server = "https://www.dance-server.example/Unity/";

	public void Init(){

		// The last preview entry and the last song entry are treated as the same song, and an
		// empty list would throw here.
		_param = PreviewSongListData.previewSongList[PreviewSongListData.previewSongList.Count-1];
		_songParam = SongListData.songList[SongListData.songList.Count-1];
		if(_songParam.state != "downloaded" && !_param.isShowing){
			_param.isShowing = true;
			// The flagged entry is written back and saved, so a later Init finds isShowing set and
			// skips the popup.
			PreviewSongListData.previewSongList[PreviewSongListData.previewSongList.Count-1] = _param;
			PreviewSongListData.Instance.Save(
				Path.Combine(Application.persistentDataPath, "PreviewSongList.xml"));	

			_songName.text = _param.songBand+ " - "+_param.songName;
			_songSize.text = _songParam.packSize;
			StartCoroutine(GetIconPreview());

			ShowPopup();
		}
	}

	IEnumerator GetIconPreview(){
		
		string _file = _songParam.fileName + "_preview_new.jpg";
		string _path = _server + "imgpreviewsong/" + _file;

		string bundleUrl = TransferFiles.isExistFile( _file);
		if(bundleUrl == string.Empty){
			bundleUrl = _path;
		}else{
			bundleUrl ="file://"+ bundleUrl;
		}
		
		Debug.Log("bundleUrl : "+bundleUrl);

		using (WWW www = new WWW(bundleUrl)) {
			
			while (!www.isDone){
				
				yield return new WaitForSeconds(0.01f);
				Debug.Log("---- "+www.progress);
			}
			yield return www;
			
			// An error throws and ends the coroutine, so nothing is cached and the icon keeps its
			// current sprite.
			if (www.error != null) {
				
				
				throw new Exception("WWW download had an error : " + www.error);
			}

			// The image is stored under the same file name, so the next lookup can find the local
			// copy. The sprite takes a 200 by 200 region from the lower-left corner, so the image
			// must be at least that size.
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, _file), www.bytes); 
			_icon.sprite = Sprite.Create(www.texture, new Rect(0,0,200,200), Vector2.zero);
			
		}	
	}

	public void ShowPopup(){
		Debug.Log("ShowPopup");
		_anim.SetTrigger("show");
	}
	public void HidePopup(){
		_anim.SetTrigger("hide");
	}

	public void DescagarCancion(){
		Debug.Log("ShowPopup");
		// The points are checked before the connection. For example, with a minScore of 80 and 50
		// points, the error message receives 80 and "30".
		if(ControllerPoints.GetPoints >= _songParam.minScore){
			if(TransferFiles.isConnection){
				_anim.SetTrigger("showDownload");
			}else{
				_btnDownload.SetActive(false);
				_message.text = Utility.GetTextLocalize("titlePopupInternet");
				_anim.SetTrigger("showError");
			}
		}else{
			_btnDownload.SetActive(false);
			_message.text = string.Format(Utility.GetTextLocalize("titlePopupNoDownload2"), _songParam.minScore, (_songParam.minScore - ControllerPoints.GetPoints).ToString());
			_anim.SetTrigger("showError");
		}
	}		

	public void ContinueDownload(){
		_btnCancel.SetActive(false);
		_btnDownload.SetActive(false);
		StartCoroutine(Download());
	}

	IEnumerator Download (){
		
		// The bundle path is built from the running platform's enum name and the song's file name.
		string bundleUrl = _server+Application.platform+"/"+_songParam.fileName+".unity3d";
		Debug.Log("bundleUrl : "+bundleUrl);
		// Waits until TransferFiles has filled TransferFiles.bundle, updating the slider as it
		// goes. The assets below are all read from that bundle.
		yield return StartCoroutine(TransferFiles.GetBundleFile(bundleUrl, _progress, _songParam.fileName+".unity3d"));					
		_songParam.clip = TransferFiles.bundle.LoadAsset(_songParam.fileName+"-song", typeof(AudioClip)) as AudioClip;
		_songParam.songIcon = TransferFiles.bundle.LoadAsset(_songParam.fileName+"-Portada", typeof(Sprite)) as Sprite;
		_songParam.songEasy = TransferFiles.bundle.LoadAsset(_songParam.fileName+"-easy", typeof(SongData)) as SongData;
		_songParam.songMedium = TransferFiles.bundle.LoadAsset(_songParam.fileName+"-medium", typeof(SongData)) as SongData;
		_songParam.songHard = TransferFiles.bundle.LoadAsset(_songParam.fileName+"-hard", typeof(SongData)) as SongData;
		// Unload(false) frees the bundle but keeps the assets already loaded from it.
		TransferFiles.bundle.Unload(false);
		// Points are deducted only after a successful download, using the ControllerPoints found
		// at this hierarchy path.
		GameObject.Find("Canvas/Panel/Points").GetComponent<ControllerPoints>().RemovePoints(_songParam.minScore);
		_songParam.state = "downloaded";
		
		// The entry at indexLevel and the last entry are both marked as downloaded; when
		// indexLevel is the last position, they are the same entry.
		SongListData.songList[_songParam.indexLevel].state = "downloaded";	
		SongListData.songList[SongListData.songList.Count-1] = _songParam;
		SongListData.Instance.Save(Path.Combine(Application.persistentDataPath, "SongList.xml"));

		PreviewSongListData.previewSongList[PreviewSongListData.previewSongList.Count-1] = _param;
		PreviewSongListData.Instance.Save(Path.Combine(Application.persistentDataPath, "PreviewSongList.xml"));

		// The new song starts at medium difficulty with the first character.
		CurrentGameData.Instance.charIndex = 0;
		CurrentGameData.Instance.charName = CharacterListData.characterList[0].charName;
		CurrentGameData.Instance.song = _songParam.songMedium;
		CurrentGameData.Instance.levelGame = _songParam.indexLevel;
		CurrentGameData.Instance.songName = _songName.text;
		CurrentGameData.Instance.levelType = "medium";

		Application.LoadLevel("Scene 4 - PreviusGame");		
	}

	public void CancelDownload(){
		// Stops both the icon load and any download in progress, so no points are deducted and the
		// lists are not saved.
		StopAllCoroutines();
		_anim.SetTrigger("hide");
	}

}
