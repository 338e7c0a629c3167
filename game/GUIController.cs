using UnityEngine;

/**
 * Keeps track of the Pause menu state.
 */
[AddComponentMenu ("Scripts/GUI/GUI Controller")]

[System.Serializable]

public class GUIController : MonoBehaviour {
	//The pause menu object. 
	public GameObject pauseMenuRaw; //Value from editor. Is cached because neater code.
	/// <summary>
	/// The static copies let the static setters work without an instance, so they point at the last
	/// GUIController that woke up.
	/// </summary>
	private static GameObject pauseMenu; //Cached. Prevents the need for constant lookups.
	private static bool pauseVisible = false; //Whether the pause menu should be visible.

	public GameObject startMenuRaw;
	private static GameObject startMenu;

	public GameObject victoryMenuRaw;
	private static GameObject victoryMenu;

	public GameObject optionsMenuRaw;
	private static GameObject optionsMenu;

	//The object must have this script to use this function
	public void  Awake (){
		//Cache
		pauseMenu = pauseMenuRaw;
		//Reset the pause menu to its default state.
		SetPause(false);

		//Cache
		startMenu = startMenuRaw;

		//Cache
		victoryMenu = victoryMenuRaw;

		//Cache
		optionsMenu = optionsMenuRaw;
	}

	//Do not need to pass any other parameters.
	public static void SetPause() {
		//Toggle visibility.
		pauseVisible = !pauseVisible;

		// Runs the same clearing of the selection and the SetActive call as a direct call.
		SetPause(pauseVisible);
	}

	//Enables / disables the pause menu depending on the passed value. true = menu will be visible, false = invisible
	public static void SetPause( bool pause  ){

		//Set visibility.
		pauseVisible = pause;

		//Error prevention - ensures that the game will not try to auto-select any GUI elements from another screen
		UICamera.selectedObject = null;

		//Set visible state.
		NGUITools.SetActive(pauseMenu, pauseVisible);
	}

	/// <summary>
	/// Needs Awake to have run already, or startMenu is still unset.
	/// </summary>
	public static void SetStartMenu ( bool visible  ){

		//Error prevention - ensures that the game will not try to auto-select any GUI elements from another screen
		UICamera.selectedObject = null;

		//Set visible state.
		NGUITools.SetActive(startMenu, visible);
	}
	
	public static void SetVictoryMenu ( bool visible  ){

		//Error prevention - ensures that the game will not try to auto-select any GUI elements from another screen
		UICamera.selectedObject = null;
		
		//Set visible state.
		NGUITools.SetActive(victoryMenu, visible);
	}

	public static void SetOptionsMenu ( bool visible  ){
		
		//Error prevention - ensures that the game will not try to auto-select any GUI elements from another screen
		UICamera.selectedObject = null;
		
		//Set visible state.
		NGUITools.SetActive(optionsMenu, visible);
	}

	public  void Main (){}
}
