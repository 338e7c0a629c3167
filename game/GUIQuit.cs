/*
 * Click handler that quits the application.
 */
using UnityEngine;

public class GUIQuit : MonoBehaviour 
{


    public void OnClick()
	{
		Application.Quit();
	}

}
