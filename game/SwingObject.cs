// Swing an object on a bidirectional axis

using UnityEngine;

[System.Serializable]
public class SwingObject : MonoBehaviour {
	public AnimationCurve swingCurve = AnimationCurve.Linear(0,0,1,1);
	public float swingMult = 1;
	public Vector3 swingAxis = new Vector3(1,0,0);
	public float animTime = 1;
	public bool waitForInputOn;
	
	private float startTime;
	private bool swingStarted;
	private Quaternion initialRotation;
	private SoundUtilities soundUtil = SoundUtilities.GetInstance();
	
	// Use this for initialization
	public void Start() {
		startTime = Time.time;
		// With waitForInputOn set, the object holds its time-0 pose until InputOn is called.
		swingStarted = !waitForInputOn;
		
		initialRotation = transform.rotation;
		// Poses the object at the curve's value for time 0 before the first Update.
		transform.RotateAround(
			transform.TransformDirection(swingAxis),
			swingCurve.Evaluate(0) * swingMult * Mathf.Deg2Rad
		);
	}

	// Update is called once per frame
	public void Update () {
		if (swingStarted)
		{
			// Elapsed time measured in units of animTime. For example, animTime 2 and 1 second
			// elapsed give t 0.5. What happens past the curve's end depends on the curve.
			float t = (Time.time - startTime) / animTime;
			float evaluated = swingCurve.Evaluate(t);
			
			// Resetting to the stored rotation first keeps each frame's rotation absolute, so it
			// does not build up from frame to frame.
			transform.rotation = initialRotation;
			transform.RotateAround(
				transform.TransformDirection(swingAxis),
				evaluated * swingMult * Mathf.Deg2Rad
			);
		}
	}
	
	public void InputOn()
	{
		// Restarts the swing from the start of the curve, even if it is already running.
		startTime = Time.time;
		swingStarted = true;
	}
}
