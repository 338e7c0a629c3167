/*
 * Click handler that loads the level whose build index follows the current one.
 */
using UnityEngine;

public class GUINextLevel : MonoBehaviour 
{


    public void OnClick()
	{
		MainController.GoToLevel(Application.loadedLevel + 1);
	}

}
