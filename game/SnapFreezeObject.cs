using System.Linq;

// Performs death for the object, there's a pretty good SpinDeath(TO) variant as well
// In case you prefer that one
[System.Serializable]
[UnityEngine.AddComponentMenu("Scripts/Effects/Snap Freeze Object")]
public class SnapFreezeObject : DeathEffect {
	/// <summary>
	/// Moves every child of this effect, the corpse included, into a new ice cube and then removes
	/// itself.
	/// </summary>
	public UnityEngine.GameObject iceCube;
	// Use this for initialization
	public override void Start () {

		UnityEngine.Transform iceCubeInstance = null;
		if( iceCube )
			iceCubeInstance	= ((UnityEngine.GameObject)UnityEngine.Object.Instantiate( iceCube, transform.position, 
				UnityEngine.Quaternion.identity )).transform;
		// The ice cube must have an IceCubeController; with no iceCube set, iceCubeInstance is
		// null here.
		IceCubeController controller = (IceCubeController)iceCubeInstance.GetComponent( typeof ( IceCubeController ) );
		
		controller.audio.PlayOneShot( SoundUtilities.GetTrap( "Freeze" ) );
		// Walked from a copy, as each child leaves for the cube.
		foreach( UnityEngine.Transform subObject in transform.Cast<UnityEngine.Transform>().ToArray() )
			controller.AttachObjectToCube( subObject );
		
		controller.SetBodyFrozen( true );
		
		UnityEngine.Object.Destroy( gameObject );
	}
}
