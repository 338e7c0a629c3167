using UnityEngine;

/// <summary>
/// A humanoid's movement tuning (the public values KnightController.CopyPublicVars keeps) and its
/// per-tick running state.
/// </summary>
[System.Serializable]
public class BaseMovement {
	
	// tuning, in Unity units per second
	public float runSpeed = 8f;
	// the most the grounded horizontal speed may change in a second
	public float maxAcceleration = 40f;
	public float inAirControlAcceleration = 20f;
	public float inAirBrake = 10f;
	// the knight's own gravity, used instead of the rigidbody's
	public float gravity = 40f;
	// pulls a rising knight down faster once Jump is let go, for short hops
	public float jumpGravity = 100f;
	// past this falling speed only Physics.gravity is added
	public float maxFallSpeed = 20f;
	
	// running state, rebuilt by CopyPublicVars on respawn
	[System.NonSerialized]
	public Vector3 direction = Vector3.zero;
	[System.NonSerialized]
	public Vector3 inputDirection = Vector3.zero;
	[System.NonSerialized]
	public bool inputApplied = false;
	[System.NonSerialized]
	public bool isMoving = false;
	// seconds since the humanoid last stood on firm ground
	[System.NonSerialized]
	public float hangTime = 0;
}
