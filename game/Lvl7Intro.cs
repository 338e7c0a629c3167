/*
 * Plays a one-time cutscene when a trigger is entered: letterbox in, knight control off, dragon
 * flies, then eats the gem.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Lvl7Intro : MonoBehaviour {
	public Transform knight;
	public Transform dragon;
	public Transform gem;
	private bool entered = false;
	
	IEnumerator OnTriggerEnter() {
		// Repeat entries exit at once.
		if (entered) yield break;
		MainController.LetterBoxIn();
		entered = true;
		var knightController = (KnightController)knight.GetComponent(typeof(KnightController));
		var dragonController = (DragonController)dragon.GetComponent(typeof(DragonController));
		knightController.SetControllable(false);
		yield return StartCoroutine(dragonController.Fly());
		yield return StartCoroutine(dragonController.EatObject(gem));
		knightController.SetControllable(true);
		// This second flight is not awaited, so control returns and the letterbox leaves while the
		// dragon is still flying.
		StartCoroutine(dragonController.Fly());
		MainController.LetterBoxOut();
	}
}
