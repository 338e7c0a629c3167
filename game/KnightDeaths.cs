using UnityEngine;
using System.Collections;
using System.Linq;

// Knight dynamically loads four different parts of his body + his weapon.  The base initializer controls all of these, starting default;
// these scripts also control the dropping of weapons and all that jazz.

[System.Serializable]
[AddComponentMenu("Scripts/Character Scripts/Knight Deaths")]
public class KnightDeaths : MonoBehaviour {
	/// <summary>
	/// Handles every death route: sound, stats report, weapon scatter, corpse, hiding the live
	/// knight and respawn.
	/// </summary>
	private HumanoidController 	controller;
	private SoundUtilities 		sound;
	private bool				dying	= false;
	private bool				deathByWidget = false;
	private object[]			childRenderers;	// Quicker access to all renderers on character
	private Transform 			weapon;
	private SkinnedMeshRenderer	mesh;		
	private bool canRespawn 	= true;
	
	public Collider[] activeColliders;
	
	// Default values for DropWeapon
	public float weaponDropVelocity = 10;
	public float weaponDropSpin		= 360;
	
	public Transform body;
	
	// Grab the HumanoidController
	public virtual void Awake()
	{
		// We must search for depth using weapon, because if our child's are disabled, it will
		// not search it's children.  However, we must grab the weapon's parent, set it to null, and then
		// search recursively and set the parent back, because if our parent is disabled, same thing will
		// happen.
		weapon				= Util.FindChildRecursive( transform, "KnightWeaponDummy" );
		
		// The weapon is unparented only while the components are collected and is put back
		// afterwards, so the hierarchy is unchanged once Awake ends.
		Transform prevParent = weapon.parent;
		weapon.parent = null;
		
		mesh				= (SkinnedMeshRenderer)GetComponentInChildren( typeof ( SkinnedMeshRenderer ) );
		childRenderers		= GetComponentsInChildren( typeof ( Renderer ) );	// Gimme all the children renderers

		sound 				= SoundUtilities.GetInstance();
		controller 			= ( HumanoidController ) GetComponent( typeof ( HumanoidController ) );
		
		weapon.parent  		= prevParent;
	}
	
	public virtual void PlayDeathSound()
	{
		bool isMale = true;
		KnightComponents parts = controller.GetKnightParts();
		if( parts != null )
			isMale = parts.GetIsMale();
		
		audio.clip 			= SoundUtilities.GetDeathSound( isMale );
		audio.PlayOneShot( audio.clip, SoundUtilities.volume );
	}
	
	public virtual System.Collections.IEnumerator SendDeathInformation()
	{
		string url = null;
	     // The debug URL carries only the level name; the live one sends the level index, the
	     // death position and the playthrough id.
	     if (Util.InDebugMode())
	            url = Util.GetURL("developmentDeath.php?level=" + Application.loadedLevelName);
	        else
	            url = Util.GetURL("levelDeathLocation.php?" + 
	                              "level=" + Application.loadedLevel +
	                              "&deathx=" + transform.position.x + 
	                              "&deathy=" + transform.position.y +
	                              "&id=" + MainController.playthroughId);
	     WWW www = new WWW(url);
	     yield return www;
	}
	
	// Acts like a destructor/constructor for switching input ON and OFF
	public virtual void DeathVarsSwitch( bool input )
	{
		// input true means alive and controllable; false hides renderers, disables colliders and
		// makes the rigidbody kinematic.
		dying						= !input;
		
		controller.SetDeathState( !input );
		
		foreach( Renderer renderer in childRenderers )
			renderer.enabled		= input;
		
		if( rigidbody )
			rigidbody.isKinematic	= !input;
		
		mesh.enabled				= input;
		
		// Disable and Enable characterMotor
		controller.SetControllable( input );
		
		// Cache the colliders so we don't have to search for them every time
		foreach( Collider col in activeColliders )
			col.enabled				= input;
		
		// Rename this to MeshRenderer from MeshFilter
		if( weapon )
		{
			MeshRenderer renderer	= ( MeshRenderer ) weapon.GetComponentInChildren( typeof( MeshRenderer ) );
			if( renderer )
				renderer.enabled	= input;
		}
	}
	
