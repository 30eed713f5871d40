using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Localize : MonoBehaviour {

	public string key;

	// Every Localize that has woken, so a language change can translate them all.
	internal static List<Localize> live = new List<Localize>();

	void Awake () {
		live.Add(this);
	}

	void Start () {
		Translate();
	}

	public void Translate () {
		Text text = GetComponent<Text>();
		if(text != null) {
			text.text = Utility.GetTextLocalize(key);
		}
	}
}
