/*
 * Builds the knight's loadout on Start from the inspector's part names, weapon, name and sex, then
 * hands it with this transform to KnightSwapping.GetNextKnight.
 */
using UnityEngine;

[System.Serializable]
public class SetCharacterSkin : MonoBehaviour {
	public string 	head		= "KnightBase";
	public string 	arms 		= "KnightBase";
	public string 	body 		= "KnightBase";
	public string	legs 		= "KnightBase";
	
	public string	weapon		= "Weapon_SwordBase";
	
	public string	knightName	= "Rosa the Generic";
	
	public bool		isMale;
	
	private KnightComponents components;
	
	// Use this for initialization
	public void Start () {
		// Part names resolve under KnightSkins/ and the weapon under Weapons/; an unknown name
		// yields a null part or weapon.
		components				= new KnightComponents( head, arms, body, legs, weapon );
		components.SetName( knightName );
		components.SetIsMale( isMale );
		KnightSwapping.GetNextKnight( transform, components );
	}
}
