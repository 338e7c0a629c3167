using UnityEngine;

/**
 * Calls the gameobject input if any key has been pressed.
 */

[System.Serializable]

public class InputOnAnyKey : MonoBehaviour {
	
	public void  Update () {
		// Fires once for each frame in which a new key goes down, not while a key is held.
		if(Input.anyKeyDown)
			gameObject.SendMessage("InputOn");
	}

	public  void  Main () {}
}
