// Makes a transform sway back and forth

using UnityEngine;

[System.Serializable]
public class TransformSway : MonoBehaviour {
	public Vector3 swayAmount = new Vector3(0,0,0);
	public float swayTimeScale = 1;
	public bool useRandomOffset = true;
	
	Vector3 initialRotation;
	float randomOffset;
	
	// Use this for initialization
	public void Start () {
		initialRotation = transform.eulerAngles;
		// A random phase in [0, 2π) keeps several objects from swaying in step.
		randomOffset = useRandomOffset ? Random.Range(0.0f,Mathf.PI * 2) : 0;
	}
	
	// Update is called once per frame
	public void Update () {
		float bias = Mathf.Cos(Time.time * swayTimeScale + randomOffset);
		// Cosine runs from -1 to 1, so a swayAmount z of 10 sways ±10 degrees around the start.
		transform.eulerAngles = initialRotation + (swayAmount * bias);
	}
}
