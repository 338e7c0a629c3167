/*
 * Fills a popup list with a "WIDTHxHEIGHT" string for each supported screen resolution and
 * preselects the current one. A chosen string is parsed back into width and height and applied,
 * keeping the fullscreen mode.
 */
using UnityEngine;

public class GUIResolutions : MonoBehaviour 
{


    public void Start()
    {
        UIPopupList uilist = (UIPopupList)gameObject.GetComponent(typeof(UIPopupList));

        foreach (Resolution rez in Screen.resolutions)
        {
            uilist.items.Add( rez.width+"x"+rez.height);
        }

        Resolution res = Screen.currentResolution;
        uilist.selection = (res.width + "x" + res.height);

        // In debug mode, four fixed sizes are appended after the supported ones so they can be
        // picked too.
        if (Util.InDebugMode())
        {
            uilist.items.Add("800x600");
            uilist.items.Add("1280x720");
            uilist.items.Add("1680x1050");
            uilist.items.Add("1920x1080");
        }
    }

    public void OnSelectionChange(string selectedItem)
	{
		// "1280x720" splits into "1280" and "720", giving width 1280 and height 720.
		string[] dimensions = selectedItem.Split('x');
		int width = int.Parse(dimensions[0]);
		int height = int.Parse(dimensions[1]);
		Screen.SetResolution(width, height, Screen.fullScreen);
	}
	
}
