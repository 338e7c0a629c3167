/*
 * Restores default key bindings on click, then asks the key list to refresh its labels.
 */
using UnityEngine;

public class GUIControlsReset : MonoBehaviour 
{
	public Transform keyList;


    public void OnClick()
	{
		cInput.ResetInputs();
		keyList.SendMessage("ResetControlLabels",SendMessageOptions.DontRequireReceiver);
	}

}
