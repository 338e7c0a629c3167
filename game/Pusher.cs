/*
 * When a knight or corpse enters the trigger, waits pusherTriggerDelay and then starts one push
 * cycle. The cycle moves pusherObject along local up by pusherHeight times pusherCurve, evaluated
 * over pusherCycleTime.
 */
using UnityEngine;
using System.Collections;

public class Pusher : MonoBehaviour 
{
	public Rigidbody pusherObject;
	public AnimationCurve pusherCurve = AnimationCurve.Linear(0,0,1,1);
	public float pusherHeight = 2.0f;
	public float pusherCycleTime = 0.5f;
	public float pusherTriggerDelay = 0.3f;

	private float lastTrigger;
	private bool isTriggering = false;

	void FixedUpdate ()
	{
		if(isTriggering)
		{
			Vector3 pusherPos = new Vector3(0, pusherHeight, 0) *
				pusherCurve.Evaluate((Time.time - lastTrigger) / pusherCycleTime);
			pusherObject.MovePosition(transform.TransformPoint(pusherPos));

			if (Time.time - lastTrigger > pusherCycleTime)
			{
				isTriggering = false;
			}
		}
	}
	

	public IEnumerator OnTriggerEnter(Collider hit)
	{
		if (!Util.IsKnightOrCorpse (hit))
			yield break;
		
		yield return new WaitForSeconds (pusherTriggerDelay);

		// An entry during a running cycle does not restart it.
		if (!isTriggering)
		{
			isTriggering = true;
			lastTrigger = Time.time;
		}
	}
}
