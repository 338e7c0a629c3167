/*
 * Drives a named colour property on one or more materials between startColour and endColour, with
 * the blend shaped by interpolationCurve. Start gathers either every material on every child
 * renderer or just this renderer's material, then sets the initial colour on them. Update moves
 * position toward 1 or 0 by one span per animationTime and writes the curve-mapped colour to all
 * gathered materials. InputOn heads toward the end opposite the initial one, and InputOff heads
 * back.
 */
using UnityEngine;
using System;

[System.Serializable]
public class InterpolateMaterialColour : MonoBehaviour{

    public string propertyName = "_Color";

    public Color startColour;
    public Color endColour;

    public AnimationCurve interpolationCurve;

    public float animationTime = 1;
    public bool initiallyActive = false; // Start pointing at Colour B
    public bool startImmediately = true;

    public bool interpolateChildren = false;

    private Material[] materials;

    private float position;
    private bool movingToEnd;

	// Use this for initialization
	public virtual void  Start (){
        // With initiallyActive and startImmediately both true, the colour starts at endColour and
        // fades straight back toward startColour.
        movingToEnd = startImmediately ? !initiallyActive : initiallyActive;

        position = initiallyActive ? 1 : 0;

        // Find all child renderers materials and put them in an array to use later
        if (interpolateChildren)
        {
            // The first pass sizes the array, and the second fills it from the last slot down, so
            // count returns to 0 and the materials end up stored in reverse order.
            int count = 0;
            Component[] renderers = GetComponentsInChildren(typeof(Renderer));
            foreach (Component comp in renderers)
            {
                Renderer rend = (Renderer)comp;
                count += rend.materials.Length; // Count is used for creating the array
            }
            materials = new Material[count];
            
            foreach (Component comp in renderers)
            {
                Renderer rend = (Renderer)comp;
                foreach (Material mat in rend.materials)
                {
                    materials[count - 1] = mat;
                    count--;
                }
            }
        }
        else
        {
            if (!this.renderer)
                Debug.LogError("InterpolateMaterialColour: No renderer on object " + this.gameObject);

            materials = new Material[1];
            materials[0] = this.renderer.material;

            if (!this.renderer.material)
                Debug.LogError("InterpolateMaterialColour: No material on object " + this.gameObject);
        }
        
        if (initiallyActive)
        {
            foreach (Material mat in materials)
            {
                mat.SetColor(propertyName, endColour);
            }
        }
        else
        {
            foreach (Material mat in materials)
            {
                mat.SetColor(propertyName, startColour);
            }
        }
	}
	
	
	// Update is called once per frame
	public virtual void  Update (){

        position += (movingToEnd ? 1 : -1) * Time.deltaTime / animationTime;
        position = Mathf.Clamp01(position);

        // The curve maps the linear position to a blend amount, so a curve whose value at 1 is
        // below 1 never fully reaches endColour.
        Color newColour = Color.Lerp(startColour, endColour, interpolationCurve.Evaluate(position));
        foreach (Material mat in materials)
        {
            mat.SetColor(propertyName, newColour);
        }
	}

    public virtual void InputOn()
    {
        // Direction is relative to initiallyActive: with initiallyActive true, InputOn moves
        // toward startColour.
        movingToEnd = !initiallyActive;
    }

    public virtual void InputOff()
    {
        movingToEnd = initiallyActive;
    }
}
