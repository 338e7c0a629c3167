// Plays a sound when Input On event is fired

using UnityEngine;

[System.Serializable]
public class PlaySoundOnInput : MonoBehaviour {
	public string soundName = string.Empty;
	public float soundVolume = 1;
	public bool repeat;
	
	bool triggered;
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
	}
	
	public void InputOn()
	{
		// Without repeat, only the first InputOn plays a sound.
		if (triggered && !repeat) return;
		else triggered = true;
		
		AudioClip soundClip = (AudioClip)Resources.Load(soundName, typeof(AudioClip));
		
		// A separate object plays the sound at this position and is destroyed once the clip's
		// length has passed.
		GameObject oneShotGO = new GameObject("One shot audio");
		oneShotGO.transform.position = transform.position;
		
		// create the source
		AudioSource source = (AudioSource)oneShotGO.AddComponent(typeof(AudioSource));
		source.clip = soundClip;
		source.volume = soundVolume;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.Play();
		Destroy(oneShotGO, soundClip.length);
	}
}
