/*
 * Click handler that hides the options menu and shows the start menu again.
 */
using UnityEngine;

public class GUIReturn : MonoBehaviour 
{


    public void OnClick()
	{
		GUIController.SetOptionsMenu(false);
		GUIController.SetStartMenu(true);
	}
}
