using UnityEngine;
using System.Collections;

/// <summary>
/// Tracks crush force over physics steps and, once a squeeze between a crusher or moving platform
/// lasts past forceTimer or spikes past instaKillThreshold, sends the kill message to this object.
/// </summary>
[System.Serializable]	// GAME DESIGN: No don't mess with this
public class KillKnightOnCrush : MonoBehaviour {

	// Override both these variables!
	public float forceThreshold	= 1;	// Amount of force that must be exceeded before we can kill
	public float instaKillThreshold	= 10000;	// Amount of force that the enemy can withstand before we insta kill (who knows, could be very high?)
	public float forceTimer		= 0.1f;	// After the force threshold has been exceeded, how long must we be in collision before dying
	public string messageOnKill	= "OnDeathLeaveBody";
	public GameObject squashDeath;
	private ArrayList collisions	= new ArrayList();	// Stores the list of collisions present this frame, so that we can figure out which one exerts the most force
	private Vector3 lastVel;			// Stores the last velocity so that we can figure out the amount of acceleration we are receiving this update
	private float forceAmount;			// The total force to apply this update
	private bool forceExceeded;			// Has the threshold been exceeded this frame?
	private float forceExceededTime;	// How long have we been exceeding the threshold?

	public void Start () {
	}
	
	// Performed every physics update
	public void FixedUpdate () {
		// Reset every step; only the tags seen in this step's collisions count.
		bool crusher		= false;	// Were we getting crushed by a non-moving platform?
		bool movingPlatform	= false;	// Were we squeezed between the ground and a moving platform?
		
		// Go through each of our collisions to see add up the total force that we were subjected to
		foreach( Collision collision in collisions )
		{
			if( collision == null || !collision.gameObject )
				continue;
			
			// forceAmount accumulates over every contact collected since the last FixedUpdate and
			// is zeroed at the end, so it is a per-step total, not a running one.
			forceAmount 	+= CalculateCollisionForce( collision );
			
			if( collision.gameObject.CompareTag( "Crusher" ) == true )
				crusher 		= true;
			else if( collision.gameObject.CompareTag( "MovingPlatform" ) == true )
				movingPlatform 		= true;
		}

		// A single contact can't squeeze; at least two collisions are needed this step before any
		// kill is considered.
		if( collisions.Count  >= 2 ) {
			if( movingPlatform == true || crusher == true ) {
				if(forceAmount > forceThreshold ) {
					if( !forceExceeded ) {
						forceExceeded 		= true;
						// The timer starts at the first step over the threshold; it is not reset
						// while the force stays above it.
						forceExceededTime 	= Time.time;
					}
					
					// If we've already exceeded the threshold and this time is greater than the time we started execeeded
					// plus the timer amount, OR, the force amount exceeds our max force of life.
					if( forceExceeded == true && ( Time.time > forceExceededTime + forceTimer 
						|| forceAmount > instaKillThreshold ) )
					{
						// Cleared before sending so the next crush starts a fresh timer; the
						// receiver's dying check stops repeat kills meanwhile.
						forceExceeded 	= false;
						PrintCollisionDebug();
					
						if( crusher == true )
							SendMessage( "KillWithEffect", squashDeath );
						else	// Didn't collide with a crusher, must have been a moving platform.  Just insta-die
							SendMessage( messageOnKill );
					}
				}
				else
					forceExceeded 	= false;
			}
			else
				forceExceeded 	= false;
		}
		else
			forceExceeded 	= false;
		
		// Order matters: the collection is emptied only after it has been read, so OnCollisionStay
		// calls before the next step fill a clean list.
		lastVel			= rigidbody.velocity;
		forceAmount		= 0;
		collisions.Clear();
	}
	
	// We're initially not supposed to get any on collision stays.  But since CharacterMotor stops our horizontal velocity if
	// we're just walking into platforms, we'll need to catch that.  I'm pretty certain that on collision stay ONLY is fired
	// when we actually bump into an object, so we should be OK.
	public void OnCollisionStay(Collision collision)
	{
		// CalculateCollisionForce indexes contacts[0], so contactless collisions must never enter
		// the list.
		if( collision.contacts.Length == 0 )
			return;
		
		collisions.Add( collision );
	}
	
