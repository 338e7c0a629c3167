using UnityEngine;

/**
 * A logo, that scrolls up into view when activated.
 */

[System.Serializable]

public class ScrollItem : MonoBehaviour {
	
	//Should we be scrolling into view. Toggled by BeginFadeIn and StopFadeIn
	private bool isAnimating;
	//When was the animation started
	private float animationStartTime;
	//How far down has the mask progressed
	private float textMask;
	
	//How long the animation should take
	[SerializeField]
	private float fadeInTime = 1.0f;
	
	public Vector3 rotationOffset = new Vector3(0,0,0);
	
	public void  Start () {
		//Verify that the value isn't too low
		if(!(fadeInTime > 0))
			Debug.LogError("ScrollItem.fadeInTime must be more than 0!");
	}
		
	//Begin fading.
	public void  BeginFadeIn () {
		isAnimating = true;
		animationStartTime = Time.time;
	}

	//Stops the fading
	public void  StopFadeIn () {
		isAnimating = false;
	}
	

	//Sets the (object) name.
	public void  SetName ( string name  ){
		var tMesh = GetComponent(typeof(TextMesh)) as TextMesh;
		
		if(!tMesh) {
			Debug.LogError("ScrollItem requires a TextMesh component in order to set the name!");
			return;
		}
		
		tMesh.text = name;
	}
	
	public void  Update () {
		if(!renderer || !renderer.material) {
			Debug.LogError("Scroll item has no shader or renderer to manipulate!");
			return;
		}
		
		//Automatic animation?
		if(isAnimating)
		{
			//Check the time
			textMask = Mathf.Lerp(0, 1, (Time.time - animationStartTime) / fadeInTime);
		
			//Hide the object by masking it's texture
			renderer.material.SetFloat("_ScreenXCull", textMask);
		}
		else
			renderer.material.SetFloat("_ScreenXCull", textMask);
	}
}
