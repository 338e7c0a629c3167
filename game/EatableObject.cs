using UnityEngine;

[System.Serializable]
public class EatableObject : MonoBehaviour
{	
	public virtual void  Eat ()
	{
		// Destroy the item that has been eaten
		Destroy(this.gameObject);

	}
}
