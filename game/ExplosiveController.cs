/*
 * Blows an object up once. Burn first grows it over expansionTime, then sends Burn to every
 * collider within explosionRadius and pushes their rigidbodies with an impulse. Finally it spawns
 * the effect, shakes the main camera and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ExplosiveController : MonoBehaviour {
	public Transform explosionEffect;
	public float explosionRadius;
	public float explosionImpulse;
	
	public float expansionScale;
	public float expansionTime;
	
	private bool burning;
	
	public ExplosiveController (){
		explosionRadius = 5.0f;
		explosionImpulse = 100.0f;
		expansionScale = 1.2f;
		expansionTime = 0.5f;
	}
	
	public virtual void Start (){
		
	}

	public virtual void Update (){
	}
	
	public virtual IEnumerator Burn() {
		// The burning flag makes any later Burn call, including ones from nearby explosions,
		// return at once.
		if (burning)
			yield break;

		burning = true;
		
		yield return StartCoroutine(PreExplosion());
		
		Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
		for(int i = 0; i < colliders.Length; i++){
			colliders[i].SendMessage("Burn",SendMessageOptions.DontRequireReceiver);
			if(colliders[i].rigidbody)
				colliders[i].rigidbody.AddExplosionForce(explosionImpulse, transform.position, explosionRadius, 0.0f, ForceMode.Impulse);
		}
		
		Instantiate(explosionEffect, transform.position, transform.rotation);
		Camera.main.SendMessage("Shake", ShakeStyle.Omni);
		Destroy(gameObject);
	}
	
	private IEnumerator PreExplosion() {
		float startTime = Time.time;
		float targetScale = expansionScale * expansionScale;
		
		while (Time.time < startTime + expansionTime) {
			float ratio = (Time.time - startTime) / expansionTime;
			float scale = Mathf.Lerp(1.0f, targetScale, ratio);
			
			// Lerping toward expansionScale squared and then taking the square root leaves the
			// scale near expansionScale at the end; with 1.2, halfway gives sqrt(1.22), about
			// 1.10.
			scale = Mathf.Sqrt(scale);
			
			transform.localScale = new Vector3(scale, scale, scale);
			
			yield return null;
		}
	}
}
