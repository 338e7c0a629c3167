using UnityEngine;

/// <summary>
/// A point to cling to (such as a corpse's "ClingPoint" child): tells whatever is inside its
/// trigger that it can grab it.
/// </summary>
[System.Serializable]
public class GrabbableObject : MonoBehaviour {

	public virtual void OnTriggerStay (Collider hit){
		hit.gameObject.SendMessage("HitGrabbableObject", transform, SendMessageOptions.DontRequireReceiver);
	}

}
