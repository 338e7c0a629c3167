/*
 * Kills colliders that Util.IsCorpse accepts with squashDeath, but only while the main crusher
 * reports the Crushing or Pressing state.
 */
using UnityEngine;

public class LinearCrusherCollisionController : MonoBehaviour {
	public LinearCrusherController mainLinearCrusherController;
	public GameObject squashDeath;
	
	public virtual void OnTriggerEnter (Collider c){
		if (mainLinearCrusherController.GetState() == CrusherState.Crushing || mainLinearCrusherController.GetState() == CrusherState.Pressing) {
		  if (Util.IsCorpse(c))
        c.SendMessage("KillWithEffect", squashDeath, SendMessageOptions.DontRequireReceiver);
		}
	}
}
