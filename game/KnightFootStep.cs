using UnityEngine;


/// <summary>
/// Plays a step sound each time the trigger sphere enters another collider.
/// </summary>
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(SphereCollider))]
[System.Serializable]
public class KnightFootStep : MonoBehaviour {

	// Foot step sounds
	SoundUtilities sound;
	
	private SphereCollider sphereCollider;
	
	// Use this for initialization
	public virtual void Awake() {
		sound = SoundUtilities.GetInstance();
		sphereCollider = (SphereCollider) this.GetComponent(typeof(SphereCollider));
	}

	
	/// <summary>
	/// The volume is divided by SoundUtilities.volume, so a setting of 0.5 plays at 0.06. A setting
	/// of 0 plays silence and avoids dividing by zero.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other) {
		
		if((CollisionSoundEffect) other.GetComponent(typeof(CollisionSoundEffect)))
			this.audio.clip = ((CollisionSoundEffect) other.GetComponent(typeof(CollisionSoundEffect))).GetCollisionSound();
		else
			this.audio.clip = SoundUtilities.GetStoneStepSound();

		// Dirty hackiness that gets around the fact that SoundUtilities volume can be changed in the options menu
		this.audio.PlayOneShot(this.audio.clip, SoundUtilities.volume==0 ? 0 : (0.03f / SoundUtilities.volume));
	}

	
	/// <summary>
	/// Reset runs when the component is added in the editor. The collider must be a trigger for
	/// OnTriggerEnter to fire.
	/// </summary>
	public virtual void  Reset (){
		this.collider.isTrigger = true;
	}
	
	
	/// <summary>
	/// Both the script and the sphere are switched, so no trigger events arrive while disabled.
	/// </summary>
	public virtual void DisableFootSteps (){
		this.enabled = false;
		sphereCollider.enabled = false;
	}

	
	public virtual void EnableFootSteps (){
		this.enabled = true;
		sphereCollider.enabled = true;
	}
}
