/*
 * Singleton that survives scene loads and carries a chosen dancer and its index between scenes.
 * SaveDataSelectChar raises showStore, and ControllerCharacter.Awake reads the flag and clears it
 * to reopen the purchase popup.
 */
using UnityEngine;

public class ControllerCharacterStore : MonoBehaviour 
{		
	private bool _showStore = false;	
	private CharacterListParameters _curChar;
	private int _indexChar;

	private static ControllerCharacterStore _instance;

	public static ControllerCharacterStore instance
	{
		get
		{
			// On first use with no registered instance, creates a host GameObject; Awake then
			// registers the component and keeps it across scene loads.
			if(_instance == null)
				_instance = new GameObject("ControllerCharacterStore").AddComponent<ControllerCharacterStore>();
			return _instance;
		}
	}

	public bool showStore
	{
		set
		{
			_showStore = value;
		}
		get
		{
			return _showStore;
		}
	}

	public CharacterListParameters curChar
	{
		set
		{
			_curChar = value;
		}
		get
		{
			return _curChar;
		}
	}

	public int indexChar
	{
		set
		{
			_indexChar = value;
		}
		get
		{
			return _indexChar;
		}
	}

	void Awake () 
	{
		DontDestroyOnLoad(this);
		_instance = this;
	}

	public void SaveDataSelectChar(CharacterListParameters character, int index) 
	{
		_showStore = true;
		_curChar = character;
		_indexChar = index;
	}
}
