using UnityEngine;

public class GUIResume : MonoBehaviour 
{


    public void OnClick()
	{
		// SwapPause toggles pause, so this resumes from the pause menu.
		StartCoroutine(MainController.SwapPause());
	}
}
