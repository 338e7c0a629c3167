/*
 * Drives a ragdoll corpse: it caches its rigidbodies, puts its limbs to sleep after a set awake
 * time, and can pin them to a moving spike. AttachBodyToSpike records the spike and adds hinge
 * joints. After that, FixedUpdate copies the spike's motion into the root velocity and, for a
 * short window, eases the limbs to a fixed height above the spike. DetachBodyFromSpike clears the
 * spike and destroys the joints, while Freeze and FreezeBody make every child rigidbody kinematic.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Character Scripts/Corpse Controller")]

public class CorpseController : Controller {
	
	public Rigidbody[] freezableBodies;
	public float impaleDesiredHeight = 1.5F;
	public float impaleSpeed = 0.3F;
	/// <summary>
	/// Seconds of physics time the root body may stay awake before the limbs are forced to sleep.
	/// </summary>
	public int timeToSleep = 15;
	
	[System.NonSerialized]
	public bool isFlammable = true;
	
	private Transform grabPoint;
	private bool beingBurned = false;
	
	private bool attached = false;
	private Rigidbody attachedTo;
	private Vector3 attachedToLastPosition = new Vector3(0, 0, 0);
	private Vector3 attachedToRelativePosition = new Vector3(0, 0, 0);
	private float attachedToImpaleYVelocity = 0;
	
	private float impaleTime = 0;
	
	private Rigidbody rb;
	private Collider bodyCollider;
	private RigidbodyConstraints standardConstraints;
	private Transform t;
	private float timeAwake;
	[System.NonSerialized]
	public Component[] rigidBodies;
	
	
	public override void Awake () {
		rb = (Rigidbody) GetComponent("Rigidbody");
		t = (Transform) GetComponent("Transform");
		grabPoint = t.Find("ClingPoint");
		Transform bodyColliderTransform = t.Find("BodyCollider");
		if(bodyColliderTransform) bodyCollider = bodyColliderTransform.collider;
		// GetComponentsInChildren includes this object's own Rigidbody, so Freeze and FreezeBody
		// also affect the root.
		rigidBodies = GetComponentsInChildren(typeof(Rigidbody));
		standardConstraints = rb.constraints;
	}
	
	public override void FixedUpdate () {
		
		// Handle time to sleep
		if(!rb.IsSleeping()){
			// Counts physics time while the root is awake; with timeToSleep 15 and a 0.02 s step
			// that is 750 steps. If the root falls asleep first with a nonzero count, the limbs
			// are slept then as well, and SendLimbsToSleep resets the count to 0.
			timeAwake += Time.fixedDeltaTime;
			if(timeAwake >= timeToSleep)
				SendLimbsToSleep();
		}else{
			if(timeAwake < timeToSleep && timeAwake != 0)
				SendLimbsToSleep();
		}
		
		// Update our velocity to the current moving velocity of the moving body
		if(attachedTo && !rigidbody.isKinematic){
			// Inside FixedUpdate, Time.deltaTime gives the fixed step, so this is the spike's
			// displacement per step, making the corpse ride along with it.
			rigidbody.velocity = (attachedTo.position - attachedToLastPosition)/Time.deltaTime;
			attachedToLastPosition = attachedTo.position;
		}
		
		// Smoothed body at desired height
		if(attachedTo && impaleTime < impaleSpeed * 2){
			
			// Runs only for twice impaleSpeed after attaching, 0.6 s with the default 0.3, because
			// AttachBodyToSpike resets impaleTime to 0.
			foreach(Rigidbody rigidBody in freezableBodies){
				
				// Temporarily remove hinge joints
				foreach(HingeJoint joint in rigidBody.GetComponents(typeof(HingeJoint)))
					joint.connectedBody = null;
				
				Vector3 relativeBodyPosition = attachedTo.transform.InverseTransformPoint(rigidBody.transform.position);
				Vector3 relativePosition = attachedToRelativePosition;
				// Each limb takes the x and z of the root's offset from the spike at attach time,
				// while its local y is damped toward impaleDesiredHeight; all limbs share one
				// damping velocity.
				relativePosition.y = impaleDesiredHeight;
				
				relativeBodyPosition.x = relativePosition.x;
				relativeBodyPosition.y = Mathf.SmoothDamp(relativeBodyPosition.y, relativePosition.y, ref attachedToImpaleYVelocity, impaleSpeed);
				relativeBodyPosition.z = relativePosition.z;
				
				Vector3 newPosition = attachedTo.transform.TransformPoint(relativeBodyPosition);
				// World z is forced to 0, keeping the limbs on the z = 0 plane.
				newPosition.z = 0;
				
				rigidBody.transform.position = newPosition;
				
				// Re-add hinge joints
				foreach(HingeJoint joint in rigidBody.GetComponents(typeof(HingeJoint)))
					joint.connectedBody = attachedTo;
				
			}
			
			// Increment impaleTime
			impaleTime += Time.deltaTime;
			
		}
		
	}
	
	/// <summary>
	/// Resetting the timer restarts the awake countdown if the body wakes again.
	/// </summary>
	public override void SendLimbsToSleep(){
		timeAwake = 0;
		foreach(Rigidbody rb in freezableBodies)
			rb.Sleep();
	}
	
	public override void FreezeBody(){
		foreach(Rigidbody rb in rigidBodies){
			rb.isKinematic = true;
		}
	}
	
	/// <summary>
	/// Clears linear and angular velocity first, then makes the bodies kinematic.
	/// </summary>
	public override void Freeze(){
		foreach(Rigidbody rb in rigidBodies){
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}
		FreezeBody();
	}
	
	public override void AttachBodyToSpike(Transform obj){
		AttachBodyToSpike(obj, true);
	}
	
	public override void AttachBodyToSpike(Transform obj, bool showEffect){
	
		// A second call while already attached does nothing.
		if(!attachedTo){
		
			attachedTo = obj.rigidbody;
			attachedToLastPosition = attachedTo.position;
			// Offset of the corpse root in the spike's local space, reused by FixedUpdate for the
			// limbs' x and z.
			attachedToRelativePosition = obj.InverseTransformPoint(t.position);
			attachedToImpaleYVelocity = 0;
			impaleTime = 0;
		
			HingeJoint hinge = null;
			JointLimits limits;
			
			// Create Hinge Joints
			foreach(Rigidbody rigidBody in freezableBodies){
				// Two hinges per limb, one around z and one around y, each limited to 0 to 0.001
				// and connected to the spike.
				hinge = (HingeJoint) rigidBody.gameObject.AddComponent(typeof(HingeJoint));
				limits = hinge.limits;
				limits.min = 0;
				limits.max = 0.001F;
				hinge.limits = limits;
				hinge.axis = new Vector3(0, 0, 1);
				hinge.connectedBody = obj.rigidbody;
				
				hinge = (HingeJoint) rigidBody.gameObject.AddComponent(typeof(HingeJoint));
				limits = hinge.limits;
				limits.min = 0;
				limits.max = 0.001F;
				hinge.limits = limits;
				hinge.axis = new Vector3(0, 1, 0);
				hinge.connectedBody = obj.rigidbody;
			}
			
			// Registers the corpse with a RetractableSpike; spikes without that component are
			// skipped.
			RetractableSpike spike = (RetractableSpike) obj.GetComponent(typeof(RetractableSpike));
			if(spike) spike.RegisterAttachedObject(t);
		}
		
	}
	
	public override void DetachBodyFromSpike(){
		// Detach and remove hinge joints
		attachedTo = null;
		
		// Destroys every HingeJoint on the limbs, not only those added by AttachBodyToSpike.
		foreach(Rigidbody b in freezableBodies)
			foreach(HingeJoint hinge in b.GetComponents(typeof(HingeJoint)))
				Destroy(hinge);
	}
	
	public override void KillWithEffect(GameObject effect){
		// Spawn effect at our position and follow it
		GameObject bleedEffect = (GameObject) Instantiate(effect, t.position, t.rotation);
		// Parenting the corpse under the spawned effect makes it move with the effect.
		t.parent = bleedEffect.transform;
	}
	
	public override void DisableGrabPoint(){
		grabPoint.gameObject.SetActive(false);
	}
	
	public override void RemoveBody(){
		Destroy(gameObject);
	}
	
	public override Rigidbody GetAttachedTo(){
		return attachedTo;
	}
	
	public override void Main(){}
}
