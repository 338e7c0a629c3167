/*
 * Click handler that switches the options menu to its audio page.
 */
using UnityEngine;

public class GUIAudio : MonoBehaviour 
{


    public void OnClick()
	{
		GUIOptionsMenu.SelectAudio();
	}
}
