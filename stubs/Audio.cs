// Stand-in for the engine's audio (UnityEngine): clips with a name and a length, sources that play
// them for that long in game time, and the listener's volume. No sound is made.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioClip : Object
	{
		public float length { get; private set; }
		internal AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public int priority = 128;
		public float panLevel = 1f;
		float vol = 1f;
		bool playing;
		float playEnd, oneShotEnd;

		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }

		// Playing from Play until the clip's length of game time has passed (for ever when looping),
		// or while a one-shot still sounds.
		public bool isPlaying {
			get { return (playing && (loop || Time.time < playEnd)) || Time.time < oneShotEnd; }
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			playEnd = Time.time + clip.length;
		}

		public void Stop() { playing = false; oneShotEnd = 0; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
		}

		// A copy made by Instantiate is silent until told to play.
		protected internal override void OnAttach() { playing = false; oneShotEnd = 0; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip == null) return;
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = (AudioSource)go.AddComponent(typeof(AudioSource));
			source.clip = clip;
			source.Play();
			Destroy(go, clip.length);
		}
	}

	public class AudioListener : Behaviour
	{
		static float vol = 1f;
		static AudioListener() { Host.resetHooks.Add(() => vol = 1f); }
		public static float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
	}
}
