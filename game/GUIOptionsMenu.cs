using UnityEngine;

/**
 * Keeps track of the Options menu UIButton states and Video Settings and Audio Settings UIPopupLists.
 */

[System.Serializable]

public class GUIOptionsMenu : MonoBehaviour {

	
	//#### BUTTONS ####//
	
	//Values from the editor, sets the cache
	public GameObject controlsObject;
	public GameObject videoObject;
	public GameObject audioObject;
	
	//Cached - prevents use of getComponent calls in lookups
	private static UIImageButton controlsButton;
	private static UIImageButton videoButton;
	private static UIImageButton audioButton;

	//#### MENUS ####//
	
	//Values from the editor, sets the cache
	public GameObject controlsMenu;
	public GameObject videoMenu;
	public GameObject audioMenu;
	
	//Cached
	private static GameObject controlsSubMenu;
	private static GameObject videoSubMenu;
	private static GameObject audioSubMenu;
	
	//#### EXTERNAL NAVIGATION ####//
	
	public GameObject returnButton;
	private static UIButtonKeys returnButtonKeys;
	
	//#### CONTROL FLAGS ####//
	
	//Used to determine which menu is currently active
	private static bool controlsEnabled = true;
	private static bool videoEnabled = false;
	private static bool audioEnabled = false;

	public void  Start () {
		//Cache buttons
		controlsButton = controlsObject.GetComponent(typeof(UIImageButton)) as UIImageButton;
		videoButton = videoObject.GetComponent(typeof(UIImageButton)) as UIImageButton;
		audioButton = audioObject.GetComponent(typeof(UIImageButton)) as UIImageButton;
		
		//Cache menus
		controlsSubMenu = controlsMenu;
		videoSubMenu = videoMenu;
		audioSubMenu = audioMenu;
	
		//Cache the external navigation
		returnButtonKeys = returnButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys;
		
		//Enabling the control menu is the default setting for now.
		UpdateMenu();
	}
	
	public static void  SelectControls () {
		controlsEnabled = true;
		videoEnabled = false;
		audioEnabled = false;
		UpdateMenu();
	}
	
	public static void  SelectVideo () {
		controlsEnabled = false;
		videoEnabled = true;
		audioEnabled = false;
		UpdateMenu();
	}
	
	public static void  SelectAudio () {
		controlsEnabled = false;
		videoEnabled = false;
		audioEnabled = true;
		UpdateMenu();
	}
	
	//Sets the menu values
	private static void UpdateMenu () {
	
		// The button of the open tab is turned off so it cannot be chosen again.
		controlsButton.isEnabled = !controlsEnabled;
		NGUITools.SetActive(controlsSubMenu, controlsEnabled);
		
		videoButton.isEnabled = !videoEnabled;
		NGUITools.SetActive(videoSubMenu, videoEnabled);
			
		audioButton.isEnabled = !audioEnabled;
		NGUITools.SetActive(audioSubMenu, audioEnabled);
		
		//External navigation for subMenus
		if(controlsEnabled)
			controlsSubMenu.BroadcastMessage("SetExternalNavigation", SendMessageOptions.DontRequireReceiver);
		else
			{	//Video or audio is enabled
			if(videoEnabled)
				videoSubMenu.SendMessage("SetExternalNavigation", returnButtonKeys, SendMessageOptions.DontRequireReceiver);
			if(audioEnabled)
				audioSubMenu.SendMessage("SetExternalNavigation", returnButtonKeys, SendMessageOptions.DontRequireReceiver);
			
			//and clearing of some options
			returnButtonKeys.selectOnLeft = null;
		}
	}

	public  void  Main () {}
}
