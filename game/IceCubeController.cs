using UnityEngine;
using System.Collections;

[System.Serializable]
[AddComponentMenu("Scripts/Object Scripts/Ice Cube Controller")]
public class IceCubeController : Controller
{
	
	public float meltTime = 1f;
	
	public float iceCubePerTickFriction = 0.99f;
	
	public float iceCubePlatformFollowMult = 0.1f; // [0, 1] This is basically the weight the thing has when it's on a moving platform, how much does it lag behind the platform
	
	private Transform t;
	private Rigidbody rb;

	// Attached body that is inactive
	private Transform body;
	
	private Rigidbody lastParent;
	private Rigidbody parent;
	private IceCubeController parentIceCube;
	private Vector3 parentPosition;
	
	private bool grounded;
	
	private Rigidbody attachedTo;
	

	// Use this for initialization
	public virtual void Start ()
	{
		t = transform;
		rb = rigidbody;
	}
	
	public virtual void  AttachObjectToCube ( Transform bodyObj){
		body = bodyObj;
		bodyObj.parent = transform;
	}
	
	// Update is called once per frame
	public virtual void FixedUpdate ()
	{
		// parent is set again by OnCollisionStay on each physics step and cleared at the end of
		// this method, so following stops as soon as contact ends.
		if (parent) {
			Vector3 displacement = parent.position - parentPosition;
			Vector3 velocityDifference = rigidbody.velocity - parent.velocity;
			
			parentPosition = parent.position;
			
			if (parentIceCube) {
				// Friction between ice cubes
				velocityDifference *= iceCubePerTickFriction;
				// Brings the relative velocity to a cube below it down by 1% per tick at the
				// default 0.99.
				rigidbody.velocity = parent.velocity + velocityDifference;
			} else {
				// Moving platforms
				displacement *= iceCubePlatformFollowMult;
				// Follows only part of the platform's movement each tick; at 0.1 that is a tenth.
				rigidbody.position += displacement;
			}
		}
		
		lastParent = parent;
		parent = null;
		grounded = false;
	}
	
	public virtual void  OnCollisionStay ( Collision c ){
		grounded = true;
		Rigidbody hitRB = c.gameObject.rigidbody;
		
		if (hitRB) {
			// Stuff on follow this do not follow back
			if (!lastParent || hitRB == lastParent) {
				// Knights are too strong, they don't need help
				if (!Util.IsKnight(hitRB)) {
					// Make sure if repeatedly colliding, we follow the one that is lowest
					if (c.contacts.Length > 0 && c.contacts[0].normal.y > 0.5f) {
						if (!lastParent)
							parentPosition = hitRB.position;
						
						parent = hitRB;
						parentIceCube = parent.GetComponent(typeof (IceCubeController)) as IceCubeController;
					}
				}
			}
		}
	}
	
	public virtual void  OnDrawGizmos (){
		if (lastParent) {
			Gizmos.color = Color.green;
			Gizmos.DrawLine(rigidbody.position, lastParent.position);
		}
	}
	
	public virtual void  SetBodyFrozen ( bool setTo ){
		if (!body) return;
		
		// This a bit of a force sleep to keep the body object stationary inside the cube
		Component[] childRigidbodies = body.GetComponentsInChildren(typeof (Rigidbody));
		Component[] childColliders = body.GetComponentsInChildren(typeof (Collider));
		
		foreach(Rigidbody rigidbody in childRigidbodies)
		{
			rigidbody.isKinematic = setTo;
			if (setTo) {
				rigidbody.Sleep();
			} else {
				rigidbody.WakeUp();
				rigidbody.velocity = this.rigidbody.velocity;
			}
		}
		
		foreach(Collider collider in childColliders)
		{
			collider.enabled = !setTo;
		}
	}
	
	public virtual IEnumerator  Burn (){
		yield return new WaitForSeconds(meltTime);
		
		// The body must be unfrozen and detached before this cube is destroyed, or it would be
		// destroyed too.
		SetBodyFrozen(false);
		if (body) body.parent = null;
		
		Component[] childColliders = GetComponentsInChildren(typeof (Collider));
		foreach(Collider collider in childColliders)
		{
			// Colliders become triggers so nothing rests on the cube while it waits to be
			// destroyed.
			collider.isTrigger = true;
		}
		
		Destroy(gameObject, 0.05f);
	}
	
	public virtual void  AttachBodyToSpike ( Transform spike  ){
		if (attachedTo) return; // Already attached to one
		attachedTo = spike.rigidbody;
		// Two hinges with near-zero limits on the z and y axes hold the cube almost fixed to the
		// spike.
		HingeJoint hinger = (HingeJoint)rb.gameObject.AddComponent(typeof (HingeJoint));
		JointLimits limits = hinger.limits;
		limits.min = 0;
		limits.max = 0.001f;
		hinger.limits = limits;
		hinger.axis = new Vector3(0, 0, 1);
		hinger.connectedBody = spike.rigidbody;
		hinger = (HingeJoint)rb.gameObject.AddComponent(typeof (HingeJoint));
		limits = hinger.limits;
		limits.min = 0;
		limits.max = 0.001f;
		hinger.limits = limits;
		hinger.axis = new Vector3(0, 1, 0);
		hinger.connectedBody = spike.rigidbody;
		RetractableSpike retractableSpike = (RetractableSpike)spike.GetComponent(typeof (RetractableSpike));
		if (retractableSpike)
			retractableSpike.RegisterAttachedObject(t);
		
	}
}
