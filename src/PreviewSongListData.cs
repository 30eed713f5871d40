/*
 * Holds the preview song list in one persistent object and moves it to and from XML through
 * PreviewSongListXML. Load and LoadText replace the whole list with the deserialized one, while
 * Save writes the current list to a file. previewSongList reads and writes that same list through
 * Instance, which creates the object on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using PreviewSongListInfo;

public class PreviewSongListData : MonoBehaviour
{
	private static PreviewSongListData _instance;
	// -- lista de las canciones --
	public List<PreviewSongListParameters> _previewSongListParameters = new List<PreviewSongListParameters>();

	public static List<PreviewSongListParameters> previewSongList{
		get {
			return Instance._previewSongListParameters;
		}
		set {
			Instance._previewSongListParameters = value;
		}
	}
    
	public static PreviewSongListData Instance {
		get {
			if ( _instance == null ) {
				_instance = new GameObject("PreviewSongListData").AddComponent<PreviewSongListData>();
			}
			return _instance;
		}
	}

	void Awake () {
		DontDestroyOnLoad(this);
		_instance = this;
	}
	
	public void Save( string file ) {
		PreviewSongListXML data = new PreviewSongListXML();
		data.Save( file, Instance._previewSongListParameters);
	}
	
	public static void Load( string file ) {
		Instance._previewSongListParameters = PreviewSongListXML.Load(file).previewSongListParameters;
	}

	public static void LoadText( string data ) {
		Instance._previewSongListParameters = PreviewSongListXML.LoadFromText( data ).previewSongListParameters;
	}
}
