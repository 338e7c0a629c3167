using UnityEngine;

/**
 * Creates the menu when the controls are viewed and determines the behaviour for swithing between buttons.
 * Initialisation of the now created UILabels itself is left to the GUIInputSet.
 */

[System.Serializable]

public class GUIControlsCreation : MonoBehaviour {

	public GameObject controlsButton;
	public GameObject returnButton;
	public GameObject defaultsButton;

	//This is placed into the GUI
	public GameObject inputSet;
	//Previously created input set
	private GUIInputSet lastSet;
	
	//Creates an input set for each visible control
	public void  Start () {
		//Initialise reserved labels
		for(int i = 0; i < cInput.length - MainController.HIDDEN_BUTTONS; i++)
		{
			//Create
			GameObject lowBar = Instantiate(inputSet, Vector3.zero, Quaternion.identity) as GameObject;
			lowBar.transform.parent = transform;
			// The zero-padded index keeps rows in creation order when sorted by name, e.g. "007 ".
			lowBar.name = i.ToString("000")+" "+cInput.GetText(i, 0);
			lowBar.transform.localScale = Vector3.one;
				
			//Populate
			var iScript = lowBar.GetComponent(typeof(GUIInputSet)) as GUIInputSet;
			// Must run before SetAllLabels and the navigation setup, which use the cached
			// components.
			iScript.GetUILabels();
			SetAllLabels(i, iScript);
			
			//Copy the cached button keys of the InputSet instance
			if(lastSet)
				iScript.SetButtonKeys(lastSet);
			else
				iScript.SetButtonKeysFirstRow(controlsButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
			
			lastSet = iScript;
		}
		
		//Set Return button
		SetExternalNavigation();
	}
	
	//This is called from the GUIExternalNavigation script, forcing the menue to set its own buttons
	public void  SetExternalNavigation () {
		var nl = returnButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys;
		
		// Does nothing when no rows were made, so the return button keeps its old navigation.
		if(nl && lastSet)
		{
			lastSet.SetButtonKeysLastRow(nl);
			nl.selectOnLeft = defaultsButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys;
		}
	}
	//Sets the labels on the new menu
	public void  ResetControlLabels () {
		// Counts on the children coming back in the same order as cInput indices.
		var controls = gameObject.GetComponentsInChildren(typeof(GUIInputSet));
		
		var i = 0;
		foreach(Component obj in controls)
		{
			SetAllLabels(i, obj as GUIInputSet);
			i++;
		}
	}
	
	public void  SetAllLabels ( int x,  GUIInputSet script ){
		// Column 0 is the action name, 1 the primary key and 2 the secondary key.
		script.SetLabel(cInput.GetText(x, 0));
		script.SetPrimary(cInput.GetText(x, 1));
		script.SetSecondary(cInput.GetText(x, 2));
	}

	public  void  Main () {}
}
