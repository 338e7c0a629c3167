/*
 * Fires a stream of flame projectiles along the object's local forward axis while firing is on,
 * and hands each one its speed, lifetime and start and end radius. Each frame it sphere-casts
 * forward to place particlePlane at the first surface in particleBounceMask. InputOn and InputOff
 * set firing from startAsStopped and pass the matching input on to the firing and idle object
 * lists.
 */
using UnityEngine;

public class FlamethrowerController : Controller, ITrap {
	public bool startAsStopped;

	// you need a projectile prefab
	public Transform projectile;
	
	public float fireRange;			//how far the flame can go 
	public float projectileSpeed;		//the speed at which the flames are fired
	public float projectileRefireDelay;	//the wait between each flame is fired
	
	public float projectileInitialSize;
	public float projectileFinalSize;
	
	public Vector3 projectileInitialOffset;
	
	public Transform[] objectsEnabledWhileFiring;
	public Transform[] objectsEnabledWhileIdle;
	
	public GameObject particlePlane;
	public LayerMask particleBounceMask;
	
	private float nextProjectileTime;
	private bool firing;
	
	public FlamethrowerController(){
		fireRange = 5;
		projectileSpeed = 2;
		projectileRefireDelay = 0.5f;
		
		projectileInitialSize = 0.5f;
		projectileFinalSize = 1.0f;
		
		projectileInitialOffset = Vector3.zero;
		
		firing = true;
	}
	
	public virtual void Start (){
		// Setting the off state here overrides the constructor's firing = true, so the trap starts
		// out firing only when startAsStopped is false.
		InputOff();
		
		if(!projectile)
			Debug.LogError("FlamethrowerController requires a projectile!");
	}

	public virtual void Update (){
		Vector3 spawnPosition = transform.TransformPoint(projectileInitialOffset);
		RaycastHit hit = new RaycastHit();
		
		// On a hit, the plane sits one initial projectile radius past the hit point. With no hit,
		// it goes to twice fireRange, which is 10 units with the defaults.
		if (Physics.SphereCast(spawnPosition, projectileInitialSize, transform.TransformDirection(new Vector3(0,0,1)), out hit, Mathf.Infinity, particleBounceMask)) {
			foreach (ParticleSystem ps in GetComponentsInChildren(typeof(ParticleSystem)))
				particlePlane.transform.localPosition = projectileInitialOffset + new Vector3(0,0,1) * (hit.distance + projectileInitialSize);
		}
		else {
			foreach (ParticleSystem ps in GetComponentsInChildren(typeof(ParticleSystem)))
				particlePlane.transform.localPosition = projectileInitialOffset + new Vector3(0,0,1) * fireRange * 2;
		}
	}
	
	public virtual void FixedUpdate (){
		// nextProjectileTime starts at zero, so the first shot goes out on the first physics step
		// in which firing is on. After that, one projectile is spawned every projectileRefireDelay
		// seconds.
		if (firing && nextProjectileTime < Time.time){
			nextProjectileTime = Time.time+projectileRefireDelay;
			
			Vector3 spawnPosition	= transform.TransformPoint(projectileInitialOffset); 		
			Vector3 projectileVector = transform.TransformDirection(new Vector3(0, 0, 1)) * projectileSpeed;	//how quickly is the fireball projected
			// Lifetime is the time needed to cover fireRange at projectileSpeed: 5 / 2 = 2.5
			// seconds with the defaults.
			float projectileLifeTime = fireRange / projectileSpeed;						//how long does the fireball last before it disappears

			Transform spray = (Transform) Instantiate (projectile, spawnPosition, Quaternion.identity);
			FlamethrowerProjectileController projController = (FlamethrowerProjectileController) spray.GetComponent(typeof(FlamethrowerProjectileController));
			spray.transform.parent = transform;
			
			if (!projController)
				Debug.LogError("FlamethrowerController requires that projectile have a FlameThrowerProjectileController");
			else
				projController.FireProjectile(projectileVector,
						      projectileLifeTime,
						      projectileInitialSize,
						      projectileFinalSize);
		}
	}
	
	public override void InputOn (){
		// Firing while input is on equals startAsStopped, and InputOff sets the opposite, so a
		// trap that starts stopped fires only while powered.
		firing = startAsStopped;
		UpdateEffects ();
	}
	
	public override void InputOff (){
		firing = !startAsStopped;
		UpdateEffects ();
	}
	
	public virtual void UpdateEffects() {
		if (firing) {
			foreach (Transform effect in objectsEnabledWhileFiring) effect.SendMessage("InputOn",SendMessageOptions.DontRequireReceiver);
			foreach (Transform effect in objectsEnabledWhileIdle) effect.SendMessage("InputOff",SendMessageOptions.DontRequireReceiver);
		}
		else {
			foreach (Transform effect in objectsEnabledWhileFiring) effect.SendMessage("InputOff",SendMessageOptions.DontRequireReceiver);
			foreach (Transform effect in objectsEnabledWhileIdle) effect.SendMessage("InputOn",SendMessageOptions.DontRequireReceiver);
		}
	}
}
