// Creates an object and plays a sound when an Input On event is fired

using UnityEngine;

[AddComponentMenu("Scripts/Level Scripts/Create Objects On Input")]
[System.Serializable]
public class CreateObjectsOnInput : MonoBehaviour {
	public bool once = true;
	
	/// <summary>
	/// Set only after the whole list has been created, and only consulted when once is true.
	/// </summary>
	bool fired;
	
	public ObjectEntry[] creationList;
	
	[System.Serializable]
	public class ObjectEntry {
		public Transform prefab;
		public Transform atTarget;
		public AudioClip withSound;
	}
	
	public void InputOn () {
		// With once set, every call after the first does nothing.
		if (fired && once)	return;
		
		foreach (ObjectEntry entry in creationList)
		{
			// Each entry needs both prefab and atTarget, since the copy takes the target's
			// position and rotation.
			Transform newObject = (Transform)Instantiate(entry.prefab, entry.atTarget.position, entry.atTarget.rotation);
			
			if (entry.withSound != null)
			{
				// Adds an AudioSource when the prefab has none, so PlayOneShot has something to
				// play through.
				if (newObject.GetComponent(typeof(AudioSource)) == null) newObject.gameObject.AddComponent(typeof(AudioSource));
				newObject.audio.PlayOneShot(entry.withSound, SoundUtilities.volume);
			}
		}
		
		fired = true;
	}
}
