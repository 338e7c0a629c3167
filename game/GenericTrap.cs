/*
 * Sends KillWithEffect with deathEffect to whatever collider hits this object; objects without
 * that receiver are ignored.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
[AddComponentMenu("Scripts/Trap Scripts/Trap Interface")]
public class GenericTrap : MonoBehaviour {
	
	[SerializeField]
	private GameObject deathEffect;

	public virtual void OnCollisionEnter(Collision hit) {
    hit.collider.SendMessage("KillWithEffect",deathEffect,SendMessageOptions.DontRequireReceiver);
	}
}
