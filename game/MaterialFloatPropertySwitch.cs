/*
 * Blends one float property of the renderer's material at materialIndex between offValue and
 * onValue. currentInterp moves toward 1 while status is true and toward 0 otherwise, at one span
 * per interpolationTime. The material is fetched on the first Update that finds a renderer.
 */
using UnityEngine;


[System.Serializable]
public class MaterialFloatPropertySwitch : MonoBehaviour {

    public int materialIndex;
    public string propertyName = string.Empty;

    public float onValue = 1;
    public float offValue;

    public float interpolationTime = 0.5f;

    public bool startAsOff = false;

    private float currentInterp;
    private bool status;
    private Material material;

    // Use this for initialization
    public virtual void  Start (){
        // Start calls InputOff, so status begins as !startAsOff, and currentInterp jumps straight
        // to that end with no fade.
        InputOff();
        currentInterp = status ? 1 : 0;

        // A non-positive time is replaced by a tiny one so the division stays finite, which makes
        // switches effectively instant.
        if (interpolationTime <= 0)
            interpolationTime = 0.0001f;
	}
	
	// Update is called once per frame
	public virtual void  Update (){
        if (!this.renderer)
            return;
        if (!material)
            material = this.renderer.materials[materialIndex];

        if (!material)
            return;

        if (status)
            currentInterp += Time.deltaTime / interpolationTime;
        else
            currentInterp -= Time.deltaTime / interpolationTime;

        currentInterp = Mathf.Clamp01(currentInterp);

        material.SetFloat(propertyName, Mathf.Lerp(offValue, onValue, currentInterp));
	}

    public virtual void InputOn()
    {
        // With startAsOff false, InputOn sets status false, so the value moves toward offValue.
        status = startAsOff;
    }

    public virtual void InputOff()
    {
        status = !startAsOff;
    }
}
