/*
 * Oscillates the alpha of the renderer's material between maxAlpha and minAlpha along a cosine
 * each frame. The result is written either directly or, when multiplicative is set, as a
 * multiplier on the alpha read when the material was first fetched.
 */
using UnityEngine;


[System.Serializable]
public class OscillateMaterialAlpha : MonoBehaviour {

    public float maxAlpha = 1;
    public float minAlpha;
    public float oscillationFrequency = 2;

    public bool multiplicative;
    
    private Material material;
    private float originalAlpha;
    
	// Update is called once per frame
	public virtual void  Update (){

		if (!this.renderer)
            return;
        if (!material)
        {
            material = this.renderer.material;
            if (material)
                originalAlpha = material.color.a;
        }
        if (!material)
            return;

        // oscillationFrequency is used as a period in seconds: cosTrans goes 1, 0, 1 over it, so
        // with 2 the alpha is maxAlpha at t = 0 and minAlpha at t = 1.
        float cosTrans = (Mathf.Cos(Time.time * 2 * Mathf.PI / oscillationFrequency) + 1) / 2;

        float alphaResult = maxAlpha * cosTrans + minAlpha * (1 - cosTrans);

        if (multiplicative)
        {
            // Scales the material's own alpha, as it was first read.
            Color colour = material.color;
            colour.a = originalAlpha * alphaResult;
            material.color = colour;
        }
        else
        {
            Color colour = material.color;
            colour.a = alphaResult;
            material.color = colour;
        }
	}
}
