// Since SetCharacterSkin basically just toggles parts of the character on/off, we'll need to info on
// the loaded skins
[System.Serializable]
public class KnightComponents {
	/// <summary>
	/// Holds the skin renderers, weapon prefab and save data for one knight.
	/// </summary>
	private UnityEngine.SkinnedMeshRenderer head;
	private UnityEngine.SkinnedMeshRenderer arms;
	private UnityEngine.SkinnedMeshRenderer body;
	private UnityEngine.SkinnedMeshRenderer legs;
	private UnityEngine.GameObject 			weapon;
	
	private string name;					// Save data names/sex
	private bool isMale;
	
	// Initialize the body with the given set of information
	public KnightComponents( string head, string arms, string body, string legs, string weapon ) {
		this.head 		= LoadPart( head, "head" );
		this.arms 		= LoadPart( arms, "arms" );
		this.body 		= LoadPart( body, "body" );
		this.legs 		= LoadPart( legs, "legs" );
		this.weapon 	= LoadWeapon( weapon );
	}
	
	// Loads a given part for the character from the specified model path and corrosponds the part to the
	// set of variables given inside the model itself
	public virtual UnityEngine.SkinnedMeshRenderer LoadPart( string modelName, string partName ) {
		// Resources.Load actually returns an UnityEngine.Object, I simply assume it will always be an mesh filter?
		// How weird is that?
		modelName						= "KnightSkins/" + modelName;
		// Resources.Load returns null for a missing name, which gives a null part.
		UnityEngine.GameObject resource	= ( UnityEngine.GameObject )UnityEngine.Resources.Load( modelName, typeof ( UnityEngine.GameObject ) );
		if( resource == null )
			return null;
		
		for( int i = 0; i < resource.transform.childCount; i++ )
		{
			UnityEngine.Transform transform = resource.transform.GetChild( i );
			UnityEngine.SkinnedMeshRenderer renderer = ( UnityEngine.SkinnedMeshRenderer )transform.GetComponent( typeof ( UnityEngine.SkinnedMeshRenderer ) );
			
			// Since all parts are loaded always, there should be no null renderers, maybe some cases where
			// enemies do not use some skin?  I dunno
			if( renderer == null )
				continue;
			
			// The match is a case-insensitive substring, so the first child whose name contains
			// the part name wins; with "arms" that includes any name holding it.
			if( renderer.name.ToLower().Contains( partName.ToLower() ) )
				return renderer;
		}
		
		// No matching child gives a null part.
		return null;
		
	}
	
	public virtual UnityEngine.GameObject LoadWeapon( string weaponName )
	{
		UnityEngine.GameObject weapon	= ( UnityEngine.GameObject )UnityEngine.Resources.Load( "Weapons/" + weaponName, typeof ( UnityEngine.GameObject ) );
		// A bad weapon name only logs a warning; null is returned and stored.
		if( weapon == null )
			UnityEngine.Debug.LogWarning( "Weapon name \"" + weaponName + "\" is invalid." );
		return weapon;
	}
	
	public virtual void SetName( string input ) { name = input; }
	public virtual void SetIsMale( bool isMale ) { this.isMale = isMale; }
	
	public virtual string GetName() { return name; }
	public virtual bool GetIsMale() { return isMale; }
	
	public virtual UnityEngine.SkinnedMeshRenderer GetHead() 
	{
		return head;
	}
	public virtual UnityEngine.SkinnedMeshRenderer GetArms() 
	{ 
		return arms; 
	}
	public virtual UnityEngine.SkinnedMeshRenderer GetBody()
	{ 
		return body; 
	}
	public virtual UnityEngine.SkinnedMeshRenderer GetLegs() 
	{ 
		return legs; 
	}
	
	public virtual UnityEngine.GameObject GetWeaponPrefab() { return weapon; }
	
	public virtual void SetWeaponPrefab( UnityEngine.GameObject obj ) { weapon = obj; }
}
