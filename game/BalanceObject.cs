using UnityEngine;

/// <summary>
/// A beam to balance on: tells whatever touches it to balance, and holds how the knight is kept on
/// it (read by KnightController.ApplyGrabbing).
/// </summary>
[System.Serializable]
public class BalanceObject : MonoBehaviour {

	// how far from the centre the knight may stand before he is pulled back
	public float horizontalTolerance = 0.25f;
	// the share of that distance he is pulled back each second
	public float balanceProportion = 2f;

	public virtual void OnTriggerStay (Collider hit){
		hit.gameObject.SendMessage("HitBalanceObject", transform, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnCollisionStay (Collision hit){
		// Standing on the beam counts the same as being inside its trigger.
		OnTriggerStay(hit.collider);
	}

}
