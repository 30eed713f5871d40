/*
 * Keeps the song list in one persistent object that survives scene loads and is created on first
 * use of Instance. Load and LoadText replace the list with the result from SongListXML, and Save
 * writes the current list to the given file.
 */
using System.Collections.Generic;
using UnityEngine;
using SongListInfo;

public class SongListData : MonoBehaviour
{
	private static SongListData _instance;
	// -- lista de las canciones --
	public List<SongListParameters> _songListParameters = new List<SongListParameters>();

	public static List<SongListParameters> songList{
		get {
			return Instance._songListParameters;
		}
		set {
			Instance._songListParameters = value;
		}
	}
	public static SongListData Instance {
		get {
			if ( _instance == null ) {
				_instance = new GameObject("SongListData").AddComponent<SongListData>();
			}
			return _instance;
		}
	}
	void Awake () {
		DontDestroyOnLoad(this);
		_instance = this;
	}
	public void Save( string file ) {
		SongListXML data = new SongListXML();
		data.Save( file, Instance._songListParameters);
	}
	
	public static void Load( string file ) {
		Instance._songListParameters = SongListXML.Load(file).songListParameters;
	}

	public static void LoadText( string data ) {
		Instance._songListParameters = SongListXML.LoadFromText( data ).songListParameters;
	}
}
