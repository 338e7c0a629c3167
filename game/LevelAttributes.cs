using UnityEngine;

/// <summary>
/// One per level: the par number of deaths and the par time in seconds. On start it hands both to
/// the MainController and has it report the level's start to the stats service.
/// </summary>
[System.Serializable]
[AddComponentMenu("Scripts/Level Scripts/Level Attributes")]
public class LevelAttributes : MonoBehaviour {
	public int parDeaths = 5;
	public int parTime = 120;
	
	static LevelAttributes instance;
	public static LevelAttributes GetInstance() {
		// The cached one is gone after a level load, so the new level's is looked up again.
		if(!instance)
			instance = FindObjectOfType(typeof(LevelAttributes)) as LevelAttributes;
		return instance;
	}
	
	public virtual void Start() {
		MainController main = MainController.GetInstance();
		if(!main)
			return;
		main.SetPars(parDeaths, parTime);
		// Run on the MainController, which outlives the level, so the report is not cut off.
		main.StartCoroutine(main.StartLevel());
	}
}
