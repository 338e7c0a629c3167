/*
 * Animates the object's local height and z rotation along two curves over a scaled time x =
 * (Time.time - startTime) * animSpeed, where startTime already includes dropDelay, so x stays
 * negative until the delay has passed. Start poses the object at curve time 0, and Update
 * re-evaluates both curves every frame while started is true. The first frame x reaches 1, it
 * sends InputOn to each finished notification target. The first frame x passes impactTime, it
 * spawns the impact effect, sends InputOn to each impact target and plays the impact sound. With
 * startImmediately false nothing moves until InputOn starts the clock.
 */
using UnityEngine;


[System.Serializable]
public class DropObject : MonoBehaviour {

    //declare local transform values
    public AnimationCurve dropCurve;
    public float dropMult = 0;
    public AnimationCurve rotationCurve;
    public float rotationMult = 0;
    /// <summary>
    /// Scales real time into curve time, so with animSpeed 2 the curve's 0 to 1 span, and the
    /// finish at x = 1, takes half a second after the delay.
    /// </summary>
    public float animSpeed = 1;
    public float dropDelay = 0;
    public float impactTime = 0;

    public GameObject impactEffect;

    public string impactSound = string.Empty;
    public float impactSoundVolume = 1; 

    public GameObject[] impactObjectNotifications;
    public GameObject[] finishedObjectNotifications;

    public bool startImmediately = true;

    private float startTime;
    /// <summary>
    /// Start overwrites this with startImmediately, so the initial true only matters before Start
    /// runs.
    /// </summary>
    private bool started = true;
    private bool finished = false;
    private bool effectFired = false;

	private SoundUtilities soundUtil = SoundUtilities.GetInstance();

    // Use this for initialization
    public virtual void  Start (){
        startTime = Time.time + dropDelay;
        started = startImmediately;
        transform.localPosition = new Vector3(0, 1, 0) * dropCurve.Evaluate(0) * dropMult;

        float zAngle = rotationCurve.Evaluate(0) * rotationMult;
        Vector3 euler = transform.localEulerAngles;
        euler.z = zAngle;
        transform.localEulerAngles = euler;
	}
	
	// Update is called once per frame
	public virtual void  Update (){
        if (started)
        {
            float x = (Time.time - startTime) * animSpeed;

            transform.localPosition = new Vector3(0, 1, 0) * dropCurve.Evaluate(x) * dropMult;

            float zAngle = rotationCurve.Evaluate(x) * rotationMult;
            Vector3 euler = transform.localEulerAngles;
            euler.z = zAngle;
            transform.localEulerAngles = euler;


            // x keeps growing after the curve ends, so the finished and effectFired flags are what
            // stop both notifications from repeating every frame.
            if (!finished && x >= 1)
            {
                finished = true;
                for (int i = 0; i < finishedObjectNotifications.Length; i++)
                {
                    finishedObjectNotifications[i].SendMessage("InputOn");
                }
            }

            // impactTime is in the same scaled units as x, so impactTime 0.5 with animSpeed 2
            // fires 0.25 s after the delay.
            if (!effectFired && x > impactTime)
            {
                if (impactEffect)
                    Instantiate(impactEffect, transform.position, Quaternion.identity);

                for (int i = 0; i < impactObjectNotifications.Length; i++)
                {
                    impactObjectNotifications[i].SendMessage("InputOn");
                }

                if (!string.IsNullOrEmpty(impactSound))
                {
                    AudioClip clip = SoundUtilities.GetTrap(impactSound);

                    // The sound plays from a temporary object placed at the drop position, which
                    // is destroyed once the clip's length has elapsed.
                    GameObject impactObj = new GameObject("One shot audio");
                    impactObj.transform.position = transform.position;
                    AudioSource source = (AudioSource)impactObj.AddComponent(typeof(AudioSource));

                    source.clip = clip;
                    source.volume = impactSoundVolume;
                    source.rolloffMode = AudioRolloffMode.Linear;
                    source.Play();

                    Destroy(impactObj, clip.length);

                }

                effectFired = true;
            }
        }
	}

    public virtual void InputOn()
    {
        // Calls made while already started are ignored, so the drop cannot be restarted.
        if (!started)
        {
            startTime = Time.time + dropDelay;
            started = true;
        }
    }
}
