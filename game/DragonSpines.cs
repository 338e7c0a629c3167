using UnityEngine;

[RequireComponent (typeof (Collider))]
public class DragonSpines : MonoBehaviour {

	public virtual void Awake (){
		// Forced to a trigger so OnTriggerEnter fires whatever the collider was set to in the
		// editor.
		collider.isTrigger = true;
	}

	public virtual void OnTriggerEnter (Collider hit){
		// make sure the person to collide is attached to a knight's body
		if(Util.IsKnight(hit)) {
			// Get the knightdeaths file
			KnightDeaths kd = (KnightDeaths)hit.GetComponent(typeof(KnightDeaths));
			
			// A knight already dying is skipped, so one death never produces two bodies.
			if (!kd || kd.IsDying())
				return;

			// Tell them not to respawn
			hit.SendMessage("HoldRespawn");
			
			// Make them leave a body
			Transform body = kd.OnDeathLeaveBody();
			
			// Place body as child
			body.parent = transform;
			// Kinematic with no gravity keeps the body fixed to the spines as they move.
			body.rigidbody.useGravity = false;
			body.rigidbody.isKinematic = true;
			
			// Tell myself to start attacking
			SendMessageUpwards("WeightedDown");
		}
	}
}
