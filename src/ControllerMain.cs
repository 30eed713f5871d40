/*
 * Runs the main menu. Start marks the current language, loads the sound, character and volume
 * settings from PlayerPrefs into the toggles and slider, and hides the remove-ads button once that
 * purchase is recorded. ActionsButtons routes clicks by button name to scenes, panels, sharing,
 * Facebook login or invites, and the ads purchase, and treats any other name as a language.
 * Settings changes are written straight back to PlayerPrefs and applied to BackgroundSong.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ControllerMain : MonoBehaviour {

	public string _shareUrl;

	public GameObject _panelLanguage;
	public GameObject _panelFacebook;
	public GameObject _panelSettings;
	public GameObject _panelInvite;

	public Toggle _tSong;
	public Slider _sVolume;
	public Toggle _tCharacter;
	public GameObject btnRemove;
	
	public ControllerPoints _cPoints;

	public Button _btnLogin;
	public Button _btnInvite;
	
	bool _call;
	
	string _server;

	void Start () {
		ChangeActiveLanguage(true);

		InitFlurry();

		// bool.Parse accepts only true or false in any casing; ControllerLoading writes these keys
		// before loading this scene.
		_tSong.isOn = bool.Parse(PlayerPrefs.GetString("enable_song"));
		_tCharacter.isOn = bool.Parse(PlayerPrefs.GetString("enable_character"));
		
		_sVolume.value = PlayerPrefs.GetFloat("volum_value");
		_sVolume.onValueChanged.AddListener( (a) => { ValueChangeCheck(); });
		
		ValidateAds();
	}
	
	void Update() {
		// The login and invite buttons are re-enabled every frame once the Facebook SDK reports it
		// is initialized.
		_btnLogin.interactable = MyFacebook.IsFacebookInitialized;
		_btnInvite.interactable = MyFacebook.IsFacebookInitialized;
	}

	void ValidateAds() {
		if(PlayerPrefs.GetString("PURCHASE_SINADS") == "true") {
			btnRemove.SetActive(false);
		}
	}

	public void ValueChangeCheck() {

		PlayerPrefs.SetFloat("volum_value", _sVolume.value);
		BackgroundSong.maxVolum = _sVolume.value;
		// The slider value is saved, stored as BackgroundSong.maxVolum and applied directly to its
		// AudioSource.
		BackgroundSong.audioS.volume = _sVolume.value;
	}

	public void ActionsToggles(Toggle toggle) {

		if(toggle.name == "chkSound") {
			// Turning sound off disables the slider, and its Background and first Fill Area child
			// are repainted by hand in the disabled color.
			_sVolume.interactable = toggle.isOn;
			if(toggle.isOn) {
				PlayerPrefs.SetString("enable_song", "true");
				BackgroundSong.PlaySong();
				_sVolume.transform.FindChild("Background").gameObject.GetComponent<Image>().color = _sVolume.colors.normalColor;
				_sVolume.transform.FindChild("Fill Area").GetChild(0).gameObject.GetComponent<Image>().color = _sVolume.colors.normalColor;
			} else {
				PlayerPrefs.SetString("enable_song", "false");
				BackgroundSong.StopSong();
				_sVolume.transform.FindChild("Background").gameObject.GetComponent<Image>().color = _sVolume.colors.disabledColor;
				_sVolume.transform.FindChild("Fill Area").GetChild(0).gameObject.GetComponent<Image>().color = _sVolume.colors.disabledColor;
			}
		}
		else if(toggle.name == "chkCharacter") {
			if(toggle.isOn) {
				PlayerPrefs.SetString("enable_character", "true");
			} else {
				PlayerPrefs.SetString("enable_character", "false");
			}
		}
	}

	void InitFlurry () {
	}

	
	/// <summary>
	/// Finds the language panel child named after the current language and shows or hides its
	/// second child as the marker. It also refreshes the points text.
	/// </summary>
	void ChangeActiveLanguage(bool isShow) {
		string _currentLanguage = Localization.instance.currentLanguage;
		GameObject _panel = _panelLanguage.transform.FindChild(_currentLanguage).gameObject;		
		GameObject _img = _panel.transform.GetChild(1).gameObject;
		_cPoints.SetTextPoints();
		_img.SetActive(isShow);
	}
	
	public void ActionsButtons(GameObject button) {

		switch(button.name) {
			case "btnPlay" :
				SceneManager.LoadScene("Scene 2 - Characters");
				break;
			case "btnLanguage" :
				Debug.Log ("1");
				ShowPanelLanguage(true);
				Debug.Log ("2");
				break;
			case "btnFacebook" :
				ValidateFacebook();
				break;
			case "btnShare" :
				Application.OpenURL(_shareUrl);
				break;
			case "btnClose" :
				ShowPanelLanguage(false);
				break;
			
			case "btnLogout" :
				MyFacebook.FacebookLogout();
				ShowPanelFacebook(false);
				break;
			case "btnCancel" :				
				ShowPanelFacebook(false);
				break;

			case "btnSettings" :
				ShowPanelSettings(true);
				break;
			case "btnCloseS" :
				ShowPanelSettings(false);
				break;
			case "btnRemoveAds" :
				PurchaseAds();
				break;
			case "btnStore" :
				SceneManager.LoadScene("Scene 6 - Store");
				break;
			case "btnFreePoints" :
				ShowPanelInvite(true);
				break;
			case "btnInvitar":
				Debug.Log ("invitando a alguien");
				InvitarAmigos();
				break;
			case "btnNoInvitar":
				ShowPanelInvite(false);
				break;
		}

		// This runs after the switch. Any button whose name lacks btn is taken as a language name,
		// so language buttons must be named after the language.
		if(!button.gameObject.name.Contains("btn")) {
			ChangeLanguage(button.gameObject.name);
		}
	}

	void PurchaseAds() {
		MyStore.PurchaseProduct(MyStore.GetProductID(0));
	}

	public void ChangeLanguage(string newLanguage) {
		// Hides the old marker before switching so only the new language stays marked.
		ChangeActiveLanguage(false);
		Localization.instance.currentLanguage = newLanguage;
		ChangeActiveLanguage(true);
	}
	
	private void ValidateFacebook() {
		Debug.Log ("is login : " + FB.IsLoggedIn);
		// A logged-out user is sent to login; a logged-in one gets the panel with the logout and
		// cancel buttons.
		if(!FB.IsLoggedIn) {
			MyFacebook.FacebookLogin();
		} else {
			ShowPanelFacebook(true);
		}
	}

	private void InvitarAmigos() {
		if (FB.IsLoggedIn) {
			MyFacebook.FacebookInvite();
		} else {
			MyFacebook.FacebookLoginWithInvite();
		}
	}

	void ShowPanelLanguage(bool isShow) {
		Debug.Log ("ShowPanelLanguage 1");
		_panelLanguage.SetActive(isShow);
		Debug.Log ("ShowPanelLanguage 2");
	}

	void ShowPanelFacebook(bool isShow) {
		_panelFacebook.SetActive(isShow);		
	}

	void ShowPanelSettings(bool isShow) {
		_panelSettings.SetActive(isShow);		
	}

	void ShowPanelInvite(bool isShow) {
		_panelInvite.SetActive(isShow);		
	}
}
