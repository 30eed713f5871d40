/*
 * Pause menu drawn with immediate-mode GUI. Showing it pauses the SongPlayer. Resume hides the
 * menu and plays again; Back stops gameplay and shows the MainMenu. All of these are components on
 * this same GameObject.
 */
using UnityEngine;

public class InGameMenu : BaseMenu
{	
	protected override void OnShowMenu()
	{
		gameObject.GetComponent<SongPlayer>().Pause();
	}
	
	private void OnGUI()
	{
		if(!isVisible)
			return;
		
		if(CustomSkin)
			GUI.skin = CustomSkin;
		
		DrawBackground();
		DrawText();
		DrawButtons();
	}

	private void DrawText()
	{
		GUI.Label(new Rect(0, 50, Screen.width, 110), "Pause", TextStyle);
		GUI.Label(new Rect(0, 210, Screen.width, 50), gameObject.GetComponent<SongPlayer>().Song.Name, TextStyle);
	}
	
	protected void DrawButtons()
	{
		// Height for two buttons plus their vertical margins, such as 40 * 2 + 10 = 90; the
		// 500-wide area is centred on screen.
		float h = GUI.skin.button.fixedHeight * 2 + GUI.skin.button.margin.vertical;
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 250, Screen.height / 2 - h / 2, 500, h));
		if (GUILayout.Button("Resume"))
		{
			HideMenu();
			gameObject.GetComponent<SongPlayer>().Play();
		}
		if (GUILayout.Button("Back to Main Menu"))
		{
			HideMenu();
			gameObject.GetComponent<GuitarGameplay>().StopPlaying();
			gameObject.GetComponent<MainMenu>().ShowMenu();
		}
		GUILayout.EndArea();
	}
}
