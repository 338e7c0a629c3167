using UnityEngine;
using System.Collections;

/// <summary>
/// Changes to the lighting of the whole scene.
/// </summary>
public static class LightFunctions {
	
	// Blends every light in the scene from its present colour to endColour over timeToShift
	// seconds of game time. Run it as a coroutine.
	public static IEnumerator ShiftLightColour(Color endColour, float timeToShift) {
		Object[] lights = Object.FindObjectsOfType(typeof(Light));
		Color[] startColours = new Color[lights.Length];
		for (int i = 0; i < lights.Length; i++)
			startColours[i] = ((Light) lights[i]).color;
		
		float elapsed = 0;
		while (true) {
			float blend = timeToShift > 0 ? Mathf.Clamp01(elapsed / timeToShift) : 1;
			for (int i = 0; i < lights.Length; i++) {
				if (lights[i])
					((Light) lights[i]).color = Color.Lerp(startColours[i], endColour, blend);
			}
			if (blend >= 1)
				yield break;
			yield return null;
			elapsed += Time.deltaTime;
		}
	}
}
