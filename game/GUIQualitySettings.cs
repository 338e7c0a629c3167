/*
 * Fills a popup list with the engine's quality level names and preselects the active one. When a
 * name is chosen, it is mapped back to its index and applied.
 */
using UnityEngine;

public class GUIQualitySettings : MonoBehaviour 
{


    public void Start()
    {
        UIPopupList uilist = (UIPopupList)gameObject.GetComponent(typeof(UIPopupList));

        foreach (string qualityName in QualitySettings.names)
        {
            uilist.items.Add(qualityName);
        }

        // GetQualityLevel returns an index into names, so this preselects the active level's name.
        uilist.selection = (QualitySettings.names[QualitySettings.GetQualityLevel()]);
    }

    public void OnSelectionChange(string selectedItem)
	{
        int index = 0;
        for (; index < QualitySettings.names.Length; index++ )
        {
            if (selectedItem == QualitySettings.names[index])
            {
                break;
            }
        }
		// False asks the engine not to apply expensive changes, such as anti-aliasing, straight
		// away.
		QualitySettings.SetQualityLevel(index,false);
	}
	
}
