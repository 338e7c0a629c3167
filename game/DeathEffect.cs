using UnityEngine;

/// <summary>
/// An effect prefab a knight dies into (KnightDeaths.KillWithEffect). It says how the knight's weapon
/// is scattered, and the dead body is made its child before its Start runs; subclasses do their
/// work on the body there.
/// </summary>
[System.Serializable]
public class DeathEffect : MonoBehaviour {
	// Weapon scatter, as KnightDeaths.DropWeapon takes it: launch speed, spin, delay between parts.
	public float dropVelocity = 10;
	public float dropSpin = 360;
	public float timeToDrop = 0;
	
	public virtual void Start() {}
}
