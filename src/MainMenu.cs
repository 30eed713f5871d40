using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Showing it takes the player back to the main scene, with the music on when sound is enabled.
/// </summary>
public class MainMenu : BaseMenu
{
	protected override void OnShowMenu()
	{
		if(PlayerPrefs.GetString("enable_song") == "true")
			BackgroundSong.PlaySong();
		SceneManager.LoadScene("Scene 1 - Main");
	}
}
