using UnityEngine;
using System.Collections;

/**
 * Activates the bodies on the cart one by one, one per death in the level.
 * The first body appears after bodySpawnStartDelay, each next one after bodySpawnIntervalDelay.
 * When all bodies are loaded, the animator is told that loading has finished.
 */
[AddComponentMenu ("Scripts/Character Scripts/Cart Knight Script")]

[System.Serializable]

public class CartKnightScript : MonoBehaviour {

	//Name of the child objects that receive InputOn
	public  string bodyTargetName = string.Empty;
	public float bodySpawnIntervalDelay = 0.2F;
	public float bodySpawnStartDelay = 1.0F;
	private int bodyCount;
	private int deathCount;
	private float startTime;
	private float lastBodyTime;
	private ArrayList targets;

	private Animator animator;

	public void  Start () {
		animator = GetComponent(typeof(Animator)) as Animator;
		startTime = Time.time;
		targets = Util.FindChildrenRecursive(this.transform, bodyTargetName);
		deathCount = MainController.deathsInLevel;
	}
	
	public void  Update () {
		// Stops at whichever is smaller, the number of bodies found or the deaths in the level, so
		// extra deaths never index past targets.
		if(bodyCount < targets.Count && bodyCount < deathCount)
		{
			// lastBodyTime starts at 0, so the first body waits only for bodySpawnStartDelay;
			// later ones are spaced by bodySpawnIntervalDelay.
			if((Time.time - startTime) >= bodySpawnStartDelay && (Time.time - lastBodyTime) >= bodySpawnIntervalDelay)
			{
				((Transform)targets[bodyCount]).SendMessage("InputOn");
				bodyCount++;
                lastBodyTime = Time.time;
			}
		}
		else
		{
			// Set on every frame once loading is over, including at once when there are no deaths.
			animator.SetBool("LoadingFinished", true);
		}
	}
	
	public  void  Main () {}
}
