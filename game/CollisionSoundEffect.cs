using UnityEngine;

/// <summary>
/// Gives a surface its own sound for things that step on or strike it (KnightFootStep plays it);
/// ground without one sounds like stone.
/// </summary>
[System.Serializable]
public class CollisionSoundEffect : MonoBehaviour {
	public AudioClip[] collisionSounds;
	
	// One of the surface's sounds at random, so repeated steps vary.
	public virtual AudioClip GetCollisionSound() {
		return collisionSounds[Random.Range(0, collisionSounds.Length)];
	}
}
