using UnityEngine;

/// <summary>
/// Base of the game's trap and body controllers. Traps answer the input messages, corpses the body
/// messages; each controller overrides the ones it handles and the others do nothing.
/// </summary>
public class Controller : MonoBehaviour {
	
	public virtual void Awake() {}
	
	public virtual void FixedUpdate() {}
	
	// Trap input, sent by buttons and triggers
	public virtual void InputOn() {}
	
	public virtual void InputOff() {}
	
	// Body handling, sent by spikes, crushers and death zones
	public virtual void SendLimbsToSleep() {}
	
	public virtual void FreezeBody() {}
	
	public virtual void Freeze() {}
	
	public virtual void AttachBodyToSpike(Transform obj) {}
	
	public virtual void AttachBodyToSpike(Transform obj, bool showEffect) {}
	
	public virtual void DetachBodyFromSpike() {}
	
	public virtual void KillWithEffect(GameObject effect) {}
	
	public virtual void DisableGrabPoint() {}
	
	public virtual void RemoveBody() {}
	
	// The rigidbody this body hangs on, none by default.
	public virtual Rigidbody GetAttachedTo() {
		return null;
	}
	
	public virtual void Main() {}
}
