/*
 * Holds one preview entry's name, band, download flag and showing flag. XmlSerializer writes each
 * of the four public properties as an element named after it, and each setter skips storing a
 * value equal to the current one.
 */
using UnityEngine;
public class PreviewSongListParameters
{
	public string songName{
		get {
			return _songName;
		}
		set {
			if(_songName != value)
				_songName = value;
		}
	}

	public string songBand{
		get {
			return _songBand;
		}
		set {
			if(_songBand != value)
				_songBand = value;
		}
	}

	public bool songDownload{
		get {
			return _songDownload;
		}
		set {
			if(_songDownload != value)
				_songDownload = value;
		}
	}

    public bool isShowing{
        get {
            return _isShowing;
        }
        set {
            if(_isShowing != value)
                _isShowing = value;
        }
    }

	string _songName;
	string _songBand;
	bool _songDownload;
    bool _isShowing;
}
