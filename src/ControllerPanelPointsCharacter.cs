/*
 * Shows the unlock panel for one character and enables its download button only when the saved
 * point total covers the character's price. Otherwise it shows a localized message with the
 * current points and the shortfall. SetDataCharacter must run first, because GoStore and
 * GoDownload both use the character and index it stores.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ControllerPanelPointsCharacter : MonoBehaviour {

	public Text _titelSong;
	public Text _message;
	public Image _icon;
	public List<Sprite> _images = new List<Sprite>();
	public Button _download;
	public ControllerPoints _points;
	public ControllerCharacter _controller;

	private CharacterListParameters _char;
	private int _indexChar;

	/// <summary>
	/// The index selects the icon from _images, so it must be a valid position in that list. For
	/// example, with 30 saved points and a price of 50, the button stays disabled and the message
	/// receives "30" and 20.
	/// </summary>
	public void SetDataCharacter(CharacterListParameters character, int index){

		_char = character;
		Debug.Log("_song.minScore = " + _char.price + " --- _points.GetPoints() = "+ ControllerPoints.GetPoints);
		// The panel starts locked on every call, so a reused panel does not keep the unlocked
		// state from an earlier, cheaper character.
		_download.interactable = false;
		_message.gameObject.SetActive(true);
		if(ControllerPoints.GetPoints >= _char.price){
			_download.interactable = true;
			_message.gameObject.SetActive(false);
		}else{
			// MOSTRAR MESAJE NO TIENES PUNTOS
			Debug.Log("DEBERIA DE MOSTRAR MENSAJE DE NO PUNTOS");
			_message.text = string.Format(Utility.GetTextLocalize("titlePopupInsufficientPoints"), ControllerPoints.GetPoints.ToString(), (_char.price - ControllerPoints.GetPoints));
		}

		_indexChar = index;
		_titelSong.text = _char.charTitle;
		_icon.sprite = _images[_indexChar];
	}

	public void GoStore(){
		// The store singleton gets the character and index before the scene changes.
		ControllerCharacterStore.instance.SaveDataSelectChar(_char, _indexChar);
		Application.LoadLevel("Scene 6 - Store");	
	}

	public void GoDownload(){
		// The panel hides before branching. With a connection, ControllerCharacter validates the
		// selection; without one, it shows its no-internet panel.
		gameObject.SetActive(false);
		if(TransferFiles.isConnection){
			_controller.ValidateSelection();
		}else{
			_controller.ShowPanelInternet(true);
		}
	}

	public void GoHide(){
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

}
