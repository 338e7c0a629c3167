/*
 * Scales the object to initialScale × (1 + curve(position) × scaleMagnitude), using the localScale
 * captured at Start. position runs between 0 and 1 at one span per animationTime, in a direction
 * that InputOn and InputOff set relative to initiallyActive.
 */
using UnityEngine;
using System;

[System.Serializable]
public class InterpolateScale : MonoBehaviour{
    
    private Vector3 initialScale = new Vector3(1, 1, 1);

    public float scaleMagnitude;

    public AnimationCurve interpolationCurve;

    public float animationTime = 1;
    public bool initiallyActive = false;
    public bool startImmediately = true;
    
    private float position;
    private bool movingToEnd;
    
	// Use this for initialization
	public virtual void  Start (){
        movingToEnd = startImmediately ? !initiallyActive : initiallyActive;

        position = initiallyActive ? 1 : 0;

        initialScale = transform.localScale;
    }
	
	
	// Update is called once per frame
	public virtual void  Update (){

        // When position already sits at the end it is heading for, the scale is not rewritten,
        // including on the first frames, so the curve's start value is not applied then.
        if (position >= 1 && movingToEnd || position <= 0 && !movingToEnd)
            return;

        position += (movingToEnd ? 1 : -1) * Time.deltaTime / animationTime;
        position = Mathf.Clamp01(position);

        // A curve value of 0.5 with scaleMagnitude 2 gives a factor of 2, doubling the starting
        // scale.
        transform.localScale = initialScale * (1 + interpolationCurve.Evaluate(position) * scaleMagnitude);
    }

    public virtual void InputOn()
    {
        movingToEnd = !initiallyActive;
    }

    public virtual void InputOff()
    {
        movingToEnd = initiallyActive;
    }
}
