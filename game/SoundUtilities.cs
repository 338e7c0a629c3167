using UnityEngine;

/// <summary>
/// Finds the game's sounds by name in the Resources folder, one subfolder per kind, and holds the
/// effects volume set in the options menu. A plain object, so scripts may fetch it in field
/// initialisers.
/// </summary>
public class SoundUtilities {
	
	public static float volume = 1f;
	
	static string[] maleDeathSounds = { "male_death1", "male_death2" };
	static string[] femaleDeathSounds = { "female_death1", "female_death2" };
	static string[] stoneStepSounds = { "stone_step1", "stone_step2" };
	
	static SoundUtilities instance;
	public static SoundUtilities GetInstance() {
		if(instance == null)
			instance = new SoundUtilities();
		return instance;
	}
	
	public static AudioClip GetTrap(string name) {
		return Load("Sounds/Traps/" + name);
	}
	
	public static AudioClip GetCinema(string name) {
		return Load("Sounds/Cinema/" + name);
	}
	
	public static AudioClip GetMusic(string name) {
		return Load("Sounds/Music/" + name);
	}
	
	// A random grunt of the knight's sex.
	public static AudioClip GetDeathSound(bool isMale) {
		string[] names = isMale ? maleDeathSounds : femaleDeathSounds;
		return Load("Sounds/Deaths/" + names[Random.Range(0, names.Length)]);
	}
	
	// A random step on stone, for ground that brings no sound of its own.
	public static AudioClip GetStoneStepSound() {
		return Load("Sounds/Footsteps/" + stoneStepSounds[Random.Range(0, stoneStepSounds.Length)]);
	}
	
	static AudioClip Load(string path) {
		return Resources.Load(path, typeof(AudioClip)) as AudioClip;
	}
}
