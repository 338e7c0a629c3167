/*
 * On its first InputOn message, frees and blasts outward every child with a rigidbody, then spawns
 * the optional effect, shakes the camera and plays this object's animation.
 */
using UnityEngine;

[System.Serializable]
public class Lvl7Collapse : MonoBehaviour {
	public Transform dragon;
	public Transform collapseEffect;
	public float explosionForce;
	public float explosionRadius;
	private bool fired = false;
	
	void InputOn() {
		// Later messages are ignored, so the collapse happens once.
		if (fired) return;
		fired = true;
		foreach (Transform child in transform.GetComponentsInChildren(typeof(Transform))) {
			if (child.rigidbody) {
				// Unparenting lets each piece move on its own rather than with this object.
				child.transform.parent = null;
				child.rigidbody.isKinematic = false;
				child.rigidbody.AddExplosionForce(explosionForce, transform.position, explosionRadius, 0, ForceMode.Impulse);
			}
		}
		if (collapseEffect) Instantiate(collapseEffect, transform.position, transform.rotation);
		Camera.main.SendMessage("Shake", ShakeStyle.Omni);
		animation.Play();
	}
}
