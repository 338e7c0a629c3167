using UnityEngine;

/**
 * Sets the correct values to a button.
 * Apply to every button instance!
 */

[System.Serializable]

public class GUIInputSet : MonoBehaviour {
	
	//Objects from the editor
	public GameObject label;
	public GameObject primary;
	public GameObject secondary;
	
	//Cached UILabels
	private UILabel labelText;
	private UILabel primaryText;
	private UILabel secondaryText;
	
	//Button scripts
	private GUISetKey primaryButton;
	private GUISetKey secondaryButton;
	
	//Remapping support
	public UIButtonKeys primaryButtonKeys;
	public UIButtonKeys secondaryButtonKeys;
	
	//UILabels must be acquired from here
	public void  GetUILabels () {
		// Every later setter uses these cached references, so this has to run first.
		labelText = label.GetComponentInChildren(typeof(UILabel)) as UILabel;
		primaryText = primary.GetComponentInChildren(typeof(UILabel)) as UILabel;
		secondaryText = secondary.GetComponentInChildren(typeof(UILabel)) as UILabel;
		
		//Cache buttonScripts
		primaryButton = primary.GetComponentInChildren(typeof(GUISetKey)) as GUISetKey;
		secondaryButton = secondary.GetComponentInChildren(typeof(GUISetKey)) as GUISetKey;
		
		//Cache button keys
		primaryButtonKeys = primary.GetComponentInChildren(typeof(UIButtonKeys)) as UIButtonKeys;
		secondaryButtonKeys = secondary.GetComponentInChildren(typeof(UIButtonKeys)) as UIButtonKeys;
	}
	
	
	//Sets the label for all controls.
	public void  SetLabel ( string text  ){
		labelText.text = text;
		
		//Also sets the button's internal name
		primaryButton.keyName = text;
		secondaryButton.keyName = text;
	}
	
	//Sets the value for the primary label.
	public void  SetPrimary ( string text  ){
		primaryText.text = text;
	}
	
	//Sets the value for the secondary label.
	public void  SetSecondary ( string text  ){
		secondaryText.text = text;
	}
	
	public void  SetButtonKeysFirstRow ( UIButtonKeys upOption  ){
		primaryButtonKeys.selectOnUp = upOption;
		secondaryButtonKeys.selectOnUp = upOption;
		// Moving down from above goes to the primary column.
		upOption.selectOnDown = primaryButtonKeys;
	}
	
	public void  SetButtonKeysLastRow ( UIButtonKeys downOption  ){
		primaryButtonKeys.selectOnDown = downOption;
		secondaryButtonKeys.selectOnDown = downOption;
		// Moving up from the return button goes to the secondary column.
		downOption.selectOnUp = secondaryButtonKeys;
	}
	
	/// <summary>
	/// Joins this row with the row above it column by column, in both directions.
	/// </summary>
	public void  SetButtonKeys ( GUIInputSet previousRow  ){
		primaryButtonKeys.selectOnUp = previousRow.primaryButtonKeys;
		secondaryButtonKeys.selectOnUp = previousRow.secondaryButtonKeys;
		previousRow.primaryButtonKeys.selectOnDown = primaryButtonKeys;
		previousRow.secondaryButtonKeys.selectOnDown = secondaryButtonKeys;
	}

	public  void  Main () {}
}
