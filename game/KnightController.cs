using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(Rigidbody), typeof(CapsuleCollider), typeof(KnightDeaths))]
[AddComponentMenu("Scripts/Character Scripts/Knight Controller")]
public class KnightController : HumanoidController
{

	bool isDead = false;	
	public Transform spawnPoint = null;	
	public Transform spawnEffect;
	// if outside this range, you can't move
	public float maxClimableSlope = .5f;		
	
	// how long till you actually spawn when playing your effect?
	[System.NonSerialized]
	static float spawnDelay;
	
	public LayerMask groundedCastMask;
	
	// how steep do we let our knight object stand on without sliding?
	public float ceilingAngle;
	
	// is the object currently standing on something?
	bool grounded = false;
	bool ignoreGravity = false;
	bool forwardIsClear = false;
	IceCubeController iceCube;
	
	// tracks stair climbing activity, used for hysteresis
	bool stairClimbingActive = false;
	
	float lastJump = 0;
	float lastLanding = 0;
	
	// object to grab and which spot the hands will meet with
	Transform grabTarget = null;
	Vector3 grabOffset;
	public Transform grabEffect;
	public Vector3 defaultGrabOffset = new Vector3(1.5f, -1.5f, 0);
	
	SoundUtilities sound;
	string screamName = "falling_scream";
	bool stopScreaming = false;
	
	GrabStyle grabStyle;
	
	// extra collider for special things the knight should be able to stand on
	CapsuleCollider capCollider;
	
	// script for things the knight does when he dies
	KnightDeaths deathFunctions;
	
	// time the knight has to be held before he screams
	public float timeToStartScreaming = 10f;
	
	// used for moving platforms
	Rigidbody parentPlatform = null;
	Rigidbody previousParentPlatform = null;
	Vector3 lastPlatformPosition;
	Vector3 lastPosition;
	
	[SerializeField]
	PhysicMaterial physicsMaterial;
	
	// how I relate to the world through my Flammable component
	bool isFlammable = true;
	
	// forward clearance checks
	[System.NonSerialized]
	static float forwardClearanceHeight = 0.7f;
	[System.NonSerialized]
	static float forwardClearanceDist = 0.15f;
	[System.NonSerialized]
	static float forwardClearanceRadius = 0.45f;
	[System.NonSerialized]
	static float upperForwardClearanceHeight = 1.8f;
	[System.NonSerialized]
	static float upperForwardClearanceDist = 1.2f;
	[System.NonSerialized]
	static float upperForwardClearanceRadius = 0.45f;
	
	// grounded checks
	[System.NonSerialized]
	static float groundedInnerCastRadius = 0.5f;
	[System.NonSerialized]
	static float groundedInnerCastDistance = 0.05f;
	[System.NonSerialized]
	static float groundedCastOffset = 0.5f;
	
	[System.NonSerialized]
	static float stairClimbingForce = 100f;
	[System.NonSerialized]
	static float nextJumpDelay = 0.1f;
	
	public void Awake () 
	{  
		base.Awake ();
		canControl = true;
		
		objRigidbody.freezeRotation = true;
		objRigidbody.useGravity = false;
		objRigidbody.sleepVelocity = 0;
		
		// pull out objects we are always going to need
		movement.direction = knightTransform.TransformDirection(Vector3.forward);
		capCollider = (CapsuleCollider) knightTransform.GetComponent(typeof(CapsuleCollider));
		deathFunctions = (KnightDeaths) GetComponent(typeof(KnightDeaths));
		
		// incase you forget to make a spawnpoint
		// this really isn't much to ask is it
		if (!spawnPoint) {
			// Keeps Spawn working without an assigned spawn point, by respawning where the knight
			// started.
			spawnPoint = new GameObject ().transform;
			spawnPoint.position = transform.position;
			spawnPoint.name = "Temporary Spawn Point";
		}
		
	}
	
	public void Start ()
	{
		deathFunctions.DeathVarsSwitch (false);
		sound = SoundUtilities.GetInstance ();
	}
	
	public void OnLevelWasLoaded ()
	{
		MainController.SetKnightFromPrevious (this);
	}
	
