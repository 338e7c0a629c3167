using UnityEngine;

/// <summary>
/// What the knight and the NPCs share: the body, its movement and jump settings, the knight's
/// parts and footsteps, and the calls KnightDeaths makes on either.
/// </summary>
[System.Serializable]
public class HumanoidController : MonoBehaviour {
	
	public bool canControl = true;
	public BaseMovement movement = new BaseMovement();
	public BaseJump jump = new BaseJump();
	
	protected Rigidbody objRigidbody;
	protected Transform knightTransform;
	// the skin, weapon and name currently worn
	protected KnightComponents knightParts;
	
	public void Awake ()
	{
		objRigidbody = rigidbody;
		knightTransform = transform;
	}
	
	// choose a random knight and put his parts on
	public void SwapKnights ()
	{
		knightParts = KnightSwapping.GetRandomKnight ();
		KnightSwapping.GetNextKnight (transform, knightParts);
	}
	
	public KnightComponents GetKnightParts ()
	{
		return knightParts;
	}
	
	// wear the given parts, e.g. the knight's from the previous level
	public void SetKnightParts (KnightComponents parts)
	{
		knightParts = parts;
		KnightSwapping.GetNextKnight (transform, knightParts);
	}
	
	public void SetControllable (bool controllable)
	{
		canControl = controllable;
	}
	
	public void TurnOnFootSteps ()
	{
		foreach (KnightFootStep step in GetComponentsInChildren (typeof(KnightFootStep)))
			step.EnableFootSteps ();
	}
	
	public void TurnOffFootSteps ()
	{
		foreach (KnightFootStep step in GetComponentsInChildren (typeof(KnightFootStep)))
			step.DisableFootSteps ();
	}
	
	// A humanoid that can't grab, respawn or die by itself has nothing to do here; KnightController
	// overrides these.
	public virtual void SetDeathState (bool input)
	{
	}
	
	public virtual void Spawn ()
	{
	}
	
	public virtual void UnGrab ()
	{
	}
}
