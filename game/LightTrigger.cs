/*
 * When a collider that Util.IsKnight accepts enters this trigger, it starts
 * LightFunctions.ShiftLightColour toward endColour over timeToShift.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Scripts/Object Scripts/Light Trigger")]
public class LightTrigger : MonoBehaviour
{	
	public Color endColour;
	
	public float timeToShift;

	public virtual void  OnTriggerEnter ( Collider hit){
		if (Util.IsKnight(hit))
			StartCoroutine(LightFunctions.ShiftLightColour(endColour, timeToShift));
	}
}
