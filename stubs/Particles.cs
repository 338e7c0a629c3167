// Stand-in for the engine's particles (UnityEngine): the legacy ParticleEmitter and the ParticleSystem
// keep their on/off state and emission settings. No particles are made.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission = 50f, maxEmission = 50f;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		bool playing = true; // systems play on awake

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
