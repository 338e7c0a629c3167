using UnityEngine;

/**
 * Acts as - well - external navigation when you push the Defaults button or enter the Controls menu (the back button).
 */

[System.Serializable]

public class GUIExternalNavigation : MonoBehaviour {
	
	public GameObject lastButton;
	
	private UIButtonKeys lbk;
	
	//Sets the cache
	public void  Start () {
		// Caches the last button so the return button can go back up to it.
		lbk = lastButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys;
	}
	
	//called from menu controller (GUIOptionsMenu)
	public void  SetExternalNavigation ( UIButtonKeys rbk  ){
		//Should've been called already, but just in case something went wrong...
		if(!lbk)
			lbk = lastButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys;
		
		// Only the return button's up link is set; the link from lastButton down is left alone.
		rbk.selectOnUp = lbk;
	}

	public  void  Main () {}
}
