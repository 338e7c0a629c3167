/*
 * Configures legacy Animation clips for an NPC and switches between run and idle based on
 * NPCController. Start moves jump and fall to layer 1 and scales clip speeds, and Update
 * cross-fades every frame.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Character Scripts/NPC Animation")]

public class NPCAnimation : MonoBehaviour {
	
	public float runAnimationSpeedModifier = 1.5F;
	public float jumpAnimationSpeedModifier = 2.0F;
	public float idleAnimationSpeedModifier = 0.5F;
	public float hangTimeUntilFallingAnimation = 0.05F;
	
	public virtual void Start () {
		animation.Stop();
		animation.wrapMode = WrapMode.Loop;
		
		// setup some proper split settings
		int upperBodyAnimLayer = 1;
		AnimationState jump = animation["KnightJump"];
		jump.layer = upperBodyAnimLayer;
		// With the default modifier of 2, jump plays once at twice its speed.
		jump.speed = jump.speed * jumpAnimationSpeedModifier;
		jump.wrapMode = WrapMode.Once;
		
		AnimationState fall = animation["KnightFall"];
		fall.layer = upperBodyAnimLayer;
		fall.wrapMode = WrapMode.Loop;
		
		AnimationState run = animation["KnightRun"];
		run.speed = run.speed * runAnimationSpeedModifier;
		
		AnimationState idle = animation["KnightIdle"];
		idle.speed = idle.speed * idleAnimationSpeedModifier;
		
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
		// Fetched on every Update and used without a null check.
		NPCController controller = (NPCController) GetComponent(typeof(NPCController));
		
		if(controller.IsMoving()){
			animation.CrossFade("KnightRun");
		}else{
			animation.CrossFade("KnightIdle", 0.5F);
		}
	}
	
	public virtual void Main(){}
}
