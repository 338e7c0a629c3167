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
			GameObject row = Instantiate(inputSet, Vector3.zero, Quaternion.identity) as GameObject;
			row.transform.parent = transform;
			// The zero-padded index keeps rows in creation order when sorted by name, e.g. "007 ".
			row.name = i.ToString("000")+" "+cInput.GetText(i, 0);
			row.transform.localScale = Vector3.one;
				
			//Populate
			var rowSet = row.GetComponent(typeof(GUIInputSet)) as GUIInputSet;
			// Must run before SetAllLabels and the navigation setup, which use the cached
			// components.
			rowSet.GetUILabels();
			SetAllLabels(i, rowSet);
			
			//Copy the cached button keys of the InputSet instance
			if(lastSet)
				rowSet.SetButtonKeys(lastSet);
			else
				rowSet.SetButtonKeysFirstRow(controlsButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys);
			
			lastSet = rowSet;
		}
		
		//Set Return button
		SetExternalNavigation();
	}
	
	//This is called from the GUIExternalNavigation script, forcing the menue to set its own buttons
	public void  SetExternalNavigation () {
		var returnKeys = returnButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys;
		
		// Does nothing when no rows were made, so the return button keeps its old navigation.
		if(returnKeys && lastSet)
		{
			lastSet.SetButtonKeysLastRow(returnKeys);
			returnKeys.selectOnLeft = defaultsButton.GetComponent(typeof(UIButtonKeys)) as UIButtonKeys;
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