	//when the camera is in the right location relative to the knight
	//then only allow the knight to respawn
	public void CameraFocused ()
	{
		if (!deathFunctions.GetRespawnAllowed ()) //don't want to do it if another letterbox animation is currently happending
			return;
		
		MainController.LetterBoxOut ();
		StartCoroutine (Spawn (true));
	}
	
	public BaseMovement CopyPublicVars (BaseMovement old)
	{
		BaseMovement copy = new BaseMovement();
		
		copy.runSpeed = old.runSpeed;
		copy.maxAcceleration = old.maxAcceleration;
		copy.inAirControlAcceleration = old.inAirControlAcceleration;
		copy.inAirBrake = old.inAirBrake;
		copy.gravity = old.gravity;
		copy.jumpGravity = old.jumpGravity;
		copy.maxFallSpeed = old.maxFallSpeed;
		
		return copy;
	}
	
	public override void Spawn ()
	{
		StartCoroutine (Spawn(false));
	}
	
	// because unity doesnt allow overloading of IEnumerator
	public IEnumerator Spawn (bool forceSpawn)
	{
		//had to move this out of the coroutine because execution is at the same level a StartCoroutine, was happening slightly after
		deathFunctions.DeathVarsSwitch (false);
		KnightSwapping.ScrawlOutName ();

		// only spawn if we are allowed to (not in the middle of another spawn)
		if (deathFunctions.GetRespawnAllowed ()) {
	
			// if we aren't forcing a spawn (through camera focused)
			if (!forceSpawn) {
				// wait for some input from the user.
				MainController.DisplayRespawnMessage (true);
				// Waits for a fresh Jump press each frame, unless the respawn was forced by the
				// camera.
				while (!cInput.GetKeyDown ("Jump")) {
					yield return null;
				}
			}
			
			// choose a random knight and switch to it
			SwapKnights ();
			// write the current knight with the textmesh above the knight
			KnightSwapping.WriteName (knightParts);
	
			MainController.DisplayRespawnMessage (false);
	
			// Set the knight to be right at the spawnpoint, where he should be
			if (spawnPoint) {
				transform.position = spawnPoint.position;
			}
	
			// SpawnEffect is set in the inspector
			// Play the spawning particle effect, then wait for it to be over.
			Transform effect = (Transform) Instantiate (spawnEffect, transform.position, Quaternion.identity);
			// Parented to the spawn point so the effect moves with it.
			effect.transform.parent = spawnPoint.transform;
			yield return new WaitForSeconds (spawnDelay);
	
			// Rebuilds movement from only its public tuning values, which drops runtime state such
			// as hangTime and isMoving.
			movement = CopyPublicVars (movement);
	
			// jump since you've spawned in from mid-air
			// also nice because the camera will zoom out quicker this way
			isDead = false;
			jump.jumping = true;
			grounded = false;
			TurnOnFootSteps();
	
			// reset the camera.
			CameraScrolling cameraScript = (CameraScrolling) Camera.main.GetComponent(typeof(CameraScrolling));
			cameraScript.ResetBounds ();
			cameraScript.ResetAttributes ();
	
			// move the rigidbody to the spawnpoint as well
			if (spawnPoint) {
				// Sets both the rigidbody and the transform, so the interpolated physics position
				// does not lag behind the teleport.
				objRigidbody.MovePosition (spawnPoint.position);
				transform.position = spawnPoint.position;
			}
	
			deathFunctions.DeathVarsSwitch (true);
		
			// make sure they don't have a velocity as well
			objRigidbody.velocity = new Vector3 (0, 0, 0);
			// Re-runs the jump bookkeeping, so lastButtonTime is cleared and the respawn press
			// does not also trigger a jump.
			SendMessage ("DidJump");
		}
	}
	
	public void SetMovementVariables ()
	{
		float horizontal = cInput.GetAxisRaw("Horizontal");
		
		if (!canControl)
			horizontal = 0;
		
		movement.inputApplied = ((Mathf.Abs (horizontal) > 0.1f));
		movement.isMoving = (Mathf.Abs(horizontal) > 0.1f);		
					
		movement.direction = new Vector3(horizontal, 0, 0);
		movement.inputDirection = new Vector3(horizontal, 0, 0);
	}
	
