/*
 * Rebinds one named input on click. It shows a placeholder, starts a key scan for the primary or
 * secondary slot, waits for scanning to end, then shows the new binding.
 */
using UnityEngine;
using System.Collections;

public class GUISetKey : MonoBehaviour 
{
	public bool primaryKey;
	public string keyName;
	
	private UILabel label;

	public void Start ()
	{
		label = (UILabel)GetComponentInChildren(typeof(UILabel));
	}

    public IEnumerator OnClick()
	{
		label.text = "...";

		// Slot 1 is the primary binding and slot 2 the secondary one, chosen by primaryKey.
		cInput.ChangeKey(keyName,primaryKey ? 1 : 2, false, true, false, false, true);
		
		while(cInput.scanning)
			yield return typeof(WaitForFixedUpdate);
		
		label.text = cInput.GetText(keyName, primaryKey ? 1 : 2);
	}
}
