// Small builders for the scenes' objects: what the Unity editor would hold in each scene file.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (!active) go.SetActive(false);
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component { return Go(name, parent).AddComponent<T>(); }

	// A label; with a key, it carries Localize (only for texts that the code never writes).
	static Text Txt(GameObject parent, string name, string key = null)
	{
		var t = Add<Text>(parent, name);
		if (key != null) t.gameObject.AddComponent<Localize>().key = key;
		return t;
	}

	static Image Img(GameObject parent, string name)
	{
		var i = Add<Image>(parent, name);
		i.sprite = new Sprite();
		return i;
	}

	static List<Sprite> Sprites(int n)
	{
		var l = new List<Sprite>();
		for (int i = 0; i < n; i++) l.Add(new Sprite { name = "sprite" + i });
		return l;
	}

	// A button with an Image and, with a key, a localized label as child 0.
	static Button Btn(GameObject parent, string name, string key = null)
	{
		var go = Go(name, parent);
		go.AddComponent<Image>();
		if (key != null) Txt(go, "Text", key);
		return go.AddComponent<Button>();
	}

	static Button On(this Button b, Object target, string method, object arg = null)
	{
		b.onClick.AddPersistent(target, method, arg);
		return b;
	}

	// A button that calls target.ActionsButtons(itself).
	static Button Act(GameObject parent, string name, Object target, string key)
	{
		var b = Btn(parent, name, key);
		return b.On(target, "ActionsButtons", b.gameObject);
	}

	static GameObject Panel(GameObject parent, string name, string titleKey = null, bool active = false)
	{
		var p = Go(name, parent);
		p.AddComponent<Image>();
		if (titleKey != null) Txt(p, "lblTitle", titleKey);
		if (!active) p.SetActive(false);
		return p;
	}

	static Slider Sld(GameObject parent, string name, float value = 0, float max = 1)
	{
		var s = Add<Slider>(parent, name);
		Img(s.gameObject, "Background");
		Img(Go("Fill Area", s.gameObject), "Fill");
		s.maxValue = max;
		s.value = value;
		return s;
	}

	static Toggle Tog(GameObject parent, string name, string key, Object target)
	{
		var t = Add<Toggle>(parent, name);
		Txt(t.gameObject, "Label", key);
		t.onValueChanged.AddPersistent(target, "ActionsToggles", t);
		return t;
	}

	// "Points": the player's coins (label, +N effect, sound, animator).
	static ControllerPoints Points(GameObject parent)
	{
		var go = Go("Points", parent);
		go.AddComponent<AudioSource>();
		go.AddComponent<Animator>();
		var p = go.AddComponent<ControllerPoints>();
		p._lblPoints = Txt(go, "lblPoints");
		p._lblbEffectPoints = Txt(go, "lblEffectPoints");
		return p;
	}

	static void GodButton(GameObject parent, System.Action<Button, Image, Image, Text, Text> wire, Object target, string method, object arg)
	{
		var b = Btn(parent, "btnGod", "btnGod");
		b.On(target, method, arg ?? b.gameObject);
		wire(b, b.GetComponent<Image>(), Img(b.gameObject, "imgIcon"), b.transform.GetChild(0).GetComponent<Text>(), Txt(b.gameObject, "lblPoints"));
	}
}

// Plays the part of the popups' show/hide animation clips: the "show"/"hide" triggers turn the window on and off,
// "showDownload" shows its download step.
public class AnimatedWindow : MonoBehaviour
{
	public GameObject window;
	public GameObject download;
	void OnShowWindow() { window.SetActive(true); }
	void OnShowDownload() { download.SetActive(true); }
	void OnHideWindow() { window.SetActive(false); }
}
