/*
 * Oscillates the named float property of the renderer's material between maxValue and minValue,
 * with a period of oscillationFrequency seconds. When multiplicative is set, the oscillating value
 * is multiplied by the property's value as first read.
 */
using UnityEngine;


[System.Serializable]
public class OscillateMaterialFloat : MonoBehaviour {

    public string parameterName = string.Empty;

	public float maxValue = 1;
    public float minValue;
    public float oscillationFrequency = 2;

    public bool multiplicative;
    
    private Material material;
    private float originalValue;
    
	// Update is called once per frame
	public virtual void  Update (){

		if (!this.renderer)
            return;
        if (!material)
        {
            material = this.renderer.material;
            // The base value is read only once, so multiplicative mode scales a fixed base instead
            // of compounding frame by frame.
            if (material)
                originalValue = material.GetFloat(parameterName);
        }
        if (!material)
            return;

        float cosTrans = (Mathf.Cos(Time.time * 2 * Mathf.PI / oscillationFrequency) + 1) / 2;

        // A quarter period in, cosTrans is 0.5, so with the defaults of max 1 and min 0 the result
        // is 0.5.
        float result = maxValue * cosTrans + minValue * (1 - cosTrans);

        if (multiplicative)
        {
            // Scales the material's own value, as it was first read.
            material.SetFloat(parameterName, originalValue * result);
        }
        else
        {
            material.SetFloat(parameterName, result);
        }
	}
}
