/*
 * Flame projectile that FlamethrowerController launches through FireProjectile. Its collider grows
 * from the start radius to the end radius over its lifetime, and it destroys itself when that
 * lifetime ends. On its first collision it sends KillWithEffect to the object hit, plus Burn when
 * burninate is set, then destroys itself.
 */
using UnityEngine;

[RequireComponent (typeof (SphereCollider))]
[RequireComponent (typeof (Rigidbody))]
public class FlamethrowerProjectileController : MonoBehaviour {
	public GameObject deathEffect;
	public bool burninate;
	
	private float creationTime;
	private float lifeTime;
	
	private float startRadius;
	private float endRadius;
	
	private SphereCollider sphereCollider;
	
	public FlamethrowerProjectileController() {
		burninate = true;
	}

	public virtual void Start (){
		sphereCollider = (SphereCollider)GetComponent(typeof(SphereCollider));
	}
	
	public virtual void FireProjectile(Vector3 projectileVector, float projectileLifeTime, float projectileStartRadius, float projectileEndRadius) {
		rigidbody.velocity = projectileVector;
		lifeTime = projectileLifeTime;
		startRadius = projectileStartRadius;
		endRadius = projectileEndRadius;
		creationTime = Time.time;
	}

	public virtual void FixedUpdate (){
		// Mathf.Lerp clamps its factor to the range 0 to 1, so on the last step before destruction
		// the radius stops at endRadius.
		sphereCollider.radius = Mathf.Lerp(startRadius, endRadius, (Time.time - creationTime) / lifeTime);
		
		if (Time.time - creationTime > lifeTime)
			Destroy(gameObject);
	}
	
	public virtual void OnCollisionEnter(Collision collision) {
		collision.gameObject.SendMessage("KillWithEffect", deathEffect, SendMessageOptions.DontRequireReceiver);
		if (burninate)
		  collision.gameObject.SendMessage("Burn", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
