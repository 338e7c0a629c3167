using UnityEngine;

/**
 * Changes the texture offset of an gameobject-mapped texture to correct place in the atlas
 */

[System.Serializable]

public class CounterNumber : MonoBehaviour {
	
	//Default atlas coordinates
	static private Vector2[] texCoord = new Vector2[]{ new Vector2(1.0f/4.0f, 1.0f/4.0f), //0
														new Vector2(0.0f, 3.0f/4.0f), //1
														new Vector2(1.0f/4.0f, 3.0f/4.0f), //2
														new Vector2(2.0f/4.0f, 3.0f/4.0f), //3
														new Vector2(3.0f/4.0f, 3.0f/4.0f), //4
														new Vector2(0.0f, 2.0f/4.0f), //5
														new Vector2(1.0f/4.0f, 2.0f/4.0f), //6
														new Vector2(2.0f/4.0f, 2.0f/4.0f), //7
														new Vector2(3.0f/4.0f, 2.0f/4.0f), //8
														new Vector2(0.0f, 1.0f/4.0f), //9
														new Vector2( 0.4f, 0.4f) }; //empty atlas slot	

	//Pass values from 0-9, others will be replaced with empty value
	public  void  SetValue ( int val  ){
		// Any value outside 0-9, e.g. -1 or 12, shows the empty slot at index 10.
		if(val < 0 || val > 9)
			val = 10;
		
		// The atlas is a 4x4 grid, so each digit offset is a multiple of 0.25; renderer.material
		// gives this object its own material copy.
		this.renderer.material.mainTextureOffset = texCoord[val];
	}

	public void  Start () {}
	public void  Update () {}

	public  void  Main () {}
}
