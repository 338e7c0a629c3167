/*
 * Keeps the global listener volume and SoundUtilities.volume in step with a slider, and relays
 * hover state to a label.
 */
using UnityEngine;

public class GUIAudioControl : MonoBehaviour 
{
	public GameObject label;


    public void OnSliderChange(float val)
	{
		AudioListener.volume = val;
		SoundUtilities.volume = val;
	}
	
    public void OnHover(bool hovering)
    {
        label.SendMessage("OnHover", hovering,
                          SendMessageOptions.DontRequireReceiver);
    }
}
