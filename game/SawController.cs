using UnityEngine;

[AddComponentMenu("Scripts/Trap Scripts/Saw Controller")]
public class SawController : Controller, ITrap
{
    private Collider damage;				// Damage object
    private bool toggled = false;

    private bool rotating = true;			// are we rotating?
    /// <summary>
    /// Blend factor from 1 down towards 0 that eases the saw between stopped and full speed.
    /// </summary>
    private float rate = 0;					// what was (is) our cumulative timescale?

    private Transform objTransform;			// transform
    public  float sawSpeed = 5;				// base saw speed

    public  float changeRate = 1.0f;		// how fast does the saw change between speeds?

    public enum RotationAxis				// for your options...
    {
        X,
        Y,
        Z
    };

    public bool startAsStopped = false;			// start out stopped?
    public RotationAxis rotateAbout = RotationAxis.Z; // rotation axis
    public bool reverseRotation = true;			// reverse

    // Use this for initialization
    public void Start()
    {
        objTransform = transform;
        damage = collider;

        if (startAsStopped)
            StopBlade();
        else
            StartBlade();
    }

    public void FixedUpdate()
    {
        // Reduced by changeRate per second; Lerp clamps it once below 0.
        rate -= changeRate * Time.deltaTime;

        // negate the rotation speed for backwards-rotating saws

        int r = (!reverseRotation) ? 1 : -1;

        Vector3 v = Vector3.zero;
        // Enum value 0, 1 or 2 selects the matching vector component.
        v[(int)rotateAbout] = 1;

        if (rotating)
            objTransform.Rotate(v * r, Mathf.Lerp(sawSpeed * Time.timeScale, 0, rate));
        else
            objTransform.Rotate(v * r, Mathf.Lerp(0, sawSpeed * Time.timeScale, rate));

    }

    public void StopBlade()
    {
        rotating = false;

        if (damage)
            damage.isTrigger = false;

        SetRate();
    }

    public void StartBlade()
    {
        rotating = true;

        if (damage)
            damage.isTrigger = true;

        SetRate();
    }

    public void SetRate()
    {
        // A switch mid-blend resumes from the current speed; e.g. rate 0.3 becomes 0.7.
        if (rate > 0)
            rate = 1 - rate;
        else
            rate = 1;
    }

    public void InputOn()
    {
        if (startAsStopped)
            StartBlade();
        else
            StopBlade();
    }

    public void InputOff()
    {
        if (startAsStopped)
            StopBlade();
        else
            StartBlade();
    }

    public void OnTriggerEnter(Collider hit)
    {
        // Only non-trigger knight colliders play the saw sound.
        if (!Util.IsKnight(hit) || hit.collider.isTrigger)
            return;
        audio.Play();
    }


}
