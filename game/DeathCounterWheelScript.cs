using UnityEngine;
using System.Collections;

/**
 * Keeps track of the currently active number in digit wheel
 */

[System.Serializable]

public class DeathCounterWheelScript : MonoBehaviour {
	
	ArrayList numbers;
	
	public DeathCounterWheelScript (){
		numbers = new ArrayList();
	}

	public void  Start () {}
	public void  Update () {}
	
	/// <summary>
	/// Keeps only the newest number; every earlier one is destroyed before it is stored.
	/// </summary>
	public  void  AddNumber ( GameObject numberObject  ){
		foreach (GameObject number in numbers)
		{
			Destroy(number);
		}
		
		//Clear
		numbers.Clear();
		
		numbers.Add(numberObject);
	}

	public  void  Main () {}
}
