/*
 * Serializable records pairing a legacy particle emitter, or a particle system, with emission
 * values stored alongside it.
 */
using System;

[Serializable]
public class ParticleSwitchLegacyData {

	public UnityEngine.ParticleEmitter emitter = null;
	public float initialMinEmission = 0;
	public float initialMaxEmission = 0;

}


[Serializable]
public class ParticleSwitchParticleSystemData {

	public UnityEngine.ParticleSystem system = null;
	public float initialEmission = 0;

}
