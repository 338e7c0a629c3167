using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(CapsuleCollider), typeof(KnightDeaths))]
[AddComponentMenu("Scripts/Character Scripts/NPC Controller")]
public class NPCController : HumanoidController {

	[System.NonSerialized]
	public bool dying = false;
	[System.NonSerialized]
	public bool isFlammable = true;
	
	public bool isMale = true;

	public void Start ()
	{
		SwapKnights();
		knightParts.SetIsMale(isMale);
	}
	
	public void MoveTo(GameObject location)
	{
		StartCoroutine (MoveTo (location, Vector3.Distance (location.transform.position, knightTransform.position) / movement.runSpeed));
	}
	
	// causes an npc to walk to a location specified by a gameObject
	public IEnumerator MoveTo(GameObject location, float timeToMove)
	{
		float start = Time.time;
		
		if (movement.isMoving) {
			movement.isMoving = false;
			// Yields for one frame so an earlier MoveTo loop sees isMoving false and exits before
			// this one sets it again.
			yield return typeof(WaitForEndOfFrame);
			//this is a hack to restart everything, might be better to think of a better solution
		}
		
		Vector3 finalLocation = location.transform.position;
		Vector3 startLocation = knightTransform.position;
		float distance = Vector3.Distance (finalLocation, startLocation);
		
		movement.isMoving = true;
		
		// Exact equality ends the loop only because Lerp at weight 1 returns finalLocation
		// exactly.
		while (knightTransform.position != finalLocation) {
			if (!movement.isMoving)
				yield break;
			
			// Duration is capped at the time needed at run speed. When timeToMove is 0, the
			// weight is 1, so the NPC jumps straight to the target.
			float weight = (Time.time - start) / Mathf.Clamp (timeToMove, 0, distance / movement.runSpeed);
			weight = float.IsNaN (weight) ? 1 : Mathf.Clamp01 (weight);
			
			knightTransform.position = Vector3.Lerp (startLocation, finalLocation, weight);
			yield return typeof (WaitForEndOfFrame);
		}
		
		
		movement.isMoving = false;
	} 
	
	// You wanna look at something? Put it here!
	public void LookTo (GameObject obj)
	{
		Vector3 diff = obj.transform.position - knightTransform.position;
		// Includes the y difference, so the NPC can tilt up or down toward the object.
		Quaternion targetRot = Quaternion.LookRotation (diff);
		transform.rotation = targetRot;
	}
	
	
	public bool IsMoving ()
	{
		return movement.isMoving;
	}
}
