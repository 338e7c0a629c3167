/*
 * Drives a physics crusher body along this object's local down axis through a repeating cycle of
 * ready, crush, press and rechamber states. FixedUpdate first runs the current state's behaviour,
 * then advances the state once its duration has passed, and then puts the crusher back on the axis
 * within crushDist. In the crush and rechamber states, the crusher's velocity is steered toward
 * the slope of an animation curve; in ready and press, a constant force holds it up or down.
 * InputOn and InputOff decide whether a cycle may leave the ready state, and ContinuousInverted
 * reverses which of the two starts it.
 */
using UnityEngine;

public class LinearCrusherController : MonoBehaviour 
{
	public Rigidbody crusherObject;
	/// <summary>
	/// Maps elapsed fraction of crushTime to extension fraction of crushDist; the default runs from
	/// 0 to 1.
	/// </summary>
	public AnimationCurve crushCurve = AnimationCurve.Linear(0,0,1,1);
		public float crushTime = 0.3f;

	/// <summary>
	/// Applied as a continuous force, upward each step while Ready and downward while Pressing.
	/// </summary>
	public float pressForce = 4000;
	public float pressTime = 0.5f;
	
	/// <summary>
	/// Maps elapsed fraction of rechamberTime to extension fraction; the default runs from 1 to 0,
	/// so the crusher moves back up the axis.
	/// </summary>
	public AnimationCurve rechamberCurve = AnimationCurve.Linear(0,1,1,0);
		public float rechamberTime = 1.0f;
		public float readyTime = 0.5f;

    /// <summary>
    /// Travel length along local down from this object's origin; curve values 0 and 1 map to 0 and
    /// crushDist.
    /// </summary>
    public float crushDist = 10f;

    /// <summary>
    /// Cap on the velocity change, in units per second, that AccelerateCrusherToCurve applies in
    /// one physics step.
    /// </summary>
    public float maxAccel = 1f;

    public CrusherStyle style = CrusherStyle.Continuous;

    public Transform impactEffect;
    public string impactSound = "crush_thump";


    private CrusherState state = CrusherState.Ready;
    private float stateStartTime;
    /// <summary>
    /// Set by InputOn and InputOff. While it is false the cycle halts in Ready, and OncePerInput
    /// clears it during rechambering.
    /// </summary>
    private bool running = false;

    private SoundUtilities soundUtil = SoundUtilities.GetInstance();

    public void Start ()
    {
        // Starts in the no-input state: idle, except for ContinuousInverted crushers, which run
        // until input arrives.
        InputOff();
    }

    public void FixedUpdate ()
    {
        switch (state)
        {
            case CrusherState.Ready:
                UpdateState_Ready();
                break;

            case CrusherState.Crushing:
                UpdateState_Crushing();
                break;

            case CrusherState.Pressing:
                UpdateState_Pressing();
                break;

            case CrusherState.Rechambering:
                UpdateState_Rechambering();
                break;
        }

        // The check runs after the state's own update, so on its final step that update still sees
        // the old state.
        if (stateStartTime + GetCurrentStateLength() < Time.time)
        {
            IncrementState();
        }

        // Runs after any state change, so the crusher is put back on its axis after this step's
        // forces are applied.
        LockCrusherObject();
    }

    public CrusherState GetState()
    {
        return state;
    }

    private void UpdateState_Ready()
    {
        Vector3 force = this.transform.TransformDirection(Vector3.up) * pressForce;
        crusherObject.AddForce(force);
    }

    private void UpdateState_Crushing()
    {
        AccelerateCrusherToCurve(crushCurve);
    }

    private void UpdateState_Pressing()
    {
        Vector3 force = this.transform.TransformDirection(-Vector3.up) * pressForce;
        crusherObject.AddForce(force);
    }

    private void UpdateState_Rechambering()
    {
        AccelerateCrusherToCurve(rechamberCurve);

        if (style == CrusherStyle.OncePerInput)
        {
            running = false;
        }
    }

    private float GetCurrentStateLength()
    {
        switch (state)
        {
            case CrusherState.Ready:
                return readyTime;

            case CrusherState.Crushing:
                return crushTime;

            case CrusherState.Pressing:
                return pressTime;

            case CrusherState.Rechambering:
                return rechamberTime;

            default:
                Debug.LogError("Invalid state!");
                return 1f;
        }
    }

