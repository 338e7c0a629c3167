using UnityEngine;
using System.Collections;

/// <summary>
/// The dragon of level 7: flies from point to point, eats what it is given, and spits a fireball
/// when a knight's body weighs down its spines (DragonSpines).
/// </summary>
[AddComponentMenu("Scripts/Object Scripts/Dragon Controller")]
public class DragonController : MonoBehaviour {
	// Each Fly goes to the next of these, in order.
	public Transform[] flightPoints;
	public float flySpeed = 10;
	
	// How long the dragon swallows before an eaten knight may come back.
	public float eatTime = 1;
	
	// The fireball prefab (with a FireballController), where it leaves from and what it flies at.
	public Transform fireball;
	public Transform mouth;
	public Transform attackTarget;
	
	private int nextFlightPoint = 0;
	private bool attacking = false;
	
	public virtual IEnumerator Fly() {
		if (nextFlightPoint >= flightPoints.Length)
			yield break;
		Vector3 start = transform.position;
		Vector3 end = flightPoints[nextFlightPoint].position;
		nextFlightPoint++;
		
		// Straight there at flySpeed.
		float duration = Vector3.Distance(start, end) / flySpeed;
		for (float time = 0; time < duration; time += Time.deltaTime) {
			transform.position = Vector3.Lerp(start, end, time / duration);
			yield return null;
		}
		transform.position = end;
	}
	
	public virtual IEnumerator EatObject(Transform obj) {
		// An EatableObject is destroyed; a knight dies holding his respawn (KnightDeaths.Eat) until
		// the dragon has swallowed.
		obj.SendMessage("Eat", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(eatTime);
		if (obj)
			obj.SendMessage("AllowRespawn", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void WeightedDown() {
		// Bodies landing during an attack join it rather than start another.
		if (!attacking)
			StartCoroutine(Attack());
	}
	
	private IEnumerator Attack() {
		attacking = true;
		
		Transform ball = (Transform) Instantiate(fireball, mouth.position, mouth.rotation);
		FireballController fireballController = (FireballController) ball.GetComponent(typeof(FireballController));
		fireballController.SetTarget(attackTarget);
		// Run on the fireball, so its flight stops when it is destroyed on impact.
		fireballController.StartCoroutine(fireballController.Launch());
		while (ball)
			yield return null;
		
		// The knights on the spines were told to hold their respawn; they come back once the
		// fireball has struck.
		foreach (KnightDeaths knight in Object.FindObjectsOfType(typeof(KnightDeaths)))
			knight.AllowRespawn();
		
		attacking = false;
	}
}
