using UnityEngine;

/// <summary>
/// This is unimplemented. OnClick simply prints a copyout.
/// </summary>
public class GUILevelSelect : MonoBehaviour 
{


    public void OnClick()
	{
		print("I'm just a level select stub right now, but someday I'll be a real function!");
	}
}
