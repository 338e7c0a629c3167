using UnityEngine;

/**
 * Scrolls an gameobject attached texture into a set direction.
 */

[System.Serializable]

public class ScrollMaterial : MonoBehaviour {
	
	public Vector2 offsetPerSecond = new Vector2(0,0);
	
	private Material material;
	
	private Vector2 currentOffset;
	
	public void  Update () {
	    //Verify objects.
		if (!renderer)
			return;
		// The material is fetched once and kept, giving this object its own copy.
		if (!material)
			material = renderer.material;
		if (!material)
			return;
		
		//Increment by offset.
		currentOffset += offsetPerSecond * Time.deltaTime;
		
		//Set the material offset.
		material.mainTextureOffset = currentOffset;
	
	}

	public  void  Main () {}
}
