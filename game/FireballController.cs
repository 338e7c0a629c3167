/*
 * Moves a fireball in a straight line toward the point set by SetTarget. When it touches a
 * non-trigger collider, it burns everything within impactRadius and removes itself, leaving its
 * children and an impact effect behind.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Object Scripts/Fireball Controller")]
public class FireballController : MonoBehaviour {
	public Transform impactEffect;
	public float impactRadius;
	
	private Vector3 target;
	
	public FireballController() {
		impactRadius = 1.0f;
	}

	public virtual void SetTarget (Transform newTarget){
		// The aim point is 0.8 units above the target, and with no target the fireball is
		// destroyed.
		if (newTarget)
			target = newTarget.position + new Vector3(0,0.8f,0);
		else
			Destroy (gameObject);
	}
	
	public virtual IEnumerator Launch() {
		Vector3 direction = target - transform.position;
		direction.Normalize();
		
		while (true) {
			transform.Translate(direction * 20.0f * Time.deltaTime, Space.World);
      yield return new WaitForEndOfFrame();
		}
	}
	
	
	public virtual void OnTriggerEnter (Collider hit){
		if (hit.isTrigger) return;
		
		Collider[] colliders = Physics.OverlapSphere(transform.position, impactRadius);
		for(int i = 0; i < colliders.Length; i++)
		{
			colliders[i].SendMessageUpwards ("Burn",SendMessageOptions.DontRequireReceiver);
		}
		
    foreach(Transform emitter in transform) {
      if (emitter.particleEmitter)
			  emitter.particleEmitter.emit = false;
    }
		
		// Detached children are not destroyed with the fireball, so their emitters, already
		// stopped, stay in the scene.
		transform.DetachChildren();
		
		if (impactEffect)
		  Instantiate (impactEffect, transform.position, transform.rotation);
		
		Destroy (gameObject);
	}
}
