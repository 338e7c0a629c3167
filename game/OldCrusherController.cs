/*
 * Moves this object kinematically between restPoint and crushPoint through ready, crushing,
 * pressing and rechambering stages, timing each from stageStarted in FixedUpdate. While crushing,
 * the collider becomes a trigger, so anything it enters receives impactMessage. On pressing, the
 * collider turns solid and the impact effects play. Activation goes through a coroutine that waits
 * firstActivationDelay before setting running, and Deactivate cancels that wait.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Trap Scripts/Crusher Controller")]
[RequireComponent (typeof(Collider))]
public class OldCrusherController : Controller, ITrap 
{
	private CrusherStage stage = CrusherStage.Ready;

	public float rechamberTime = 2.0f;
	public float crushTime = 0.5f;
	public float pressTime = 0.5f;
	public float readyTime = 1.0f;
	public float firstActivationDelay;

	public enum CrusherStage
	{
		Ready,
		Crushing,
		Pressing,
		Rechambering
	}

	public Transform impactEffect;

	public GameObject restPoint;
	public GameObject crushPoint;

	public enum CrusherStyle
	{
		Continuous,
		ContinuousInverted,
		OncePerInput,
        OneTime,
	}
	
	public CrusherStyle crusherStyle = CrusherStyle.Continuous;

    public string impactMessage = "Crush";

	private float stageStarted;
	private bool running = false;

    private SoundUtilities soundUtil = SoundUtilities.GetInstance();

	public void Start ()
	{
		stageStarted = Time.time;
		// Runs the no-input path at start, so ContinuousInverted crushers begin their activation
		// delay immediately.
		InputOff();
	}
	
	public void FixedUpdate () 
	{
        float position = 0;
		switch(stage)
		{
		case CrusherStage.Ready:

            position = 0;
            // While idle, stageStarted keeps moving, so readyTime counts from when running turns
            // true rather than from the last rechamber.
            if (!running)
            {
                stageStarted = Time.time;
            }
            else if (Time.time - stageStarted > readyTime && running)
            {
                stage = CrusherStage.Crushing;
                stageStarted = Time.time;
            }
            
			break;
		case CrusherStage.Crushing:

			// Rises linearly from 0 to 1 over crushTime; on the last step it can pass 1, which
			// Vector3.Lerp clamps.
			position = (Time.time - stageStarted) / crushTime;
            collider.isTrigger = true;
			if(Time.time - stageStarted > crushTime)
			{
				stage = CrusherStage.Pressing;
				stageStarted = Time.time;
				PlayImpactEffects();
			}
			break;
		case CrusherStage.Pressing:

            position = 1f;
            collider.isTrigger = false;

            // OneTime crushers never leave Pressing.
            if (crusherStyle != CrusherStyle.OneTime && Time.time - stageStarted > pressTime)
            {
                stage = CrusherStage.Rechambering;
                stageStarted = Time.time;
            }
            break;
		case CrusherStage.Rechambering:
			position = (Time.time - stageStarted) / rechamberTime;
			// Squaring eases the return: halfway through rechamberTime, 1 - 0.5² = 0.75 of the
			// stroke remains, so most of the motion happens near the end.
			position = position * position;
			position = 1 - position;
			if(Time.time - stageStarted > rechamberTime)
			{
				stage = CrusherStage.Ready;
				stageStarted = Time.time;

                if (crusherStyle == CrusherStyle.OncePerInput)
                {
                    // OncePerInput stops after one full cycle and waits in Ready for new input.
                    Deactivate();
                }
			}
			break;
		}
        transform.position = Vector3.Lerp(restPoint.transform.position, crushPoint.transform.position, position);
	}



	public void OnTriggerEnter(Collider hit)
	{
        // Only fires while the collider is a trigger, which the stage code turns on in Crushing
        // and off in Pressing.
        hit.SendMessage(impactMessage, SendMessageOptions.DontRequireReceiver);
	}

    public void InputOn()
    {
        // ContinuousInverted reverses the roles: input stops it, and removing input starts it
        // after the delay.
        if (crusherStyle != CrusherStyle.ContinuousInverted)
		    StartCoroutine(Activate());
        else
            Deactivate();
    }

    public void InputOff()
    {
        if (crusherStyle != CrusherStyle.ContinuousInverted)
            Deactivate();
        else
            StartCoroutine(Activate());
    }

    public IEnumerator Activate()
	{
		yield return new WaitForSeconds(firstActivationDelay);
		
		running = true;
	}

    public void Deactivate()
    {
        // An activation still waiting out its delay is dropped too.
        StopAllCoroutines();
        running = false;
    }

    public void PlayImpactEffects()
    {
        // The effect spawns at the collider's center. The sound is always crush_thump, played from
        // a temporary object destroyed after the clip's length.
        Object.Instantiate(impactEffect, collider.bounds.center, transform.rotation);
        Camera.main.SendMessage("Shake", ShakeStyle.Omni);
        AudioClip clip = SoundUtilities.GetTrap("crush_thump");           

        GameObject tempGO = new GameObject("One shot audio"); // create the temp object
        tempGO.transform.position = transform.position; // set its position
        AudioSource aSource = (AudioSource)tempGO.AddComponent(typeof(AudioSource)); // add an audio source
        aSource.clip = clip; // define the clip
        aSource.volume = 2f;
        aSource.rolloffMode = AudioRolloffMode.Linear;
        aSource.Play(); // start the sound
        Destroy(tempGO, clip.length); // destroy object after clip duration
    }

}