	public float GetGroundedVelocityChange ()
	{
		Vector3 objVelocity = movement.direction * movement.runSpeed;
		if (parentPlatform) {			
			// deal with moving platforms
			objVelocity += parentPlatform.velocity;
		}
		// Only x is corrected, so vertical velocity from gravity, jumps or stair boosts is left
		// alone here.
		float extraVelocity = objVelocity.x - objRigidbody.velocity.x;
		if (Mathf.Abs(extraVelocity) > movement.maxAcceleration * Time.deltaTime) {
			// Scales the change down to at most maxAcceleration * deltaTime while keeping its
			// sign. For example, with maxAcceleration 20, deltaTime 0.02 and extraVelocity -3, the
			// result is -0.4.
			extraVelocity *= movement.maxAcceleration * (Time.deltaTime / Mathf.Abs (extraVelocity));
		}
		return extraVelocity;
	}
	
	public void UpdateSmoothedMovementDirection ()
	{
		// Hang time only resets on firm ground, and ApplyJumping's grace period reads it.
		if (grounded && ignoreGravity) {
			movement.hangTime = 0;
		} else {
			movement.hangTime += Time.deltaTime;
		}
		
		// Smooth the speed based on the current target direction
		if (grounded)
		{
			// stop forward motion against a non-cubed wall while grounded
			// i.e. no trying to walk up walls
			//  assuming the wall is yon high to begin with
			float extraVelocity = GetGroundedVelocityChange ();
			if (forwardIsClear)
				objRigidbody.AddForce (extraVelocity, 0, 0, ForceMode.VelocityChange);
			
			// give boost in y direction if knight is climbing a stair
			if (stairClimbingActive)
				objRigidbody.AddForce (0, stairClimbingForce, 0, ForceMode.Acceleration);
			
		} else
		{
			// stabilize when the player is in midair
			// behold, light documentation :D
			if (forwardIsClear)
			{
				if (movement.isMoving) {
					// movement in air
					Vector3 airControl = new Vector3(Mathf.Sign(movement.direction.x), 0, 0) * movement.inAirControlAcceleration * Time.deltaTime;
					// Limit X speed to that of running
					if (Mathf.Abs(objRigidbody.velocity.x + airControl.x) < movement.runSpeed || Mathf.Sign(objRigidbody.velocity.x) != Mathf.Sign(airControl.x)) {
						objRigidbody.AddForce(
							airControl,
							ForceMode.VelocityChange
						);
					}
				} else {
					// stopping :D
					objRigidbody.AddForce(
						new Vector3(-Mathf.Sign(objRigidbody.velocity.x) * movement.inAirBrake, 0, 0),
						ForceMode.Acceleration
						);
				}
			}
		}
	}
	
	public void UpdateFacing ()
	{
		// Ignore vertical movement
		if (movement.direction.sqrMagnitude > 0.01f)
		{
			// The -0.01 z bias keeps the rotation defined and tips the facing slightly toward the
			// camera when turning.
			objRigidbody.rotation = Quaternion.Slerp (objRigidbody.rotation, Quaternion.LookRotation(movement.direction + new Vector3(0, 0, -0.01f)), Time.deltaTime * 15);
		}
	}
	
