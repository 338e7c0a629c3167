/*
 * Turns KnightController state into Animator parameters each frame and spawns foot particles on
 * movement and animation events. Update smooths horizontal speed, sets the grounded, clinging,
 * push and speed parameters, and pulses event bools when grounding changes. ManageStateChanges
 * then spawns effects when the base layer enters a kick or skid state. DidJump, DidLand, OnGrab
 * and OnRelease spawn particles or pulse events, and TriggerEvent keeps each event bool true for
 * one frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Character Scripts/Knight Base Animation")]

public class KnightAnimation : MonoBehaviour{
	
	public Transform leftFoot;
	public Transform rightFoot;
	public Transform kickoffParticle;
	public Transform skidParticle;
	public Transform footstepParticle;
	public Transform jumpParticle;
	public Transform landingParticle;
	
	private KnightController controller;
	private Animator animator;
	
	private int lastAnimationStateNameHash;
	private bool jumping;
	private float lastJump;
	private bool lastMoving;
	private Vector3 lastDirection = new Vector3(0, 0, 0);
	private bool lastGrounded;
	private bool clinging;
	private float smoothedSpeed;
	
	private float smoothedSpeedVel;
	
	
	public virtual void Start(){
		// Update calls the controller without checks, so a KnightController must be on the same
		// object.
		controller = (KnightController) GetComponent(typeof(KnightController));
		animator = (Animator) GetComponent(typeof(Animator));
		lastMoving = false;
		lastDirection = controller.GetDirection();
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
		
		// *------- Base Running Mechanics -------* //
		if(animator){
			Vector3 velocity = controller.GetVelocity();
			Vector3 direction = controller.GetDirection();
			Vector3 userDirection = controller.GetInputDirection();
			bool grounded = controller.IsGrounded();
			
			// Damps the absolute horizontal speed over about 0.17 s so the Speed parameter does
			// not jump with sudden velocity changes.
			smoothedSpeed = Mathf.SmoothDamp(smoothedSpeed, Mathf.Abs(velocity.x), ref smoothedSpeedVel, 0.17f);
			
			// If clinging, take our direction from the grab point's position
			clinging = controller.IsGrabbing();
			if(clinging && (controller.GetGrabStyle() == KnightController.GrabStyle.Cling)){
				// While clinging, facing comes from the offset to the grab target, so a target to
				// the left gives a negative x.
				direction.x = controller.GetGrabTarget().transform.position.x - transform.position.x;
			}
			
			animator.SetBool("Grounded", grounded);
			animator.SetBool("Clinging", controller.IsGrabbing());
			
			// Mathf.Sign returns 1 for 0, so a zero direction.x counts as facing right. Example:
			// direction.x -1 and input 0.5 give PushBackward true.
			animator.SetBool("PushForward", userDirection.x != 0 && Mathf.Sign(direction.x) == Mathf.Sign(userDirection.x));
			animator.SetBool("PushBackward", userDirection.x != 0 && Mathf.Sign(direction.x) != Mathf.Sign(userDirection.x));
			
			animator.SetFloat("Speed", Mathf.Abs(smoothedSpeed));
			animator.SetBool("PushingCube", (controller.IsPushingCube() || !controller.IsForwardClear()));
			animator.SetFloat("RunStrength", Mathf.Abs(controller.GetInputDirection().x));
			
			// Fires only on transitions; lastGrounded starts false, so being grounded on the first
			// frame fires EventGrounded.
			if(lastGrounded != grounded)
				if(grounded)
					StartCoroutine(TriggerEvent("EventGrounded"));
				else
					StartCoroutine(TriggerEvent("EventUngrounded"));
			lastGrounded = grounded;
			
			ManageStateChanges();
		}
	}
	
	private void ManageStateChanges(){
	
		AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
		Vector3 direction = controller.GetDirection();
		
		Transform effect = null;
		
		// Detect change of state and spawn effects if necessary
		if(currentState.nameHash != lastAnimationStateNameHash){
			// Effects spawn only on the first frame a new state is current, not on every frame
			// spent in it.
			lastAnimationStateNameHash = currentState.nameHash;
			if(currentState.IsName("Base Layer.KnightKickStart")){
				effect = (Transform) Instantiate(kickoffParticle, rightFoot.transform.position, kickoffParticle.rotation * Quaternion.LookRotation(-direction));
				effect.transform.parent = transform;
			}
			
			if(currentState.IsName("Base Layer.KnightSkidStart")){
				// One skid effect per foot; unlike the kick effect these are not parented to the
				// knight.
				effect = (Transform) Instantiate(skidParticle, leftFoot.transform.position, skidParticle.rotation * Quaternion.LookRotation(direction));
				effect = (Transform) Instantiate(skidParticle, rightFoot.transform.position, skidParticle.rotation * Quaternion.LookRotation(direction));
			}
		}
		
	}
	
	public virtual void DidJump(){
		lastJump = Time.time;
		Instantiate(jumpParticle, rightFoot.transform.position, jumpParticle.rotation);
		StartCoroutine(TriggerEvent("EventJumping"));
	}
	
	public virtual void DidLand(){
		Instantiate(landingParticle, rightFoot.transform.position, landingParticle.rotation);
	}
	
	public virtual void OnGrab(){
		if(controller.GetGrabStyle() == KnightController.GrabStyle.Cling)
			StartCoroutine(TriggerEvent("EventClinging"));
		if(controller.GetGrabStyle() == KnightController.GrabStyle.Swing)
			StartCoroutine(TriggerEvent("EventHanging"));
	}
	
	public virtual void OnRelease(){
		StartCoroutine(TriggerEvent("EventJumping"));
	}
	
	/// <summary>
	/// Sets the bool, waits one frame, then clears it, giving the Animator a one-frame pulse.
	/// </summary>
	private IEnumerator TriggerEvent(string eventName){
		if(animator){
			animator.SetBool(eventName, true);
			yield return null;
			animator.SetBool(eventName, false);
		}
	}
	
	public virtual void Main(){}
}
