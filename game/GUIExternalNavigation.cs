using UnityEngine;

/**
 * Acts as - well - external navigation when you push the Defaults button or enter the Controls menu (the back button).
 */

[System.Serializable]

public class GUIExternalNavigation : MonoBehaviour {
	
	public GameObject lastButton;
	
	private UIButtonKeys lastButtonKeys;
	
	//Sets the cache
	public void  Start () {
		// Caches the last button so the return button can go back up to it.
		lastButtonKeys = lastButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys;
	}
	
	//called from menu controller (GUIOptionsMenu)
	public void  SetExternalNavigation ( UIButtonKeys returnButtonKeys  ){
		//Should've been called already, but just in case something went wrong...
		if(!lastButtonKeys)
			lastButtonKeys = lastButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys;
		
		// Only the return button's up link is set; the link from lastButton down is left alone.
		returnButtonKeys.selectOnUp = lastButtonKeys;
	}

	public  void  Main () {}
}