	// This guy drops his weapon as an individual, I wonder if he can have any friends.
	public virtual System.Collections.IEnumerator DropWeapon( float dropVelocity, float dropSpin, float timeToDrop )
	{
		Transform weaponDummy	= Util.FindChildRecursive( this.transform, "KnightWeaponDummy" );
		
		// Walked from a copy, as each part leaves the dummy.
		foreach( Transform weaponPart in weaponDummy.Cast<Transform>().ToArray() )
		{
			// Since it's enabled on activation, OUCH!
			weaponPart.renderer.enabled = true;
			
			// We'll come back for you friend!
			weaponPart.transform.parent = null;
			// With timeToDrop above zero each part is flung after its own delay, so parts leave
			// one at a time.
			yield return new WaitForSeconds( timeToDrop );
			Rigidbody partBody		= weaponPart.gameObject.AddComponent( "Rigidbody" ) as Rigidbody;

			// Init parameters
			partBody.mass 			= 0.1f;
			partBody.angularDrag 	= 0;
			partBody.maxAngularVelocity = 40;
			
			weaponPart.collider.enabled = true;
			
			// The added upward term makes the average launch rise by dropVelocity, on top of a
			// random spread of up to that speed.
			partBody.AddForce( ( Random.insideUnitSphere * dropVelocity ) + new Vector3( 0, dropVelocity, 0 ), ForceMode.VelocityChange );
			partBody.AddTorque( Random.insideUnitSphere * dropSpin, ForceMode.VelocityChange );

			// Destroy weapon parts after 30
			Destroy( weaponPart.gameObject, 30 );
		}
	}
	
	// Function overloads because they're cool like that
	public virtual void DropWeapon()
	{	// Call the previous drop weapon with default parameters
		StartCoroutine( DropWeapon( weaponDropVelocity, weaponDropSpin, 0 ) );
	}
	public virtual void DropWeapon( Vector3 val )
	{
		// Packs the parameters into a vector so the call can be made with a single message
		// argument: x velocity, y spin, z delay.
		StartCoroutine( DropWeapon( val.x, val.y, val.z ) );
	}
	
	// Wait for a little bit after death before starting over, OR player
	// can press any button to start as well.
	public virtual System.Collections.IEnumerator OnDeath()
	{
		DeathActions();
		// Spawn waits here for as long as HoldRespawn keeps canRespawn false; AllowRespawn
		// releases it.
		while( canRespawn == false ) { yield return null; }
		controller.Spawn();
	}
	
	// One true death, also, we got level messages!
	// Level message should simply appear near top of screen and disappear after fading
	// short amount of time
	public virtual System.Collections.IEnumerator OnDeathPermanent()
	{
		DeathActions();
		
		MainController.LetterBoxIn();
		
		// Wait until grunt is complete to destroy
		yield return new WaitForSeconds( audio.clip.length );
		Destroy( this.gameObject );
	}
	
	public virtual System.Collections.IEnumerator OnDeathHoldRespawn( float timeToWait )
	{
		DeathActions();
		
		// Wait for the time to elapse before respawning
		yield return new WaitForSeconds( timeToWait );
		controller.Spawn();
	}
	
	// All the function calls to perform when we die, yeah boii
	public virtual void DeathActions()
	{
		// Everything below runs once per life; DeathVarsSwitch(true) is what clears dying again.
		if( dying == true )
			return;
		
		StartCoroutine( SendDeathInformation() );

		dying					= true;
		
		// If not death by widget, play the death sound normally.
		if( deathByWidget == false )
			PlayDeathSound();
		else
			deathByWidget = false;
		
		controller.TurnOffFootSteps();
		controller.UnGrab();
		
		if( CompareTag( "Player" ) == true )
			MainController.AddDeath();
		
		DropWeapon();
		DeathVarsSwitch( false );
	}
	
	// Instantiate a dead body in our place
	public virtual Transform OnDeathLeaveBody()
	{
		Transform replacement = null;
		// Returns null when already dying or when no body prefab is set.
		if( dying == true )		//Don't let this function be called twice when throwing items
			return null;
		Vector3 bodyLocation 	= this.transform.position;
		Quaternion bodyAngle	= Quaternion.identity;
		
		// Only place body if there actually is one, otherwise we'll fix this lolz
		if( body )
		{
			replacement = ( Transform )Instantiate( body, this.transform.Find( "KnightBiped" ).position, bodyAngle );
			
			KnightComponents parts = controller.GetKnightParts();
			
			// Clearing the weapon prefab before copying parts keeps the corpse unarmed, since the
			// real weapon is scattered separately.
			parts.SetWeaponPrefab( null );
			
			// Switch to the given knight
			KnightSwapping.GetNextKnight( replacement.transform, parts );
			
			CopyTransformsRecurse( this.transform.Find( "KnightBiped" ), replacement.Find( "KnightBiped" ) );
		}
		StartCoroutine( OnDeath() );
		return replacement;
	}
	
