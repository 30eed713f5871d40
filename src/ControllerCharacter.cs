/*
 * Runs the dancer selection screen: it waits for CharacterListData to fill, loads each dancer
 * prefab from its asset bundle, instantiates the prefabs into a CarouselController and then reacts
 * to the player's spins and button presses. AnimateGiro stores the carousel's nearest index in
 * _currentCharacter, and every later button, panel and purchase step reads that index from
 * CharacterListData.characterList. Buying or updating checks the connection and the points,
 * downloads the dancer's bundle, then deducts the points and saves the unlocked state. While any
 * popup panel is open, Update stops moving the carousel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class ControllerCharacter : MonoBehaviour 
{

	public string _server;
	public Slider _progressBar;
	public string _filenameCharacters;

	public GameObject _panelCongratulation;
	public GameObject _panelUnloked;
	public GameObject _panelNoUnloked;
	public GameObject _panelInternet;
	public GameObject _panelPoints;
	public GameObject _panelDownload;

	public Text _lblNameCharacter;
	public Localize _lblButtonSelect;

	private List<GameObject> _characterPrefabs = new List<GameObject>();
	private List<GameObject> _characters = new List<GameObject>();
	private CarouselController _carousel;
	private int _currentCharacter;

	/// <summary>
	/// Localization key for the purchase popup title; its text is a format string that receives the
	/// price.
	/// </summary>
	private string _keyUnlocked = "titlePopupUnlocked";
	/// <summary>
	/// Set by ChangeTextButton to "select", "buy" or "update", alongside the button label.
	/// </summary>
	private string _stateCharUpdate;

	private void Awake()
	{	
		_carousel  = GetComponent<CarouselController>();

		// The flag is set by ControllerCharacterStore.SaveDataSelectChar and cleared here, so only
		// the next visit to this scene reopens the purchase popup on the stored dancer.
		if(ControllerCharacterStore.instance.showStore) 
		{
			ControllerCharacterStore.instance.showStore = false;
			StartCoroutine(SetCharacter());
		}
		else
		{
			StartCoroutine(LoadCharacters());
		}	
	}

	public IEnumerator SetCharacter()
	{		
		// The loading coroutine must finish first, so the carousel holds its objects before it
		// animates to the stored index and the popup reads the list.
		yield return StartCoroutine(LoadCharacters());
		Debug.Log("ControllerCharacterStore.instance.indexChar = " + ControllerCharacterStore.instance.indexChar);
		yield return StartCoroutine(_carousel.CompleteAnimationTouch(ControllerCharacterStore.instance.indexChar));
		ShowPanelUnlocked(true);
	}

	IEnumerator LoadCharacters () 
	{
		string prevParent = string.Empty;
		Debug.Log("cantidad de personajes " + CharacterListData.characterList.Count);
		// Polls once per frame until the list holds at least one entry; while the list stays
		// empty, this coroutine keeps waiting.
		while(CharacterListData.characterList.Count == 0)		
			yield return new WaitForEndOfFrame();
		
		for(int i = 0; i < CharacterListData.characterList.Count; i++)
		{
			CharacterListParameters charac = CharacterListData.characterList[i];

			// A bundle is fetched only when parentFile differs from the previous entry's, so
			// dancers that share a bundle reuse one download only when they sit next to each other
			// in the list; LoadAsset reads from whichever bundle TransferFiles.bundle last holds.
			if(charac.parentFile != prevParent)
			{
				prevParent = charac.parentFile;
				string bundleUrl = TransferFiles.GetPathFile(charac.parentFile + ".unity3d", charac.location, true);
				yield return StartCoroutine(TransferFiles.GetBundleFile(bundleUrl, _progressBar));
			}
			// _characterPrefabs index i must match characterList index i, since SetCharacters and every
			// panel look dancers up by the same index.
			_characterPrefabs.Add(TransferFiles.bundle.LoadAsset(charac.fileName, typeof(GameObject)) as GameObject);
		}
		SetCharacters();
	}

	private void SetCharacters()
	{
		for (int i = 0; i < CharacterListData.characterList.Count; i++) 
		{
			// One instance per list entry, in list order, so a carousel index equals a list index.
			_characters.Add((GameObject) Instantiate(_characterPrefabs[i]));
		}
		_carousel.objectsCarousel = _characters;
		_carousel.InitializeObjectsCarousel();
	}

	void Update() {
		ValidateStateCarousel();	
	}

	public void ValidateStateCarousel()
	{
		// The carousel follows player input only while it is not auto-moving and none of the six
		// popup panels is shown.
		if(!_carousel.isAutoMove && !_panelUnloked.activeSelf && !_panelNoUnloked.activeSelf && !_panelCongratulation.activeSelf && !_panelInternet.activeSelf && !_panelPoints.activeSelf && !_panelDownload.activeSelf)
		{
			_carousel.MoveObjectsCarousel();
		}
	}

	public void AnimateGiro()
	{
		// From here on, _currentCharacter decides which entry ValidateSelection, BuyCharacter and
		// the panels work on.
		_currentCharacter = _carousel.GetIndexObjectNear();
		_characters[_currentCharacter].GetComponent<ControllerCharacterAnimationGiro>().SetGiro();
		ChangeTextButton();
	}

	public void ActionsButtons(GameObject button)
	{
		// Buttons are told apart by their GameObject name; names not listed here do nothing.
		switch (button.name) 
		{
		case "btnBack":
			SceneManager.LoadScene("Scene 1 - Main");
			break;
		case "btnSelect":
			ValidateSelection();
			break;
		case "btnCloseC":
			ShowPanelCongratulation(false);
			break;
		case "btnAcceptU":
			BuyCharacter();
			break;
		case "btnCloseU":
			ShowPanelUnlocked(false);
			break;
		case "btnAcceptN":
			break;
		case "btnCancelN":
			ShowPanelNoUnlocked(false);
			break;
		case "btnCloseI":
			ShowPanelInternet(false);
			break;
		case "btnCloseP":
			ShowPanelPoints(false);
			break;
		case "btnCancelD":
			CancelDownloadCharacter();
			break;
		}
	}

	public void ChangeTextButton()
	{   
		string keyState ="btnSelect";		
		_stateCharUpdate = "select";

		CharacterListParameters character = CharacterListData.characterList[_currentCharacter];		
		// The lock test wins over the update flag: "lock" gives btnBuy, an unlocked entry with
		// isUpdate false gives btnUpdate, and anything else gives btnSelect.
		if(character.state == "lock")
		{
			keyState = "btnBuy";
			_stateCharUpdate = "buy";       
		}
		else if(!character.isUpdate)
		{
			keyState = "btnUpdate";
			_stateCharUpdate = "update";
		}
		_lblNameCharacter.text = character.charTitle;
		_lblButtonSelect.key = keyState;
		_lblButtonSelect.Translate();
	}

	public void ValidateSelection()
	{		
		CharacterListParameters character = CharacterListData.characterList[_currentCharacter];

		// Only state "unlock" counts as owned; any other state opens the purchase popup with the
		// price.
		if(character.state == "unlock")
		{			
			if(!character.isUpdate) //Eliminar el archivo y descarga de nuevo					
			{			
				// Deletes the stored bundle under
				// persistentDataPath/<platform>/<fileName>.unity3d, then reruns the purchase path,
				// so the connection check, the points check and the deduction in DownloadCharacter
				// also apply to an update.
				File.Delete(Path.Combine(Application.persistentDataPath, Path.Combine(Application.platform.ToString(), character.fileName + ".unity3d")));
				BuyCharacter();
			}	
			else //Cambiar escena
			{
				// The choice is stored in CurrentGameData before the scene switch, so the later
				// scenes know which dancer was picked.
				CurrentGameData.Instance.charIndex = _currentCharacter;
				CurrentGameData.Instance.charName  = character.charTitle;
				SceneManager.LoadScene("Scene 3 - Songs");
			}
		}
		else
		{	
			Text _lblTitle = GetTextLabel(_panelUnloked, "Background/lblTitle");
			_lblTitle.text = string.Format(Utility.GetTextLocalize(_keyUnlocked), character.price.ToString());
			ShowPanelUnlocked(true);
		}
	}

	private Text GetTextLabel(GameObject parent, string name)
	{
		return parent.transform.FindChild(name).gameObject.GetComponent<Text>();
	}

	public void BuyCharacter()
	{	
		// Closes either confirmation popup first, so the panel opened below is the only one
		// showing.
		if(_panelNoUnloked.activeSelf || _panelUnloked.activeSelf)
		{
			ShowPanelNoUnlocked(false);
            ShowPanelUnlocked(false);
		}

		// The connection is checked before the points, so an offline player sees the internet
		// panel even when short of points.
		if(TransferFiles.isConnection)
		{				
			if(ControllerPoints.GetPoints >= CharacterListData.characterList[_currentCharacter].price)
			{
				ShowPanelDownload(true);
				_progressBar.value = 0;
				StartCoroutine(DownloadCharacter());
			}
			else //Validar puntos
			{
				ShowPanelPoints(true);
			}
		}
		else //Validar conexion
		{
			ShowPanelInternet(true);
		}		
	}

	private void CancelDownloadCharacter()
	{
		// Stops every coroutine on this component, including a LoadCharacters still running, not
		// only the download.
		StopAllCoroutines();
		ShowPanelDownload(false);
	}

	private IEnumerator DownloadCharacter()
	{						
		CharacterListParameters _char = CharacterListData.characterList[_currentCharacter];				
		// The URL is _server, then the platform name, then the lowercased file name, for example
		// _server + "Android/" + "dancer.unity3d"; the same lowercased name is passed as the third
		// argument.
		string bundleUrl = _server + Application.platform + "/" + _char.fileName.ToLower() + ".unity3d";
		Debug.Log("bundleUrl : " + bundleUrl);
		yield return StartCoroutine(TransferFiles.GetBundleFile(bundleUrl, _progressBar, _char.fileName.ToLower() + ".unity3d"));
		// Points are removed and state is saved only after the download coroutine ends, so
		// cancelling keeps the points.
		GameObject.Find("GUI - 1/Panel/Points").GetComponent<ControllerPoints>().RemovePoints(_char.price);
		// The list is saved to _filenameCharacters under persistentDataPath, so the unlock
		// persists; the button label is then refreshed from the new state.
		CharacterListData.characterList[_currentCharacter].state = "unlock";
		CharacterListData.characterList[_currentCharacter].isUpdate = true;
		CharacterListData.Instance.Save(Path.Combine(Application.persistentDataPath, _filenameCharacters));
		EnviarDatosFlurry(CharacterListData.characterList[_currentCharacter]);
		ShowPanelDownload(false);
		ChangeTextButton();
	}

	private void EnviarDatosFlurry(CharacterListParameters cParameters){
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add( "CharactersUnloked", cParameters.charName );
	}

	private void ShowPanelPoints(bool isShow)
	{
		_panelPoints.SetActive(isShow);
	}

	public void ShowPanelInternet(bool isShow)
	{
		_panelInternet.SetActive(isShow);
	}

	private void ShowPanelCongratulation(bool isShow)
	{
		_panelCongratulation.SetActive(isShow);
	}

	private void ShowPanelUnlocked(bool isShow)
	{
		_panelUnloked.SetActive(isShow);
		if(isShow)
			_panelUnloked.GetComponent<ControllerPanelPointsCharacter>().SetDataCharacter(CharacterListData.characterList[_currentCharacter], _currentCharacter);
	}

	private void ShowPanelNoUnlocked(bool isShow)
	{
		_panelNoUnloked.SetActive(isShow);
	}

	private void ShowPanelDownload(bool isShow)
	{
		_panelDownload.SetActive(isShow);
	}
}
