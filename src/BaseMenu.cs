using UnityEngine;

/// <summary>
/// An IMGUI menu that draws only while isVisible.
/// </summary>
public class BaseMenu : MonoBehaviour
{
	public bool isVisible;
	public GUISkin CustomSkin;
	public GUIStyle TextStyle;

	protected void DrawBackground()
	{
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
	}

	public void ShowMenu()
	{
		isVisible = true;
		OnShowMenu();
	}

	public void HideMenu()
	{
		isVisible = false;
	}

	protected virtual void OnShowMenu()
	{
	}
}
