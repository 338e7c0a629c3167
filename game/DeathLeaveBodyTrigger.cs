using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Traps/Death Leave Body Trigger")]
public class DeathLeaveBodyTrigger : MonoBehaviour {
	public bool freezeBody;
	public Transform impaleEffect;
	private AudioClip impaleSound;
	
	private ArrayList attachedBodies;
	
	public virtual void Awake (){
		impaleSound = SoundUtilities.GetTrap("spike_impale");
		attachedBodies = new ArrayList();
	}
	
	public virtual void OnTriggerEnter (Collider hit){
		if (freezeBody){
			if (!hit.attachedRigidbody)	//makes sure that bodies without rigidbodies cannot be impaled on spikes
				return;

			// A body already on this spike is ignored, so a second collider from the same body
			// does not replay the effect or reattach it.
			foreach(Transform attached in attachedBodies){	//makes sure that the same body isn't impaled twice
				if (attached == hit.attachedRigidbody.transform)
          return;
				}
			
			// Only non-knight bodies are remembered, so a living knight can still trigger the
			// impale again on a later entry.
			if(!Util.IsKnight(hit))
				attachedBodies.Add(hit.attachedRigidbody.transform);
			
			// A body that already carries a HingeJoint gets no effect, sound or attach message.
			if(!hit.gameObject.GetComponent(typeof(HingeJoint))){
				if (impaleEffect)
				  Instantiate (impaleEffect, transform.position, Quaternion.identity);
				
				transform.audio.PlayOneShot(impaleSound, SoundUtilities.volume);	//plays a gory sound when a body is trapped
				
				// The message goes to the rigidbody's object, not the collider's, so a child
				// collider still reaches the body root.
				hit.attachedRigidbody.gameObject.SendMessage("AttachBodyToSpike",transform,SendMessageOptions.DontRequireReceiver);
			}
		}
		else{
			// Without freezeBody this is a kill zone that asks whatever entered to leave a body.
			hit.gameObject.SendMessage("OnDeathLeaveBody",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	public virtual void OnDrawGizmos() {
		Gizmos.DrawIcon (transform.position, "Skull And Crossbones Icon.tif");
	}
	
	
}
