/*
 * Adds an empty component type listed under the Trap Scripts component menu.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Trap Scripts/Trap Interface")]
public class TrapInterface : MonoBehaviour {
	
}
