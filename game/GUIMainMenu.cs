/*
 * Click handler that sends the game back to the main menu.
 */
using UnityEngine;

public class GUIMainMenu : MonoBehaviour 
{


    public void OnClick()
	{
		MainController.GoToMainMenu();
	}
}
