// The game's seven scenes, built in code as their Unity scene files hold them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public static partial class Scenes
{
	/// <summary>
	/// The base content URL handed to the loading, character and song controllers as _server.
	/// </summary>
	public const string Server = "https://content.example/Unity/";

	/// <summary>
	/// Maps each scene name to the method that builds it. The names must match, spelling included,
	/// those the controllers pass to SceneManager.LoadScene, such as Scene 4 - PreviusGame.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("Scene 0 - Loading", Loading);
		EngineHost.RegisterScene("Scene 1 - Main", MainScene);
		EngineHost.RegisterScene("Scene 2 - Characters", Characters);
		EngineHost.RegisterScene("Scene 3 - Songs", Songs);
		EngineHost.RegisterScene("Scene 4 - PreviusGame", PreviusGame);
		EngineHost.RegisterScene("Scene 5 - Game", Game);
		EngineHost.RegisterScene("Scene 6 - Store", Store);
		// The animation clips' events.
		Animator.AddEvent("isCheck", "AddPoints");
		Animator.AddEvent("Giro", "FinishAnimation");
		Animator.AddEvent("show", "OnShowWindow");
		Animator.AddEvent("hide", "OnHideWindow");
		Animator.AddEvent("showDownload", "OnShowDownload");
	}

	static void Loading()
	{
		// The persistent objects (DontDestroyOnLoad in their Awake), first so that their Start runs first.
		var task = Go("AsyncTask");
		// AsyncTask gets both the plain list names and the iOS variants, while ControllerLoading
		// below gets only the plain ones.
		var at = task.AddComponent<AsyncTask>();
		at._domain = "content.example";
		at._filenameSongs = "SongList.xml";
		at._filenamePreviewSongs = "PreviewSongList.xml";
		at._filenameSongsIOS = "SongListIOS.xml";
		at._filenamePreviewSongsIOS = "PreviewSongListIOS.xml";
		at._filenameCharacters = "CharacterList.xml";
		// The popup given here is the object NewSongPopup returns after making it a prefab.
		at._panelNewSong = NewSongPopup();
		var n = task.AddComponent<NotificationController>();
		n._app_name = "dance";
		n._sender_android_id = new[] { "000000000000" };
		n._sender_ios_id = new[] { "000000000000" };
		n._url = "http://content.example";

		var bg = Go("BackgroundSong");
		bg.AddComponent<BackgroundSong>();
		// The AudioSource is read straight after BackgroundSong is added and then used without a
		// check, so the code expects that component to bring one.
		var music = bg.GetComponent<AudioSource>();
		// 44100 * 120 samples at 44100 Hz make a 120-second stereo clip that loops and starts
		// silent at volume 0.
		music.clip = AudioClip.Create("music", 44100 * 120, 2, 44100, false);
		music.loop = true;
		music.volume = 0;

		var ads = Go("MyAds").AddComponent<MyAds>();
		ads.zoneId = "rewardedVideo";
		ads.googleInterstitialId = "ca-app-pub-0000000000000000/0000000000";
		ads.appleInterstitialId = "ca-app-pub-0000000000000000/1111111111";

		var store = Go("MyStore").AddComponent<MyStore>();
		store.storeProductsList = new List<ProductStore>();
		// Order matters: ControllerStore reads products 1 to 3 as the coin packs, so RemoveAds
		// must stay at index 0. The Apple id keeps the id's case and the Google id is lowercased,
		// so 10Coins gives ids ending in 10Coins and in 10coins. Only RemoveAds is non-consumable.
		foreach (var id in new[] { "RemoveAds", "10Coins", "50Coins", "100Coins" })
			store.storeProductsList.Add(new ProductStore { myIdProduct = id, appelIdProduct = "com.example.dance." + id,
				googleIdProduct = "com.example.dance." + id.ToLower(), productType = id == "RemoveAds" ? ProductType.NonConsumable : ProductType.Consumable });

		Go("MyFacebook").AddComponent<MyFacebook>();

		var cv = Go("Canvas Loading");
		Txt(cv, "lblLoading", "titleLoading");
		var l = Go("Loading").AddComponent<ControllerLoading>();
		l._domain = "content.example";
		l._server = Server;
		// The chained assignment gives _filenameSongs and _fileName the same file, as the next
		// line does for the preview list.
		l._filenameSongs = l._fileName = "SongList.xml";
		l._filenamePreviewSongs = l._fileNamePreview = "PreviewSongList.xml";
		l._filenameCharacters = "CharacterList.xml";
		l._progressBar = Sld(cv, "sldProgress");
	}

	// Prefab: the new-song popup (AsyncTask puts a copy under Main's "Canvas").
	static GameObject NewSongPopup()
	{
		var root = Go("NewSongPopup");
		var p = root.AddComponent<ControllerPopupNewSong>();
		p._anim = root.AddComponent<Animator>();
		var w = Panel(root, "PanelNewSong", "titleNewSong");
		// AnimatedWindow holds the panel as its window and, a few lines below, the Download child
		// it reveals.
		var aw = root.AddComponent<AnimatedWindow>();
		aw.window = w;
		p._backg = w.GetComponent<Image>();
		p._icon = Img(w, "imgIcon");
		p._songName = Txt(w, "lblSongName");
		p._songSize = Txt(w, "lblSongSize");
		p._message = Txt(w, "lblMessage");
		// The handler is named by the string DescagarCancion.
		p._btnDownload = Btn(w, "btnDownload", "btnDownload").On(p, "DescagarCancion").gameObject;
		// The download step: shown by the "showDownload" trigger once Download has checked coins and network.
		var d = aw.download = Go("Download", w, false);
		p._progress = Sld(d, "sldProgress");
		Btn(d, "btnContinue", "btnAccept").On(p, "ContinueDownload");
		p._btnCancel = Btn(w, "btnCancel", "btnCancel").On(p, "CancelDownload").gameObject;
		Btn(w, "btnClose", "btnClose").On(p, "HidePopup");
		// MakePrefab runs only after every child exists, so each copy gets the whole tree.
		EngineHost.MakePrefab(root);
		return root;
	}

	static void MainScene()
	{
		var cv = Go("Canvas");
		var m = cv.AddComponent<ControllerMain>();
		m._shareUrl = "https://example.com/myapp/";
		// The coin counter sits on a child named Panel, which Host's screen therefore also prints
		// as a panel.
		m._cPoints = Points(Go("Panel", cv));
		Act(cv, "btnPlay", m, "btnPlay");
		Act(cv, "btnStore", m, "btnStore");
		Act(cv, "btnSettings", m, "btnSettings");
		Act(cv, "btnLanguage", m, "btnLanguage");
		m._btnLogin = Act(cv, "btnFacebook", m, "btnFacebook");
		Act(cv, "btnShare", m, "btnShare");
		Act(cv, "btnFreePoints", m, "btnFreePoints");
		// Only the GameObject is kept for btnRemoveAds, while the Facebook button keeps its
		// Button.
		m.btnRemove = Act(cv, "btnRemoveAds", m, "btnRemoveAds").gameObject;

		// Children named by SystemLanguage; child 1 of each is its check mark.
		var pl = m._panelLanguage = Panel(cv, "PanelLanguage", "titleLanguage");
		foreach (var lang in new[] { "English", "Spanish" })
			Img(Act(pl, lang, m, "lang" + lang).gameObject, "Check").gameObject.SetActive(false);
		Act(pl, "btnClose", m, "btnClose");

		var pf = m._panelFacebook = Panel(cv, "PanelFacebook", "titleLogout");
		Act(pf, "btnLogout", m, "btnLogout");
		Act(pf, "btnCancel", m, "btnCancel");

		var ps = m._panelSettings = Panel(cv, "PanelSettings", "titleSettings");
		m._tSong = Tog(ps, "chkSound", "titleSound", m);
		Txt(ps, "lblVolume", "titleVolume");
		// The volume slider starts at 1.
		m._sVolume = Sld(ps, "sldVolume", 1);
		m._tCharacter = Tog(ps, "chkCharacter", "titleCharacter", m);
		Act(ps, "btnCloseS", m, "btnClose");

		var pi = m._panelInvite = Panel(cv, "PanelInvite", "titleInvite");
		m._btnInvite = Act(pi, "btnInvitar", m, "btnInvite");
		Act(pi, "btnNoInvitar", m, "btnCancel");
	}

	static void Characters()
	{
		var root = Go("Characters");
		var car = root.AddComponent<CarouselController>();
		car.radio = 100; // so that a ray from the camera (depth 601) reaches the dancers at the sides (3 dancers: z = -50)
		var cc = root.AddComponent<ControllerCharacter>();
		var cam = Go("Main Camera");
		cam.transform.position = new Vector3(0, -50, 600);
		car._camera = cam.AddComponent<Camera>();
		cc._server = Server;
		cc._filenameCharacters = "CharacterList.xml";

		var gui = Go("GUI - 1");
		var pts = Points(Go("Panel", gui));
		cc._lblNameCharacter = Txt(gui, "lblNameCharacter");
		// The select button's first child carries a Localize; cc keeps that, not the button, to
		// change the button's label.
		cc._lblButtonSelect = Act(gui, "btnSelect", cc, "btnSelect").transform.GetChild(0).GetComponent<Localize>();
		Act(gui, "btnBack", cc, "btnBack");

		var pu = cc._panelUnloked = Panel(gui, "PanelUnlocked");
		Txt(Go("Background", pu), "lblTitle");
		// The unlock panel's own controller gets the counter from the top Panel, three icon
		// sprites and the character controller.
		var pp = pu.AddComponent<ControllerPanelPointsCharacter>();
		pp._titelSong = Txt(pu, "lblName");
		pp._message = Txt(pu, "lblMessage");
		pp._icon = Img(pu, "imgIcon");
		pp._images = Sprites(3);
		pp._points = pts;
		pp._controller = cc;
		pp._download = Act(pu, "btnAcceptU", cc, "btnBuy");
		Btn(pu, "btnStore", "btnStore").On(pp, "GoStore");
		Btn(pu, "btnCloseU", "btnClose").On(pp, "GoHide");

		var pn = cc._panelNoUnloked = Panel(gui, "PanelNoUnlocked", "titleNoPoints");
		Act(pn, "btnAcceptN", cc, "btnAccept");
		Act(pn, "btnCancelN", cc, "btnCancel");
		// These panels are created inside the Act calls, and each close button has its own
		// suffixed name.
		Act(cc._panelCongratulation = Panel(gui, "PanelCongratulation", "titleCongratulation"), "btnCloseC", cc, "btnClose");
		Act(cc._panelInternet = Panel(gui, "PanelInternet", "titlePopupInternet"), "btnCloseI", cc, "btnClose");
		Act(cc._panelPoints = Panel(gui, "PanelPoints", "titleNoPoints"), "btnCloseP", cc, "btnClose");
		var pd = cc._panelDownload = Panel(gui, "PanelDownload", "titleDownloading");
		cc._progressBar = Sld(pd, "sldProgress");
		Act(pd, "btnCancelD", cc, "btnCancel");
	}

	static void Songs()
	{
		var cv = Go("Canvas");
		var cs = cv.AddComponent<ControllerSongs>();
		cs._server = Server;
		var pts = Points(Go("Panel", cv));
		// ControllerSongs parents one clone of the item prefab per song under this transform.
		cs._listSongs = Go("ListSongs", cv).transform;
		cs._itemSong = SongItem();
		Act(cv, "btnBack", cs, "btnBack");

		var pd = cs._panelDownload = Panel(cv, "PanelDownload");
		var pp = pd.AddComponent<ControllerPanelPointsSong>();
		pp._titelSong = Txt(pd, "lblName");
		pp._message = Txt(pd, "lblMessage");
		pp._icon = Img(pd, "imgIcon");
		pp._points = pts;
		pp._controller = cs;
		pp._download = Btn(pd, "btnDownload", "btnDownload").On(pp, "GoDownload");
		Btn(pd, "btnStore", "btnStore").On(pp, "GoStore");
		Btn(pd, "btnClose", "btnClose").On(pp, "GoHide");

		var sec = cs._panelSecurity = Panel(cv, "PanelSecurity");
		cs._lblSecurity = Txt(sec, "lblSecurity");
		// ControllerSongs.ActionsButtons switches on the clicked object's name, so btnAcceptS,
		// btnCancelS and btnCloseI are the names its cases match.
		Act(sec, "btnAcceptS", cs, "btnAccept");
		Act(sec, "btnCancelS", cs, "btnCancel");
		Act(cs._panelInternet = Panel(cv, "PanelInternet", "titlePopupInternet"), "btnCloseI", cs, "btnClose");
	}

	// Prefab: one song of the list.
	static GameObject SongItem()
	{
		var go = Go("ItemSong");
		var it = go.AddComponent<ControllerItemSong>();
		var song = Btn(go, "btnSong");
		// The button passes its own GameObject, so the item's single handler can tell which of its
		// buttons was clicked.
		song.On(it, "ActionsButtons", song.gameObject);
		it._lblSongName = Txt(go, "lblSongName");
		it._iconSong = Img(go, "imgIcon");
		// The icon's starting sprite is kept as the default.
		it._defaultIcon = it._iconSong.sprite;
		it._progressImage = Img(go, "imgLoading");
		it._progressBar = Sld(go, "sldProgress");
		var pe = it._pointElement = Go("Price", go);
		it._points = Txt(pe, "lblPrice");
		it._packSize = Txt(pe, "lblSize");
		var lv = Go("Levels", go);
		lv.AddComponent<Animator>();
		var lbl = new Text[3];
		string[] names = { "btnEasy", "btnMedium", "btnHard" };
		for (int i = 0; i < 3; i++)
		{
			var b = Btn(lv, names[i], names[i]);
			// The three level buttons start non-interactable.
			b.On(it, "ActionsButtons", b.gameObject).interactable = false;
			lbl[i] = Txt(b.gameObject, "lblPoints");
		}
		it._easyPoints = lbl[0];
		it._mediumPoints = lbl[1];
		it._hardPoints = lbl[2];
		// GodButton builds a fourth level button and hands its parts back through the callback.
		// Here it calls ActionsButtons with null; in the song popup it calls btnLevel with hard.
		GodButton(lv, (b, img, icon, txt, pts) => { it._godContentButton = b; it._godButton = img; it._godIcon = icon; it._godtext = txt; it._godPoints = pts; }, it, "ActionsButtons", null);
		EngineHost.MakePrefab(go);
		return go;
	}

	static void PreviusGame()
	{
		var cv = Go("Canvas");
		Txt(cv, "lblLoading", "titleLoading");
		cv.AddComponent<ControllerPreviusGame>()._progressBar = Sld(cv, "sldProgress");
	}

	static void Game()
	{
		var g = Go("Game").AddComponent<ControllerGame>();
		g._stampKey = "stamp";
		g._normalKey = "shareNormal";
		g._bestKey = "shareBest";
		g._backgrounds = Sprites(4);
		g._trajectories = Sprites(4);
		g._buttons = Sprites(4);
		g._buttonsHover = Sprites(4);
		g._marcador = Sprites(4);
		g._finishCharacters = Sprites(3);
		var lanes = Go("Lanes");
		for (int i = 0; i < 4; i++)
		{
			var lane = Go("Lane " + i, lanes);
			// x = -270 + 180 * i puts the lanes at -270, -90, 90 and 270, spaced 180 apart around
			// the centre; each paddle sits 500 below its lane.
			lane.transform.localPosition = new Vector3(-270 + 180 * i, 0, 0);
			g._trajectorys.Add(lane.AddComponent<SpriteRenderer>());
			var pad = Go("Paddle", lane);
			pad.transform.localPosition = new Vector3(0, -500, 0);
			// The count of _paddles is the lane count that GuitarGameplay splits the screen by,
			// and a note's Lane indexes this list.
			g._paddles.Add(pad.AddComponent<SpriteRenderer>());
		}

		var cv = Go("GUI Canvas");
		g._background = Img(cv, "imgBackground");
		g._lblSong = Txt(cv, "lblSong");
		g._lblScore = Txt(cv, "lblScore");
		g._lblMultipler = Txt(cv, "lblMultiplier");
		// The life bar starts half full.
		g._progress = Sld(cv, "sldLife", 0.5f);
		Act(cv, "btnPause", g, "titlePause");
		// Only the button's first-child Text is kept, so that its text can be changed.
		g._btnEnableChar = Act(cv, "btnEnableChar", g, "titleCharacter").transform.GetChild(0).GetComponent<Text>();
		// The combo object starts inactive.
		var combo = Go("Combo", cv, false);
		var ch = combo.AddComponent<ControllerComboHits>();
		ch._anim = combo.AddComponent<Animator>();
		ch._text = Txt(combo, "lblCombo");
		ch._minValue = 2;

		var pp = g._panelPause = Panel(cv, "PanelPause", "titlePause");
		Act(pp, "btnResume", g, "btnResume");
		Act(pp, "btnReset", g, "btnReset");
		Act(pp, "btnSong", g, "btnSongs");

		var po = g._panelGameOver = Panel(cv, "PanelGameOver", "titleGameOver");
		g._gCharacter = Img(po, "imgCharacter");
		Act(po, "btnReset", g, "btnReset");
		Act(po, "btnSong", g, "btnSongs");

		// The name contains a space, but Host's screen still lists it because it begins with
		// Panel.
		var pf = g._panelFinish = Panel(cv, "Panel Finish", "titleFinish");
		var pts = g._cPoints = Points(pf);
		g._fCharacter = Img(pf, "imgCharacter");
		Txt(pf, "titleScore", "titleScore");
		g._lblScoreF = Txt(pf, "lblScoreF");
		Txt(pf, "titleBestScore", "titleBestScore");
		g._lblBestScoreF = Txt(pf, "lblBestScoreF");
		Txt(pf, "titleHits", "titleHits");
		g._lblHits = Txt(pf, "lblHits");
		Txt(pf, "titleStreak", "titleStreak");
		g._lblStreak = Txt(pf, "lblStreak");
		// Check1 to Check3 go into _points in that order. Each shares the finish panel's counter
		// and has an inactive Effect child.
		for (int i = 1; i <= 3; i++)
		{
			var c = Go("Check" + i, pf);
			c.AddComponent<Animator>();
			var pa = c.AddComponent<ControllerPointsAnimation>();
			pa._cPoints = pts;
			pa._effect = Go("Effect", c, false);
			g._points.Add(pa);
		}
		var st = Go("Stamp", pf);
		g._stampAnim = st.AddComponent<Animator>();
		g._stampText = Txt(st, "lblStamp");
		Act(pf, "btnReset", g, "btnReset");
		Act(pf, "btnSong", g, "btnSongs");
		SongPopup(g, pf);

		var gp = Go("Gameplay");
		// GuitarGameplay requires a SongPlayer on the same object and fetches it in Awake; it
		// reports to g and feeds combos to ch.
		var play = g._gPlay = gp.AddComponent<GuitarGameplay>();
		play._controllerGame = g;
		play._comboHits = ch;
		var note = Go("Note");
		// The note prefab is a single sprite; GuitarGameplay clones it for each note that comes
		// within its lead time.
		note.AddComponent<SpriteRenderer>().sprite = new Sprite();
		EngineHost.MakePrefab(note);
		play._notePrefab = note;
		var skin = new GUISkin();
		// Both menus share one skin: buttons 80 high with a margin of 10 above and below.
		skin.button.fixedHeight = 80;
		skin.button.margin = new RectOffset { top = 10, bottom = 10 };
		foreach (BaseMenu menu in new BaseMenu[] { gp.AddComponent<InGameMenu>(), gp.AddComponent<MainMenu>() })
		{
			menu.CustomSkin = skin;
			menu.TextStyle = new GUIStyle();
		}
	}

	// The popup on the finish panel: next song (or this one again), its preview and levels.
	static void SongPopup(ControllerGame g, GameObject parent)
	{
		var go = Go("PopupSong", parent);
		g._animPopup = go.AddComponent<Animator>();
		var sp = go.AddComponent<ControllerSongPopup>();
		Txt(go, "lblNext", "titleNextSong");
		sp._img = Img(go, "imgIcon");
		// The title and the song name are the same Text.
		sp._title = sp._songName = Txt(go, "lblTitle");
		var lbl = new Text[3];
		string[] names = { "easy", "medium", "hard" };
		for (int i = 0; i < 3; i++)
		{
			// easy becomes btnEasy, medium becomes btnMedium, and hard becomes btnHard.
			string n = "btn" + char.ToUpper(names[i][0]) + names[i].Substring(1);
			// Each level button calls btnLevel with its level word, and its lblPoints child is
			// kept for that level.
			lbl[i] = Txt(Btn(go, n, n).On(sp, "btnLevel", names[i]).gameObject, "lblPoints");
		}
		sp._easyPoint = lbl[0];
		sp._mediumPoint = lbl[1];
		sp._hardPoint = lbl[2];
		// The god button also calls btnLevel, with hard as its argument.
		GodButton(go, (b, img, icon, txt, pts) => { sp._godContentButton = b; sp._godButton = img; sp._godIcon = icon; sp._godtext = txt; sp._godPoint = pts; }, sp, "btnLevel", "hard");
		Btn(go, "btnPreview", "btnPreview").On(sp, "PreviewSong");
		Btn(go, "btnDownload", "btnDownload").On(sp, "DownloadSong");
		var pd = sp._panelDownload = Panel(go, "PanelDownload", "titleDownloading");
		sp._slider = Sld(pd, "sldProgress");
		Btn(pd, "btnCancelD", "btnCancel").On(sp, "CancelDownloadCharacter");
	}

	static void Store()
	{
		var cv = Go("Canvas");
		var st = cv.AddComponent<ControllerStore>();
		Points(Go("Panel", cv));
		Txt(cv, "lblTitle", "titleStore");
		// Only the three coin entries go into _items, in the order 10, 50, 100, matching products
		// 1 to 3 that ControllerStore.Start assigns. The video and invite entries stay out of
		// _items and get a validation type instead.
		foreach (var n in new[] { "10", "50", "100" }) st._items.Add(StoreItem(cv, "btnCoins" + n, null));
		StoreItem(cv, "btnStore", "titleWatchVideo")._validationType = ValidationType.ads;
		StoreItem(cv, "btnStoreFB", "titleInvite")._validationType = ValidationType.facebook;
		Act(cv, "btnBack", st, "btnBack");
	}

	// A store entry: a coin pack (filled by ControllerStore), the rewarded video or the invite.
	static ControllerItemStore StoreItem(GameObject parent, string name, string key)
	{
		var b = Btn(parent, name);
		var it = b.gameObject.AddComponent<ControllerItemStore>();
		b.On(it, "ActionButton");
		it._img = Img(b.gameObject, "imgIcon");
		// The icon's starting sprite is kept in _icons.
		it._icons = it._img.sprite;
		it._iconsPoints = Sprites(4);
		it._title = Txt(b.gameObject, "lblTitle", key);
		it._description = Txt(b.gameObject, "lblDescription");
		it._price = Txt(b.gameObject, "lblPrice");
		// True only for entries built with a title key, which are the video and the invite; the
		// coin packs pass null.
		it._validateStateButton = key != null;
		return it;
	}
}
