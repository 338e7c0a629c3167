/*
 * Click handler that switches the options menu to its controls page.
 */
using UnityEngine;

public class GUIControls : MonoBehaviour 
{


    public void OnClick()
	{
		GUIOptionsMenu.SelectControls();
	}
	
}
