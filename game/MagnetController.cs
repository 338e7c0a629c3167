/*
 * Pulls each MagneticComponent inside this object's trigger toward its position every physics
 * step. The strength comes from forceCurve scaled by forceAmount, and components are tracked
 * through trigger enter and exit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MagnetController : MonoBehaviour {
	
	public AnimationCurve forceCurve = AnimationCurve.Linear(0,0,1,1);
	public float forceAmount = 1.0f;
	public float maxDistance = 15.0f;
	
	private ArrayList affectedObjects =  new ArrayList();
	
	// Use this for initialization
	void Start () {
	}
	
	void FixedUpdate () {
		
		foreach(MagneticComponent mc in affectedObjects)
		{
			Vector3 toMagnet = transform.position - mc.transform.position;
			float distance = toMagnet.magnitude;
			toMagnet = toMagnet.normalized;
			
			// Example: distance 6 with maxDistance 15 gives 1 - 0.4 = 0.6, which the default
			// linear curve returns unchanged, so the pull is 0.6 × forceAmount.
			float multiplier = forceCurve.Evaluate(1 - (distance/maxDistance)) * forceAmount;
			
			
			mc.ApplyMagnetism(multiplier * toMagnet);
		}
	}

    

    public void OnTriggerEnter (Collider c)
	{
		MagneticComponent mc = (MagneticComponent) c.GetComponent(typeof(MagneticComponent));
		
		// Make sure it is a magnetic component and is not already in the list
		if(mc && !affectedObjects.Contains(mc))
		{
			// The Contains check keeps one entry per component, so several colliders on one object
			// do not multiply its pull.
			affectedObjects.Add(mc);
			
			print("add " + mc);
		}
	}

    public void OnTriggerExit(Collider c)
	{
		MagneticComponent mc = (MagneticComponent) c.GetComponent(typeof(MagneticComponent));
		
		if(mc)
		{
			affectedObjects.Remove(mc);
			print("remove " + mc);
		}
	}
}
