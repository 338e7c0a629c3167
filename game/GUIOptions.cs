/*
 * Click handler that hides the start menu and shows the options menu.
 */
using UnityEngine;

public class GUIOptions : MonoBehaviour 
{


    public void OnClick()
	{
		GUIController.SetStartMenu(false);
		GUIController.SetOptionsMenu(true);
	}
}