    private void IncrementState()
    {
        // stateStartTime is not reset while waiting here. If running turns true after readyTime
        // has already passed, the crush begins on the next step.
        if (state == CrusherState.Ready && !running)
        {
            return;
        }
        else if (state != CrusherState.Rechambering)
        {
            // Relies on CrusherState declaring the states in cycle order, so adding one moves
            // Ready to Crushing and Crushing to Pressing.
            state += 1;
        }
        else
        {
            state = CrusherState.Ready;
        }

        if (state == CrusherState.Pressing)
        {
            // Entering Pressing marks the end of the crush stroke, so impact effects play once per
            // cycle.
            PlayImpactEffects();
        }
        
        stateStartTime = Time.time;
    }

    private void LockCrusherObject ()
    {
        Vector3 crushDir = transform.TransformDirection(-Vector3.up);

        // Signed distance of the crusher from this object's origin along the crush direction; any
        // sideways offset is dropped by the projection.
        float length = Vector3.Dot(crusherObject.position - transform.position, crushDir);

        // Clamp crusher position length and match crusher velocity to ours
        if (length < 0 || length > crushDist)
        {
            // Out of range, the length is clamped to between 0.01 and crushDist, and the crusher
            // takes this object's Rigidbody velocity, so it stops moving relative to this object.
            length = Mathf.Clamp (length, 0.01f, crushDist);
            crusherObject.velocity = rigidbody.velocity;
        }

        Vector3 crusherPos = transform.position + crushDir * length;
        crusherObject.MovePosition(crusherPos);
    }

    private void AccelerateCrusherToCurve (AnimationCurve curve)
    {
        // Calculate position ratios
            float endPos = (Time.time + Time.fixedDeltaTime - stateStartTime) / GetCurrentStateLength(); // Clamped in evaluate function
            float startPos = (Time.time - stateStartTime) / GetCurrentStateLength(); // Same as last end pos


            // Example: a linear crushCurve with crushTime 0.3, crushDist 10 and fixedDeltaTime
            // 0.02 gives fractions 0.0667 apart, so curveVelocity = 0.0667 × 10 / 0.02 ≈ 33.3
            // units per second along the crush direction.
            float curveVelocity = (curve.Evaluate(endPos) - curve.Evaluate(startPos))
            * crushDist / Time.fixedDeltaTime;

            // A negative curveVelocity, as from the default falling rechamberCurve, points the
            // target velocity back up the axis.
            Vector3 curveVelocityVector = transform.TransformDirection(-Vector3.up * curveVelocity);
            Vector3 velocityDiff = curveVelocityVector - crusherObject.velocity;

            // Keeps the direction but limits the change to maxAccel. With maxAccel 1, the crusher
            // needs about 33 steps to reach the 33.3 example speed from rest.
            velocityDiff = velocityDiff.normalized * Mathf.Min(maxAccel, velocityDiff.magnitude);


            crusherObject.AddForce(velocityDiff, ForceMode.VelocityChange);
    }

    public void PlayImpactEffects ()
    {
        Object.Instantiate(impactEffect, crusherObject.transform.position, transform.rotation);
        Camera.main.SendMessage("Shake", ShakeStyle.Omni);

        AudioClip clip = SoundUtilities.GetTrap(impactSound);           

        // A temporary object plays the clip at the crusher's position and is destroyed once the
        // clip's length has elapsed.
        GameObject tempGO = new GameObject("One shot audio"); // create the temp object
        tempGO.transform.position = crusherObject.transform.position; // set its position
        AudioSource aSource = (AudioSource)tempGO.AddComponent(typeof(AudioSource)); // add an audio source
        aSource.clip = clip; // define the clip
        aSource.volume = 2f;
        aSource.rolloffMode = AudioRolloffMode.Linear;
        aSource.Play(); // start the sound
        Destroy(tempGO, clip.length); // destroy object after clip duration
    }

    public void InputOn ()
    {
        // Input starts the cycle for every style except ContinuousInverted, which stops on input.
        running = (style != CrusherStyle.ContinuousInverted);

    }

    public void InputOff ()
    {
        running = (style == CrusherStyle.ContinuousInverted);
    }

    public void OnDrawGizmos ()
    {

        Vector3 crushDest = transform.TransformDirection(-Vector3.up * crushDist);

        float length = Vector3.Dot(crusherObject.position - transform.position, crushDest.normalized);

        Vector3 crusherPos = transform.position + crushDest.normalized * length;



        // Yellow shows the full travel, red the crusher's current projected distance and cyan its
        // velocity; the small x offsets keep the three lines side by side.
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position + new Vector3(0.1f, 0, 0), transform.position + crushDest  + new Vector3(0.1f, 0, 0));

        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position + new Vector3(0.2f, 0, 0), crusherPos + new Vector3(0.2f, 0, 0));

        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(transform.position + new Vector3(0.3f, 0, 0), transform.position + crusherObject.velocity + new Vector3(0.3f, 0, 0));

    }


}
