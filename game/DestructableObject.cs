using UnityEngine;

[System.Serializable]
public class DestructableObject : MonoBehaviour
{
	public bool destroyObject = true;
	public float fadeTime = 1;
	
	// Simply Destroy the item that has been triggered
	public virtual void Burn ()
	{
		if (rigidbody) {
			rigidbody.isKinematic = false;
			// A sleeping body would not respond to gravity once it is made non-kinematic.
			rigidbody.WakeUp();
		}
		if (destroyObject)
			Destroy (this.gameObject, fadeTime);
	}

	public virtual void  InputOn (){
		Burn();
	}

	
}
