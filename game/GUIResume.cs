using UnityEngine;

public class GUIResume : MonoBehaviour 
{


    public void OnClick()
	{
		// SwapPause toggles pause, so this resumes from the pause menu. It runs on the MainController,
		// which stays active when SwapPause hides this button with the pause menu.
		MainController.GetInstance().StartCoroutine(MainController.SwapPause());
	}
}
