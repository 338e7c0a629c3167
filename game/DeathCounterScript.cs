/*
 * Animates a death counter once it receives InputOn, counting from zero up to the level's death
 * total along an animation curve. Each change in a digit places a fresh CounterNumber object on
 * that digit's wheel, which replaces the one shown before. When the count time runs out, the
 * finished objects are triggered, and if deaths are at or under par, the par objects and a sound
 * are too. Reaching 100 triggers the overrun objects instead of drawing digits.
 */
using UnityEngine;

/**
 * Handles the counter in the exit scene.
 */

[System.Serializable]

public class DeathCounterScript : MonoBehaviour {

	//Array of objects mapped with textures
	public DeathCounterWheelScript[] digitObjects;
	//Object mapped with the texture, etc
	public GameObject numberObject;
	//Animation curve for counting
	public AnimationCurve countCurve = AnimationCurve.Linear(0, 0, 1, 1);
	
	//Count duration
	public float countTime = 1f;
	//Additional count duration for each death
	public float additionalCountTimePerDeath = 0.2f;
	//Sound played on each counter tick
	public string tickSound = string.Empty;
	public float tickSoundVolume = 1f;
	
	public string parSound = string.Empty;
	public float parSoundVolume = 1f;
	
	public GameObject[] finishedObjects;
	public GameObject[] parObjects;
	public GameObject[] overrunObjects;
	
	//Value of the counter
	private int counterValue;
	private float startTime;
	private bool started, finished;

	/// <summary>
	/// counterValue is still 0 here, so every wheel starts by showing a 0.
	/// </summary>
	public void  Start () {
		for(int i=0; i<digitObjects.Length; i++)
			IncrementDigit(i);
		
		startTime = Time.time;
	}
	
	public void  Update () {	
		if(!started) return;
		
		int deathCount = MainController.deathsInLevel;
		
		// Example: countTime 1, 0.2 per death and 5 deaths give a 2 second count.
		float duration = countTime + additionalCountTimePerDeath * deathCount;
		
		float progress = (Time.time - startTime) / duration;
		
		// Ceil makes any positive curve value show at least 1. Example: a curve value of 0.3 with
		// 5 deaths gives 1.5, which rounds up to 2.
		float currentCount = Mathf.Ceil(countCurve.Evaluate(progress) * deathCount);
		
		// At most one step per frame, so with a short duration the shown value can trail the curve
		// and keep ticking after progress passes 1.
		if(currentCount > counterValue)
		{
			IncrementCounter();
		}
		
		if(progress >= 1f && !finished)
		{
			// Set first so the banners and sound fire only once, even though progress stays at or
			// above 1 on every later frame.
			finished = true;
			
			foreach (GameObject obj in finishedObjects)
				obj.SendMessage("InputOn");
			
			//Show PAR banner
			if(deathCount <= LevelAttributes.GetInstance().parDeaths)
			{
				foreach (GameObject obj in parObjects)
					obj.SendMessage("InputOn");
				
				if(!string.IsNullOrEmpty(parSound))
				{
					AudioClip sound = Resources.Load(parSound, typeof(AudioClip)) as AudioClip;
					GameObject go = new GameObject("One shot audio");
					go.transform.position = transform.position;
					AudioSource source = go.AddComponent(typeof(AudioSource)) as AudioSource;
					source.clip = sound;
					source.volume = parSoundVolume;
					source.rolloffMode = AudioRolloffMode.Logarithmic;
					source.Play();
					// Removes the temporary audio object once the clip has finished playing.
					Destroy(go, sound.length);
				}
			}
		}
	}
	
	public  void  IncrementCounter () {
		// The value stops at 100, so BreakCounter runs once and no digits change after that.
		if(counterValue >= 100) return; //Counter broken
		
		counterValue += 1;
		
		//Break counter
		if(counterValue == 100)
			BreakCounter();
		else
		{
			// Example: going from 9 to 10 changes digit 0 (9 to 0) and digit 1 (0 to 1), so both
			// wheels update. Going from 10 to 11 updates only digit 0.
			for(int i=0; i<digitObjects.Length; i++)
			{
				//Increment the changed digits
				if(GetDigitValue(counterValue, i) != GetDigitValue(counterValue-1, i))
					IncrementDigit(i);
			}
			
			if(!string.IsNullOrEmpty(tickSound))
			{
				AudioClip sound = Resources.Load(tickSound, typeof(AudioClip)) as AudioClip;
				GameObject go = new GameObject("One shot audio");
				go.transform.position = transform.position;
				AudioSource source = go.AddComponent(typeof(AudioSource)) as AudioSource;
				source.clip = sound;
				source.volume = tickSoundVolume;
				source.rolloffMode = AudioRolloffMode.Logarithmic;
				source.Play();
				Destroy(go, sound.length);
			}
		}
	}
	
	public  void  IncrementDigit ( int digitIndex  ){
		if(digitIndex < 0 || digitIndex >= digitObjects.Length)
		{
			Debug.LogError("DeathCounterScript.js: Attempting to increment out of range digit!");
		}
		else
		{
			GameObject numberInstance = Instantiate(numberObject, Vector3.zero, Quaternion.identity) as GameObject;
			
			numberInstance.transform.parent = digitObjects[digitIndex].transform;
			numberInstance.transform.localPosition = new Vector3(0, 0, 0);
			numberInstance.transform.localEulerAngles = new Vector3(0, 0, 0);

			CounterNumber number = numberInstance.GetComponentInChildren(typeof(CounterNumber)) as CounterNumber;
			
			if(!number)
			{
				Debug.LogError("DeathCounterScript.js: No CounterNumber script on the number object");
				return;
			}
			
			int value = GetDigitValue(counterValue, digitIndex);
			
			number.SetValue(value);
			
			// AddNumber destroys the number the wheel showed before, so only the newest one stays
			// visible.
			digitObjects[digitIndex].AddNumber(numberInstance);
		}
	}
	
	public  void  BreakCounter () {
		foreach (GameObject obj in overrunObjects)
			obj.SendMessage("InputOn");
	}
	
	public  int  GetDigitValue ( int number ,   int digitIndex  ){
		// Example: GetDigitValue(47, 1) gives 47 / 10 = 4.7, which floors to 4, and 4 % 10 is 4.
		float div = Mathf.Floor(number / Mathf.Pow(10, digitIndex));
		return (int)(div % 10);
	}
	
	public  void  InputOn () {
		// Resets the clock so progress is measured from activation, not from Start.
		startTime = Time.time;
		started = true;
	}

	public  void  Main () {}
}
