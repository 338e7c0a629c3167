using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes random knights, puts a knight's parts on a body, and writes and strikes out the knight's
/// name over the level.
/// The name is shown by the ScrollItem that has a TextMesh; the strike-out is a ScrollItem on a
/// child of it.
/// </summary>
public static class KnightSwapping {
	
	// models under "KnightSkins/" and prefabs under "Weapons/" that a knight is made from
	static string[] skins = { "KnightBase" };
	static string[] weapons = { "Weapon_SwordBase" };
	
	static string[] names = { "Rosa the Generic", "Sir Aldous the Hasty", "Dame Edith the Steadfast", "Sir Cuthbert the Unready" };
	static bool[] isMale = { false, true, false, true };
	
	// each part, the weapon and the name are drawn on their own
	public static KnightComponents GetRandomKnight ()
	{
		KnightComponents knight = new KnightComponents (RandomOf (skins), RandomOf (skins), RandomOf (skins), RandomOf (skins), RandomOf (weapons));
		int who = Random.Range (0, names.Length);
		knight.SetName (names[who]);
		knight.SetIsMale (isMale[who]);
		return knight;
	}
	
	static string RandomOf (string[] list)
	{
		return list[Random.Range (0, list.Length)];
	}
	
	// Dresses the body: each skinned renderer whose name holds a part name takes that part's mesh
	// and materials, and the weapon under "KnightWeaponDummy" is replaced (none if the parts have no
	// weapon).
	public static void GetNextKnight (Transform knight, KnightComponents parts)
	{
		foreach (SkinnedMeshRenderer renderer in knight.GetComponentsInChildren (typeof(SkinnedMeshRenderer))) {
			string partName = renderer.name.ToLower ();
			if (partName.Contains ("head"))
				PutOn (renderer, parts.GetHead ());
			else if (partName.Contains ("arms"))
				PutOn (renderer, parts.GetArms ());
			else if (partName.Contains ("body"))
				PutOn (renderer, parts.GetBody ());
			else if (partName.Contains ("legs"))
				PutOn (renderer, parts.GetLegs ());
		}
		
		Transform weaponDummy = Util.FindChildRecursive (knight, "KnightWeaponDummy");
		if (!weaponDummy)
			return;
		
		// Unparented before the deferred destroy, so the new weapon is the dummy's only child at once.
		List<Transform> oldWeapons = new List<Transform> ();
		foreach (Transform child in weaponDummy)
			oldWeapons.Add (child);
		foreach (Transform child in oldWeapons) {
			child.parent = null;
			Object.Destroy (child.gameObject);
		}
		
		if (parts.GetWeaponPrefab ()) {
			GameObject weapon = (GameObject) Object.Instantiate (parts.GetWeaponPrefab (), weaponDummy.position, weaponDummy.rotation);
			weapon.transform.parent = weaponDummy;
		}
	}
	
	static void PutOn (SkinnedMeshRenderer renderer, SkinnedMeshRenderer part)
	{
		if (!part)
			return;
		renderer.sharedMesh = part.sharedMesh;
		renderer.sharedMaterials = part.sharedMaterials;
	}
	
	// Writes the knight's name and scrolls it in; the strike-out is hidden until he dies.
	public static void WriteName (KnightComponents parts)
	{
		ScrollItem nameItem = FindNameItem ();
		if (!nameItem)
			return;
		
		ScrollItem strike = FindStrike (nameItem);
		if (strike) {
			strike.StopFadeIn ();
			strike.renderer.enabled = false;
		}
		
		nameItem.SetName (parts.GetName ());
		nameItem.BeginFadeIn ();
	}
	
	// Scrolls the strike-out in over the name.
	public static void ScrawlOutName ()
	{
		ScrollItem nameItem = FindNameItem ();
		if (!nameItem)
			return;
		
		ScrollItem strike = FindStrike (nameItem);
		if (strike) {
			strike.renderer.enabled = true;
			strike.BeginFadeIn ();
		}
	}
	
	static ScrollItem FindNameItem ()
	{
		foreach (ScrollItem item in Object.FindObjectsOfType (typeof(ScrollItem)))
			if (item.GetComponent (typeof(TextMesh)))
				return item;
		return null;
	}
	
	static ScrollItem FindStrike (ScrollItem nameItem)
	{
		foreach (ScrollItem item in nameItem.GetComponentsInChildren (typeof(ScrollItem)))
			if (item != nameItem)
				return item;
		return null;
	}
}
