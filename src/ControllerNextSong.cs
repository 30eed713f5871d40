/*
 * Holds an icon and title for a next song; SetNextSong does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerNextSong : MonoBehaviour {

	public Image _icon;
	public Text _titeSong;


	int _minSong;
	int _indexSong;



	public void SetNextSong () {
		
	}

}