	public void FixedUpdate ()
	{									
		// reset z of object to make sure we are doing 2d
		knightTransform.position = new Vector3 (knightTransform.position.x, knightTransform.position.y, 0);
		
		// check if we are going to bump our head on a wall
		CheckForwardClearance ();
		// check if we are grounded so we can do things appropriately
		CheckIfGrounded ();
		
		SetMovementVariables ();				
		UpdateSmoothedMovementDirection ();
		ApplyGravity ();
		
		
		if (grounded) {
			GroundedActions ();
		}
		
		if (grabTarget) {			
			ApplyGrabbing ();
		} else {
			UpdateFacing ();
		}
		
		ApplyJumping ();
		
		// handle moving platforms
		if (parentPlatform) {
			Vector3 platformDelta = parentPlatform.position - lastPlatformPosition;
			// Carries the knight by the platform's movement since the last tick. parentPlatform is
			// cleared below, so this only happens on ticks where CheckIfGrounded found a platform
			// again.
			objRigidbody.MovePosition (objRigidbody.position + platformDelta);
			lastPlatformPosition = parentPlatform.position;
		}
		lastPosition = objRigidbody.position;
		
		previousParentPlatform = parentPlatform;
		// Cleared every tick so the knight stops riding a platform as soon as the ground check no
		// longer hits it. previousParentPlatform keeps it for the gizmo.
		parentPlatform = null;
	}
	
	public void CheckForwardClearance ()
	{
		RaycastHit hit = new RaycastHit ();
		forwardIsClear = true;
		iceCube = null;
		
		// if the first raycast doesn't find anything, don't bother doing the second one
		if (Physics.SphereCast (transform.position + new Vector3 (0, forwardClearanceHeight, 0), forwardClearanceRadius, new Vector3 (Mathf.Sign (movement.direction.x), 0, 0), out hit, 
				forwardClearanceDist, (int)groundedCastMask)) {
			// A blocking ice cube does not stop movement, so the knight can push it. IsPushingCube
			// reports this.
			iceCube = hit.rigidbody ? hit.rigidbody.GetComponent (typeof(IceCubeController)) as IceCubeController : null;
			if (iceCube == null)
				forwardIsClear = false;
		}
		
		// raycast upper
		bool upperIsClear = true;
		if (Physics.SphereCast (transform.position + new Vector3 (0, upperForwardClearanceHeight, 0), upperForwardClearanceRadius, new Vector3 (Mathf.Sign (movement.direction.x), 0, 0), out hit, 
				upperForwardClearanceDist, (int)groundedCastMask)) {
			upperIsClear = false;
		}
		stairClimbingActive = false;
		// A blocked lower cast with an open upper cast is treated as a step. Movement is allowed,
		// and an upward boost is applied while grounded.
		if (!forwardIsClear && upperIsClear) {
			forwardIsClear = true;
			stairClimbingActive = true;
		}
	}
	
