/*
 * Loads the selected character from an asset bundle when the saved preference enables characters,
 * showing download progress on a slider, and then switches to the game scene. Start resets the
 * slider and launches the coroutine, which waits for the bundle download to finish before reading
 * the loaded bundle. The scene change happens whether or not a character was loaded.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ControllerPreviusGame : MonoBehaviour 
{

    public Slider _progressBar;

	void Start () 
    {
        _progressBar.value = 0;
        _progressBar.maxValue = 1;
        StartCoroutine (LoadCharacterGame ());
	}

    IEnumerator LoadCharacterGame()
    {
        // bool.Parse throws a FormatException for any stored text other than true or false in any
        // letter case, which would stop the coroutine before the scene change.
        if (bool.Parse(PlayerPrefs.GetString("enable_character")))
        {
            CharacterListParameters charac = CharacterListData.characterList[CurrentGameData.Instance.charIndex];
            string bundleUrl = TransferFiles.GetPathFile(charac.fileName.ToLower() + ".unity3d", charac.location, true);
            Debug.Log("bundleUrl " + bundleUrl);
            yield return StartCoroutine(TransferFiles.GetBundleFile(bundleUrl, _progressBar));
            CurrentGameData.Instance.character = TransferFiles.bundle.LoadAsset (charac.charName, typeof(GameObject)) as GameObject;
            Debug.Log("charac.charName = " + charac.charName);
            Debug.Log("CurrentGameData.Instance.character = " + CurrentGameData.Instance.character);
            // Rounds the bar up to a whole value; with maxValue 1, any progress above 0 becomes
            // full, e.g. 0.97 becomes 1.
            _progressBar.value = Mathf.CeilToInt(_progressBar.value);
            Debug.Log("nueva linea 1");
        }
        Debug.Log("antes de cambiar escena");
        ChangeScene();
    }

    private void ChangeScene ()
    {
        Debug.Log("cambiando escena");
        CurrentGameData.Instance.SetStyleGame();
        Application.LoadLevel ("Scene 5 - Game");
    }
}
