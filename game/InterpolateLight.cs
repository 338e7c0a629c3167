/*
 * Fades the required Light's colour and intensity between an A and a B setting.
 * interpolationPosition rises toward 1 while heading to B and falls toward 0 otherwise, moving one
 * full span per interpolationTime seconds. InputOn and InputOff only set the direction, and Update
 * applies the position every frame.
 */
using UnityEngine;


[RequireComponent(typeof(Light))]
[System.Serializable]
public class InterpolateLight : MonoBehaviour, ITrap {

    public Color colourA;
    public Color colourB;

    public float intensityA;
    public float intensityB;

    public float interpolationTime = 1;
    
    public bool startInterpolationImmediately = true;

    private Light targetLight;
    private float interpolationPosition;
    private bool interpolateTowardsB;

    // Use this for initialization
    public virtual void  Start (){
        targetLight = this.light;

        interpolationPosition = 0;

        if (startInterpolationImmediately)
            InputOn();
	
	}
	
	// Update is called once per frame
	public virtual void  Update (){
        if (interpolateTowardsB)
            interpolationPosition += Time.deltaTime / interpolationTime;
        else
            interpolationPosition -= Time.deltaTime / interpolationTime;
        // Clamping holds the light at A or B once reached, so with interpolationTime 2 a full fade
        // takes 2 s from either end.
        interpolationPosition = Mathf.Clamp01(interpolationPosition);

        targetLight.color = Color.Lerp(colourA, colourB, interpolationPosition);
        targetLight.intensity = Mathf.Lerp(intensityA, intensityB, interpolationPosition);
	}

    public virtual void InputOn()
    {
        interpolateTowardsB = true;
    }

    public virtual void InputOff()
    {
        interpolateTowardsB = false;
    }
}