	public void CheckIfGrounded ()
	{
		RaycastHit hit = new RaycastHit ();		
		grounded = false;
		ignoreGravity = false;
		
		// Skips the ground check for jump.timeout seconds after a jump, so the take-off tick
		// cannot register the knight as grounded again.
		if (Time.time >= lastJump + jump.timeout) {
			// offset the start place of the sphere so it doesn't go into the ground at all
			Vector3 startPoint = transform.position + new Vector3 (0, groundedInnerCastRadius + groundedCastOffset, 0);
			float castDistance = groundedInnerCastDistance + groundedCastOffset;
			float castRadius = groundedInnerCastRadius;
			// The three extra rays catch ledges and thin edges the sphere misses. The order
			// matters, because hit keeps the result of the first cast that succeeds.
			if (Physics.SphereCast (startPoint, castRadius, Vector3.down, out hit, castDistance, 
				(int) groundedCastMask) ||
				Physics.Raycast (startPoint + new Vector3 (-castRadius, 0, 0), Vector3.down, out hit, castDistance, 
				(int) groundedCastMask) ||
				Physics.Raycast (startPoint + new Vector3 (castRadius, 0, 0), Vector3.down, out hit, castDistance, 
				(int) groundedCastMask) ||
				Physics.Raycast (startPoint + new Vector3 (0, -castRadius, 0), Vector3.down, out hit, castDistance, 
				(int) groundedCastMask)) 
			{
				grounded = true;
				// Slopes flatter than maxClimableSlope, or any ground while forward is clear,
				// count as firm footing. Only firm footing suppresses the extra gravity and allows
				// platform riding.
				if (hit.normal.y >= maxClimableSlope || forwardIsClear)  {
					ignoreGravity = true;
					// deal with possible moving platforms
					if (hit.rigidbody)
					{
						parentPlatform = hit.rigidbody;
						// Stored here so the first tick on a new platform sees zero platform
						// delta.
						lastPlatformPosition = hit.rigidbody.position;
					}
				}	
			}
		}
	}
	
	
	public void OnDrawGizmos ()
	{	
		if (!capCollider) return;
		Vector3 startPoint = transform.position + new Vector3 (0, groundedInnerCastRadius + groundedCastOffset, 0);
		Vector3 endPoint = startPoint + Vector3.down * (groundedInnerCastDistance + groundedCastOffset);
		float castRadius = groundedInnerCastRadius;
		
		
		Gizmos.color = Color.blue;
		if (grounded) Gizmos.color = Color.green;
		if (grounded && !ignoreGravity) Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (endPoint, castRadius);
		
		if (previousParentPlatform) {
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine (transform.position, previousParentPlatform.transform.position);
		}
		
		Gizmos.color = Color.blue;
		if (forwardIsClear) Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere (transform.position + new Vector3(0, forwardClearanceHeight, 0) + new Vector3(Mathf.Sign (movement.direction.x) * forwardClearanceDist, 0, 0), 0.5f);
		
		Gizmos.color = Color.blue;
		if (stairClimbingActive) Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere (transform.position + new Vector3(0, upperForwardClearanceHeight, 0) + new Vector3(Mathf.Sign (movement.direction.x) * upperForwardClearanceDist, 0, 0), 0.5f);
	}
	
	
	public void GroundedActions ()		
	{		
		capCollider.material = physicsMaterial;
		
		// The knight's lying on the ground
		if (Time.time > lastJump + nextJumpDelay) {
			if (jump.jumping) {
				jump.jumping = false;	
				
				// increment time that the object was last grounded
				// helps hangtime
				lastLanding = Time.time;
				SendMessage ("DidLand", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void ApplyJumping ()
	{	
		// Don't bother if the rigidbody is "off"
		if (objRigidbody.isKinematic)
			return;
			
		//grace period should get you off anything
		if (!((grounded && ignoreGravity) || grabTarget || GetHangTime () < jump.gracePeriod)) {
			return;
		}
		
		// Never jump unless you were grounded last physics tick and haven't made
		// your first jump yet
		if (jump.jumping && !grabTarget) {
			return;
		}
		
		// oh how gross this is r_r
		// will make its way out sometime soon, hopefully
		if (!jump.enabled) {
			return;
		}
		
		// make sure the jump isn't an old one
		if (Time.time >= jump.lastButtonTime + jump.timeout) {
			return;
		}
		
		// no bunny hop
		if (Time.time <= lastLanding + nextJumpDelay)
			return;
		
		
		// Get rid of the physics material when you jump
		// The material will be replaced when the knight lands
		// This allows for flawless bounces off of walls when the knight is in the air
		capCollider.material = null;
		
		// stop doing the grabbing, stupid
		UnGrab ();
		
		// set the xvelocity of the knight
		objRigidbody.velocity = new Vector3 (objRigidbody.velocity.x, CalculateJumpVerticalSpeed (jump.height), objRigidbody.velocity.z);
				
		// make sure we aren't still grounded
		grounded = false;
		lastJump = Time.time;
		// doing this so that you can have grounded jumps
		lastLanding = Time.time;
		
		// tell everybody we jumped?
		SendMessage ("DidJump", SendMessageOptions.DontRequireReceiver);
	}
	
	public void ApplyGravity ()
	{
		// check if the user is holding down a jump key
		// doesn't care if the key is Fire1 or Jump
		bool currentlySmoothGravity = cInput.GetButton ("Jump");
		
		// See if we've reached the top of our jump
		if (jump.jumping && !jump.reachedApex && objRigidbody.velocity.y <= 0)
		{
			jump.reachedApex = true;
			SendMessage ("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
		}		
		
		// While the knight is moving on firm ground, no gravity is added, so it does not slide or
		// drag on slopes.
		if (grounded && !(movement.isMoving && ignoreGravity)) {
			// correct gravity for 2d
			objRigidbody.AddForce (new Vector3 (0, -movement.gravity, 0), ForceMode.Acceleration);
		}
			
		if (!grounded) {
			
			// sees if the knight object is moving up or down
			if (objRigidbody.velocity.y <= -movement.maxFallSpeed) {
				// set gravity down to plain freefall because we are moving too fast
				objRigidbody.AddForce (Physics.gravity, ForceMode.Acceleration);
			} else if (objRigidbody.velocity.y > 0 && !currentlySmoothGravity) {
				// cut the jump short, jump button not held anymore
				objRigidbody.AddForce (new Vector3 (0, -movement.jumpGravity, 0), ForceMode.Acceleration);
			} else {
				objRigidbody.AddForce (new Vector3 (0, -movement.gravity, 0), ForceMode.Acceleration);
			}
		}
	}	
		
	public void ApplyGrabbing () {
		// Talks to what it gets.  Logically sound.
		// Does it?
		if (GrabStyle.Cling == grabStyle) {
			objRigidbody.MovePosition (grabTarget.transform.position + grabOffset);
			rigidbody.velocity = new Vector3 (0, 0, 0);
			movement.hangTime = 0;
			// The small negative z keeps LookRotation from getting a zero vector when the target
			// is directly above or below.
			objRigidbody.rotation = Quaternion.Slerp (objRigidbody.rotation, Quaternion.LookRotation(new Vector3(grabTarget.transform.position.x - transform.position.x, 0, -0.01f)), Time.deltaTime * 15);
			
			if (grounded) {
				// kinda wierd, but it puts them in a grounded state
				// ungrab also makes sure that hangtime = 0
				UnGrab ();
			}
		} else if (GrabStyle.Swing == grabStyle) {
			movement.hangTime = 0;
			
			// clear the grabtarget if the knight touches the ground
			if (grounded)
			{
				UnGrab ();
			}
			
			UpdateFacing ();
		} else if (GrabStyle.Balance == grabStyle) {
			if (!grounded) {
				UnGrab ();
			} else {
				//This is what happens when you want controllers to talk to other controllers.	
				BalanceObject balanceObj = (BalanceObject) grabTarget.GetComponent(typeof(BalanceObject));
				Vector3 distanceDiff = transform.position - grabTarget.transform.position;
				if (!IsMoving () && Mathf.Abs(distanceDiff.x) > balanceObj.horizontalTolerance) {
					// Pulls the knight back toward the beam centre in proportion to the offset,
					// only while there is no input.
					objRigidbody.MovePosition (transform.position - new Vector3(distanceDiff.x, 0, 0) * balanceObj.balanceProportion * Time.deltaTime);
				}
			}
			
			UpdateFacing ();
		}
	}
	
	
	public float CalculateJumpVerticalSpeed (float targetJumpHeight) {
		// From the jump height and gravity we deduce the upwards speed	
		// for the character to reach at the apex.
		// Kinematic! It'll blow your mind.
		float returnSpeed = Mathf.Sqrt (2 * targetJumpHeight * movement.gravity);
		
		// consider the platform upon which the knight stands
		if (parentPlatform) {
			// Adds the platform's vertical speed so jumps from rising platforms are not shortened.
			returnSpeed += parentPlatform.velocity.y;
		}
		
		return returnSpeed;
	}
	
	
	// event: the knight started a jump
	public void DidJump () {
		jump.jumping = true;
		jump.reachedApex = false;
		// Truncated to an int by the cast.
		jump.maxApex = (int) knightTransform.position.y;
		jump.lastStartHeight = knightTransform.position.y;
		jump.lastButtonTime = -10;
	}
	
	public void DidLand () {
	}
	
	public void Update () {
		if (!canControl)
			return;
		
		// record what time the knight pressed the jump key, needed for precise control
		if (cInput.GetButtonDown ("Jump")) {
			jump.lastButtonTime = Time.time;
		}
		
		// let go when the player presses down
		if (IsGrabbing () && cInput.GetAxisRaw ("Vertical") < -0.75f)
			UnGrab ();
	
	}
	
	// grab time!
	public void HitGrabbableObject (Transform hit)
	{
		if (isDead)
			return;
		
		// stop this from happening too soon after jump, gross
		if (Time.time < lastJump + nextJumpDelay)
			return;
		
		// Grabs only while airborne and not already holding something.
		if (grabTarget || grounded)
			return;
		
		// Only grab if the knight has enough height
		if (!jump.reachedApex)
			return;
		
		// Offset the grabbing position to be at the right part of the object
		Vector3 rightOffset = defaultGrabOffset;
		if (hit.transform.position.x > transform.position.x) {		
			// Mirrors the hand offset to whichever side the object is on.
			rightOffset.x = -rightOffset.x;
		}
		// news flash: this happens a whole frame in the future, thanks unity
		Grab (hit, rightOffset, GrabStyle.Cling);
		
		// play visual effect
		if (grabEffect)			
			Instantiate (grabEffect, hit.transform.position, Quaternion.identity);
			
	}
	
	public void HitHangableObject (Transform hit)
	{
		if (isDead)
			return;
		
		// stop this from happening too soon after jump, gross
		if (Time.time < lastJump + nextJumpDelay)
			return;
		
		if (grabTarget || grounded)
			return;
		
		HangableObject hangable = (HangableObject) hit.GetComponent(typeof(HangableObject));
		Grab (hit, hangable.offset, GrabStyle.Swing);
		
		// play visual effect
		if (grabEffect)			
			Instantiate (grabEffect, hit.transform.position, Quaternion.identity);
		
		// A zero-length stiff spring ties the knight to the hang point. UnGrab destroys it via the
		// Joint lookup.
		SpringJoint hangSpring = (SpringJoint) gameObject.AddComponent(typeof(SpringJoint));
		hangSpring.connectedBody = hit.rigidbody;
		hangSpring.minDistance = 0;
		hangSpring.maxDistance = 0;
		hangSpring.spring = 2000;
		
	}
	
	// Balance beams!
	public void HitBalanceObject (Transform hit)
	{
		if (isDead)
			return;
		
		if (grabTarget)
			return;
		
		Grab (hit, new Vector3(0, 0, 0), GrabStyle.Balance);
	}
	
	public void Grab (Transform target, Vector3 offset, GrabStyle style)
	{
		grabTarget = target;
		grabOffset = offset;
		grabStyle = style;
		
		// anybody got anything to do on grabbing?
		SendMessage("OnGrab", SendMessageOptions.DontRequireReceiver);
	}
	
	public override void UnGrab ()
	{
		// delete the spring if it exists
		if (GetComponent(typeof(Joint)))
			Destroy(GetComponent(typeof(Joint)));
		
		grabTarget = null;
		
		// anybody got anything to do on releasing?
		SendMessage("OnRelease", SendMessageOptions.DontRequireReceiver);
	}
	
	public float GetHangTime ()
	{	
		return movement.hangTime;
	}
	
	public bool IsMoving ()
	{
		return movement.isMoving;
	}
	
	public bool IsInputApplied ()
	{
		return movement.inputApplied;
	}
	
	public bool IsJumping ()
	{
		return jump.jumping;
	}
	
	public bool IsGrounded ()
	{
		return grounded;
	}
	
	public bool IsGrabbing ()
	{
		return grabTarget != null;
	}
	
	public bool IsPushingCube ()
	{
		return iceCube != null;
	}
	
	public bool IsForwardClear ()
	{
		return forwardIsClear;
	}
	
	public GrabStyle GetGrabStyle()
	{
		return grabStyle;
	}
	
	public Transform GetGrabTarget()
	{
		return grabTarget;
	}
	
	public Vector3 GetDirection ()
	{
		return transform.forward;
	}
	
	public Vector3 GetInputDirection ()
	{
		return movement.inputDirection;
	}
	
	public Vector3 GetVelocity ()
	{
		return objRigidbody.velocity;
	}
	
	public void Reset ()
	{
		gameObject.tag = "Player";
	}
	
	public override void SetDeathState (bool input)
	{
		isDead = input;
	}
	
	[System.Serializable]
	public enum GrabStyle
	{
		Cling = 0,
		Swing = 1,
		Balance = 2
	}
}
