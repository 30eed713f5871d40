using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Supplies translated strings. The language is kept in PlayerPrefs; on first read it becomes the
/// system language if a Languages resource exists for it, else English. GetText reloads the
/// key=value file only when the language differs from the cached one. Setting the language
/// retranslates every live Localize.
/// </summary>
public class Localization : MonoBehaviour {

	private static Localization _instance;
	private string _language;
	private Dictionary<string, string> _texts = new Dictionary<string, string>();

	public static Localization instance {
		get {
			if ( _instance == null ) {
				_instance = new GameObject("Localization").AddComponent<Localization>();
			}
			return _instance;
		}
	}

	void Awake () {
		DontDestroyOnLoad(this);
		_instance = this;
	}

	public string currentLanguage {
		get {
			if(!PlayerPrefs.HasKey("currentLanguage")) {
				string lang = Application.systemLanguage.ToString();
				PlayerPrefs.SetString("currentLanguage", LoadFile(lang) != null ? lang : "English");
			}
			return PlayerPrefs.GetString("currentLanguage");
		}
		set {
			PlayerPrefs.SetString("currentLanguage", value);
			// Destroyed Localize entries are dropped before the rest are retranslated.
			Localize.live.RemoveAll(l => l == null);
			foreach(Localize l in Localize.live) {
				l.Translate();
			}
		}
	}

	public string GetText (string key) {
		string lang = currentLanguage;
		if(lang != _language) {
			_language = lang;
			_texts.Clear();
			TextAsset file = LoadFile(lang) ?? LoadFile("English");
			if(file != null) {
				foreach(string line in file.text.Split('\n')) {
					int i = line.IndexOf('=');
					if(i > 0) {
						// The key is the text before the first equals sign and the value the text
						// after it, both trimmed. A literal backslash-n becomes a line break,
						// lines with no key are skipped, and a repeated key keeps its last value;
						// titleStore = Store maps titleStore to Store.
						_texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
					}
				}
			}
		}
		string text;
		// An unknown key comes back unchanged, and a null key returns null.
		return (key != null && _texts.TryGetValue(key, out text)) ? text : key;
	}

	static TextAsset LoadFile (string lang) {
		return Resources.Load("Languages/" + lang, typeof(TextAsset)) as TextAsset;
	}
}
