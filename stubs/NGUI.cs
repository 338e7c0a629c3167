// Stand-in for the third-party UI package: the selected widget, recursive activation, labels,
// keyboard-navigation links, checkbox, image button and popup list, keeping what the game sets and
// sending the change messages the game's scripts receive.
using System.Collections.Generic;
using UnityEngine;

public static class UICamera {
	// The widget that has keyboard focus; the game only clears it.
	public static GameObject selectedObject;
}

public static class NGUITools {
	// Deactivating turns off the object only, which hides what is under it. Activating turns it on
	// and, when none of its children is active, turns them on too by the same rule, so a menu whose
	// children are all off comes back whole while a chosen sub-menu keeps its state.
	public static void SetActive(GameObject go, bool state) {
		if (!go)
			return;
		go.SetActive(state);
		if (!state)
			return;
		foreach (Transform child in go.transform)
			if (child.gameObject.activeSelf)
				return;
		foreach (Transform child in go.transform)
			SetActive(child.gameObject, true);
	}
}

public class UILabel : MonoBehaviour {
	public string text = "";
}

// Which widget keyboard navigation moves to from this one.
public class UIButtonKeys : MonoBehaviour {
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
	public UIButtonKeys selectOnLeft;
}

public class UICheckbox : MonoBehaviour {
	bool mChecked = true;

	// A change sends OnActivate(bool) to this object.
	public bool isChecked {
		get { return mChecked; }
		set {
			if (mChecked == value)
				return;
			mChecked = value;
			gameObject.SendMessage("OnActivate", value, SendMessageOptions.DontRequireReceiver);
		}
	}

	// A click on the checkbox flips it.
	void OnClick() {
		isChecked = !isChecked;
	}
}

public class UIImageButton : MonoBehaviour {
	// Whether the button may be clicked; the open options tab's button is turned off.
	public bool isEnabled = true;
}

public class UIPopupList : MonoBehaviour {
	public List<string> items = new List<string>();
	string mSelection;

	// Choosing a different item sends OnSelectionChange(string) to this object.
	public string selection {
		get { return mSelection; }
		set {
			if (mSelection == value)
				return;
			mSelection = value;
			gameObject.SendMessage("OnSelectionChange", value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
