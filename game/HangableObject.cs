/*
 * Each physics step this trigger or collider touches something, it sends HitHangableObject to that
 * object if the object lies within the horizontal and vertical tolerances of this position plus
 * offset.
 */
using UnityEngine;

[System.Serializable]
public class HangableObject : MonoBehaviour {

	public Vector3 offset;
	public float verticalTolerance = 0.5f;
	public float horizontalTolerance = 0.5f;

	public virtual void  OnTriggerStay (Collider hit){
		Vector3 distance = hit.transform.position - (transform.position + offset);
		if(Mathf.Abs(distance.x) < horizontalTolerance && Mathf.Abs(distance.y) < verticalTolerance)
			hit.gameObject.SendMessage("HitHangableObject", transform, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void  OnCollisionStay ( Collision hit ){	
		OnTriggerStay(hit.collider);
	}

}
