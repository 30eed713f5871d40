using UnityEngine;

/// <summary>
/// Carries the next game's choices across scene loads in one object that Instance creates on first
/// use; SetStyleGame turns levelType into a number.
/// </summary>
public class CurrentGameData : MonoBehaviour
{
	public string levelType;
	public int charIndex;
	public string charName;
	public GameObject character;
	public SongData song;
	public int levelGame;
	public string songName;
	public int style;
	public int countSongLoked;

	private static CurrentGameData _instance;

	public static CurrentGameData Instance {
		get {
			if ( _instance == null ) {
				_instance = new GameObject("CurrentGameData").AddComponent<CurrentGameData>();
			}
			return _instance;
		}
	}

	void Awake () {
		DontDestroyOnLoad(this);
		_instance = this;
	}

	public void SetStyleGame () {
		switch(levelType) {
			case "medium" : style = 1; break;
			case "hard" : style = 2; break;
			case "god" : style = 3; break;
			// easy, null and any unknown word all give style 0.
			default : style = 0; break;
		}
	}
}
