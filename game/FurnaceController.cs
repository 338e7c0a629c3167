/*
 * Kills any knight or corpse entering its trigger using deathEffect. It then sends InputOn to
 * triggeredObjects, waits timerLength seconds and sends InputOff, skipping null entries.
 */
using UnityEngine;
using System.Collections;

public class FurnaceController : MonoBehaviour {
	public GameObject deathEffect;
	
	public float timerLength;
	
	public GameObject[] triggeredObjects;
	
	public FurnaceController(){
		timerLength = 5.0f;
	}
	
	public virtual void OnTriggerEnter (Collider hit){
    if (Util.IsKnightOrCorpse(hit)) {
      hit.gameObject.SendMessage("KillWithEffect", deathEffect, SendMessageOptions.DontRequireReceiver);
      // Restarting the cycle cancels the pending InputOff, so entries at 0 and 3 seconds with the
      // default 5 keep power on until 8.
      StopAllCoroutines();
      StartCoroutine(RunPowerCycle());
    }
	}
	
	private IEnumerator RunPowerCycle() {
    SetPowerState(true);
    yield return new WaitForSeconds(timerLength);
    SetPowerState(false);
	}
	
	private void SetPowerState (bool val){
		foreach(GameObject obj in triggeredObjects) {
			if (obj) {
				if (val)
					obj.SendMessage("InputOn",SendMessageOptions.DontRequireReceiver);
				else
					obj.SendMessage("InputOff",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
