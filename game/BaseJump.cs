using UnityEngine;

/// <summary>
/// A humanoid's jump settings and the state of its current jump.
/// </summary>
[System.Serializable]
public class BaseJump {
	
	public bool enabled = true;
	// apex height above the take-off point, in Unity units
	public float height = 3f;
	// a Jump press counts for this long, and the ground check waits this long after a take-off
	public float timeout = 0.15f;
	// a jump is still allowed this long after walking off a ledge
	public float gracePeriod = 0.2f;
	
	[System.NonSerialized]
	public bool jumping = false;
	[System.NonSerialized]
	public bool reachedApex = false;
	[System.NonSerialized]
	public int maxApex = 0;
	[System.NonSerialized]
	public float lastStartHeight = 0;
	// time of the last Jump press; far in the past means none is pending
	[System.NonSerialized]
	public float lastButtonTime = -10;
}
