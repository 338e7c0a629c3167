/*
 * Scales a force received from a magnet by magnetismMultiplier and applies it to this object's
 * Rigidbody. The body is woken first so that a sleeping body responds.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(Rigidbody))]
public class MagneticComponent : MonoBehaviour {
	
	public float magnetismMultiplier = 1.0f;
	
	private Rigidbody body;
	
	// Use this for initialization
	void Start () {
		body = rigidbody;
	}

    public void ApplyMagnetism(Vector3 forceVector)
	{
		body.WakeUp();
		body.AddForce(forceVector * magnetismMultiplier, ForceMode.Force);	
	}
}
