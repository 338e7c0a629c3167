/*
 * Click handler that reloads the current level by its build index.
 */
using UnityEngine;

public class GUIRestartLevel : MonoBehaviour 
{


    public void OnClick()
	{		
		MainController.GoToLevel(Application.loadedLevel);
	}

}
