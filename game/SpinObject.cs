// Spins or bobs an object

using UnityEngine;

[AddComponentMenu("Scripts/Object Scripts/Spin")]
[System.Serializable]
public class SpinObject : MonoBehaviour {
	public int rotationSpeed = 25;
	public float bobSpeed = 3.0f;
	public float bobHeight = 0.01f;
	
	private float bobHeightOffset;
	
	// Use this for initialization
	public void Start() {
		// Keep the starting height so bobbing stays centred on it.
		bobHeightOffset = transform.localPosition.y;
	}

	// Update is called once per frame
	public void Update () {
		// Spin me right round, align with the ground
		transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed);
		
		// Sine wave movement
		float bob = bobHeightOffset + Mathf.Sin(Time.time * Mathf.PI * 2.0f / bobSpeed) * bobHeight;
		// bobSpeed is the period. With 3, y completes a cycle every 3 seconds, moving bobHeight
		// above and below the start.
		Vector3 newPos = transform.localPosition;
		newPos.y = bob;
		transform.localPosition = newPos;
	}
}
