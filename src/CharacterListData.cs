/*
 * Holds the character catalog as a singleton list that survives scene loads. Its entries are read
 * and written as XML by CharacterListXML. Load and LoadText replace the whole list object, so any
 * reference taken earlier keeps the old entries. UpdateCharacterList in AsyncTask relies on this
 * to merge progress.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

[Serializable]
public class CharacterListParameters
{
	private string _parentFile;
	private string _location;
	private string _fileName;
	private string _charName;
	private string _charTitle;
	private string _state;	
	private GameObject _character;
	private GameObject _characterGame;
	private int _price;
	private bool _isUpdate;

	public string parentFile
	{
		get{
			return _parentFile;
		}set{
			if(_parentFile != value)
			{
				_parentFile = value;
			}
		}
	}
	public string location
	{
		get{
			return _location;
		}set{
			if(_location != value)
			{
				_location = value;
			}
		}
	}
	public string fileName
	{
		get{
			return _fileName;
		}set{
			if(_fileName != value)
			{
				_fileName = value;
			}
		}
	}
	public string charName
	{
		get{
			return _charName;
		}set{
			if(_charName != value)
			{
				_charName = value;
			}
		}
	}
	public string charTitle
	{
		get{
			return _charTitle;
		}set{
			if(_charTitle != value)
			{
				_charTitle = value;
			}
		}
	}
	public string state
	{
		get{
			return _state;
		}set{
			if(_state != value)
			{
				_state = value;
			}
		}
	}
	/// <summary>
	/// The runtime GameObject references are left out of the XML, so they are empty after every
	/// load.
	/// </summary>
	[XmlIgnore]
	public GameObject character
	{
		get{
			return _character;
		}set{
			if(_character != value)
			{
				_character = value;
			}
		}
	}
	[XmlIgnore]
	public GameObject characterGame
	{
		get{
			return _characterGame;
		}set{
			if(_characterGame != value)
			{
				_characterGame = value;
			}
		}
	}
	public int price
	{
		get{
			return _price;
		}set{
			if(_price != value)
			{
				_price = value;
			}
		}
	}
	public bool isUpdate
	{
		get{
			return _isUpdate;
		}set{
			if(_isUpdate != value)
			{
				_isUpdate = value;
			}
		}
	}
}

public class CharacterListData : MonoBehaviour
{
	private static CharacterListData _instance;
	/// <summary>
	/// Public so it can also be filled in the Inspector; the static characterList reads and writes
	/// this same field.
	/// </summary>
	public List<CharacterListParameters> _characterListParameters = new List<CharacterListParameters>();

	public static List<CharacterListParameters> characterList
	{
		get{
			return Instance._characterListParameters;
		}set{
			Instance._characterListParameters = value;
		}
	}

	public static CharacterListData Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("CharacterListData").AddComponent<CharacterListData>();
			}

			return _instance;
		}
	}

	void Awake ()
	{
		DontDestroyOnLoad (this);
		_instance = this;
	}

	public void Save(string file)
	{
		// Although this is an instance method, it always saves the list held by the shared
		// Instance. FileMode.Create overwrites any existing file.
		new CharacterListInfo.CharacterListXML().Save(file, Instance._characterListParameters);
	}

	public static void Load(string file)
	{
		Instance._characterListParameters = CharacterListInfo.CharacterListXML.Load(file).characterListParameters;
	}

	public static void LoadText(string data)
	{
		// Replaces the list with a new one parsed from the text; the old list object is left
		// unchanged.
		Instance._characterListParameters = CharacterListInfo.CharacterListXML.LoadFromText(data).characterListParameters;
	}
}
