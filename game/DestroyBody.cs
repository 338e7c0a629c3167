using UnityEngine;

[AddComponentMenu("Scripts/Traps/Destroy Body")]
public class DestroyBody : MonoBehaviour {
	/// <summary>
	/// Only corpses are removed, so living knights pass through untouched.
	/// </summary>
	public virtual void OnTriggerEnter (Collider hit){ //destroys the parent object that holds the Collider that enters the Collider of the object this script is attached to
		if(!Util.IsCorpse(hit.transform))
			return;
		
		Destroy(Util.GetParent(hit.gameObject));
	}
}