	public void OnDrawGizmos()
	{
		foreach( Collision collision in collisions )
		{
			if( collision == null || !collision.gameObject )
				continue;
			
			// Display relative velocity impact vector, using calculated force
			Gizmos.color	= Color.magenta;
			Gizmos.DrawLine( collision.contacts[0].point, collision.contacts[0].point
				+ collision.relativeVelocity.normalized * CalculateCollisionForce( collision ) );

			// Display each contact normal
			Gizmos.color	= Color.cyan;
			for( int i = 0; i < collision.contacts.Length; i++ )
				Gizmos.DrawLine( collision.contacts[i].point, collision.contacts[i].point + collision.contacts[i].normal );
		}
	}
	
	// Awesome character motor I downloaded didn't have any Jump messages, so I added these two in there.
	// Clear the collisions on DidJump so we don't accidentally rebound off platforms
	public void DidJump()
	{
		// Dropping the queued contacts means the jump step can't add a squeeze force from the
		// platform just left.
		collisions.Clear();
	}
	
	// Calculate the collision force assuming an elastic collision, which we really don't want to do.  It's being done so that this script
	// will be semi-independent of the CharacterMotor
    private float CalculateCollisionForce( Collision collision )
    {
		Vector3 v1		= rigidbody.velocity;
		// Without a rigidbody the other body's velocity is rebuilt from our velocity plus the
		// relative velocity.
		Vector3 v2		= (!collision.rigidbody)? rigidbody.velocity + collision.relativeVelocity : collision.rigidbody.GetPointVelocity( collision.contacts[0].point );
		float m1		= rigidbody.mass;
		// Static colliders are treated as mass 10. For example m1 = 1, m2 = 10, v1 = 0 and v2 =
		// (0,-2,0) give v_final = (0,-40/11,0), roughly 3.6 downward.
		float m2		= (!collision.rigidbody)? 10 : collision.rigidbody.mass;
		
		// Elastic collision (adapted, I don't really know what I'm doing)
								// Right side is conservation of momentum
		Vector3 v_final	= ( v1 * ( m1 - m2 ) + 2 * m2 * v2 ) / ( m1 + m2 );
		
		Vector3 v_delta	= v_final - rigidbody.velocity;
		
		// With a change of 3.6, mass 1 and a 0.02 step, this is about 182 before the direction
		// factor.
		float magnitude = ( m1 * v_delta.magnitude ) / Time.fixedDeltaTime;
		
		// For working out which force is the most influential, we factor in the direction of the collision.  So that
		// jumps into solid walls doesn't exert the same amount as say, a platform bearing straight down on our head
		// (and all that stuff about ground collision really)
		Vector3 normal	= collision.contacts[0].normal;
		// Only exactly two contacts are averaged; three or more fall back to the first normal.
		if( collision.contacts.Length == 2 )
		{
			// Vector representing the average between the two normals
			normal			= ( collision.contacts[0].normal + collision.contacts[1].normal ).normalized;
			if( normal == Vector3.zero )
			{
				// A little bit of vector magic; since we know one vector of the two will be negative
				// the other will be zero, then we simply swap the two values and negate.
				normal		= new Vector3( collision.contacts[0].normal.y, -collision.contacts[0].normal.x );
			}
		}
		
		// Clamp value to zero to ignore negative dot products
		float dotProduct = Mathf.Clamp01( Vector3.Dot( collision.relativeVelocity.normalized, collision.contacts[0].normal ) );

		
		// The dot product uses contacts[0].normal, not the averaged normal, so the averaging above
		// does not change the result.
		magnitude 		*= dotProduct;
		
	    return magnitude;
		
    }
	
	private void PrintCollisionDebug()
	{
		foreach( Collision collision in collisions )
		{
		}
	}
}
