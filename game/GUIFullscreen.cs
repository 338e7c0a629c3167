/*
 * Shows the current fullscreen flag in a checkbox and applies checkbox changes by setting the
 * current resolution again with the new flag.
 */
using UnityEngine;

public class GUIFullscreen : MonoBehaviour 
{
    private UICheckbox checkbox;
	
	
	// Use this for initialization
    public void Awake()
	{
		checkbox = (UICheckbox) gameObject.GetComponent(typeof(UICheckbox));
		checkbox.isChecked = Screen.fullScreen;
	}

    public void OnActivate()
	{
		Screen.SetResolution(Screen.width, Screen.height, checkbox.isChecked);
	}
}