	// same as OnDeathLeaveBody, but triggers the body's "Dismember" function after instantiation
	// after instantiation. There's probably a better, more consistent way of doing this though.
	public virtual void Dismember()
	{
		Transform corpse = OnDeathLeaveBody();
		
		if( corpse )
			corpse.BroadcastMessage( "Dismember", SendMessageOptions.DontRequireReceiver );
	}
	
	// Copy transforms recursively, basically syncs the two for faster setting of all our texture/mesh
	// rigidbody values
	public virtual void CopyTransformsRecurse( Transform src, Transform dst )
	{
		dst.position 					= src.position;
		dst.rotation 					= src.rotation;
		
		// Sets the new rigidbody's velocity to match our own velocity
		if( dst.rigidbody && src.rigidbody )
			dst.rigidbody.velocity		= transform.rigidbody.velocity;
		
		foreach( Transform t in dst )
		{
			// Only children with matching names in both hierarchies are synced; others keep the
			// prefab pose.
			Transform c 				= src.Find( t.name );
			if( c )
				CopyTransformsRecurse( c, t );
		}
	}
	
	
	// Killing the enemy will either spawn a frozen body or push off of spikes (see script 'KillablePlatform.cs')
	// We must have this be our last killing function before switching into the corpse
	public virtual void KillAndFreeze()
	{
		if( dying == true )
			return;
		Transform corpse		= OnDeathLeaveBody();
		if( !corpse )
			return;
		CorpseController corpseController = ( CorpseController ) corpse.GetComponent( typeof ( CorpseController ) );
		
		// Send a message to the corpse so he either freezes or hits the death wall
		if( corpseController )
			corpseController.SendMessage( "Freeze", SendMessageOptions.DontRequireReceiver );
	}
	
	public virtual Transform AttachBodyToSpike( Transform obj )
	{
		if( dying == true )
			return null;
		
		Transform corpse	= OnDeathLeaveBody();
		if( !corpse )
			return null;
		CorpseController corpseController = ( CorpseController ) corpse.GetComponent( typeof ( CorpseController ) );
		
		// Send a message to the corpse so he either freezes or hits the death wall
		if( corpseController )
			corpseController.AttachBodyToSpike( obj );
		
		return corpse;
	}
	
	public virtual void KillWithEffect( GameObject effect )
	{
		if( dying == true )
			return;
		// The weapon scatter starts before the corpse exists, using the effect prefab's own drop
		// settings.
		DeathEffect death	= ( DeathEffect ) effect.GetComponent( typeof ( DeathEffect ) );
		StartCoroutine( DropWeapon( death.dropVelocity, death.dropSpin, death.timeToDrop ) );
		Transform corpse	= OnDeathLeaveBody();
		if( !corpse )
			return;
		GameObject deathEffect	= (GameObject)Instantiate( effect, corpse.transform.position, Quaternion.identity );
		// The corpse is parented under the effect so the effect owns it, as SnapFreezeObject's
		// child loop expects.
		corpse.transform.parent = deathEffect.transform;
	}
	
	// By crushing, we kill him!!!
	public virtual void Crush()
	{
		if( dying == true )
			return;
		StartCoroutine( OnDeath() );
	}
	
	// By being ingested, he's also dead
	public virtual void Eat()
	{
		// Eating blocks respawn until AllowRespawn is called.
		HoldRespawn();
		StartCoroutine( OnDeath() );
	}
	
	// Prevents the death code from respawning (sometimes we still want the on death respawn code to not respawn
	// us, that's what this function does!!! EVEN HOLD OUR RESPAWN HAS NO RESPAWN!!!)
	public virtual void HoldRespawn()
	{
		canRespawn	= false;
	}
	
	// Allow us to respawn if we have the HOLD RESPAWN property
	public virtual void AllowRespawn()
	{
		canRespawn	= true;
	}
	
	public virtual void EatenByWidget()
	{
		deathByWidget = true;
	}
	
	// Is respawn a thing?
	public virtual bool GetRespawnAllowed()
	{
		return canRespawn;
	}
	
	public virtual bool IsDying()
	{
		return dying;
	}
}
