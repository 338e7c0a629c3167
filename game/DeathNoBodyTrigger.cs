using UnityEngine;

[AddComponentMenu("Scripts/Trap Scripts/Death No Body Trigger")]
public class DeathNoBodyTrigger : MonoBehaviour {
	
	/// <summary>
	/// The OnDeath message goes to the collider's own object; receivers elsewhere in the hierarchy
	/// do not get it.
	/// </summary>
	public virtual void OnTriggerEnter (Collider other){
		other.gameObject.SendMessage("OnDeath",SendMessageOptions.DontRequireReceiver);
		
		// if other has parent which has rigidbody with IceCubeController on it, destroy that object
		if (other.attachedRigidbody && other.attachedRigidbody.GetComponent(typeof(IceCubeController)))
			Destroy(other.attachedRigidbody.gameObject, 1f);
	}
	
	public virtual void OnDrawGizmos() {
		Gizmos.DrawIcon (transform.position, "Skull And Crossbones Icon.tif");
	}
}
