/*
 * Click handler that switches the options menu to its video page.
 */
using UnityEngine;

public class GUIVideo : MonoBehaviour 
{


    public void OnClick()
	{
		GUIOptionsMenu.SelectVideo();
	}
}
