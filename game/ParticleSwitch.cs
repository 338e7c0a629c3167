/*
 * Switches the particle emitters and particle systems on this GameObject, and on its children when
 * applyToChildren is set, on and off. Awake records each one's starting emission and then applies
 * initialState. InputOn switches to the opposite of initialState and InputOff back to it, both
 * through SetSpecialEffectActive. With gradualStateChange, Update moves particlePower toward 1 or
 * 0 over gradualStateChangeTime seconds and scales the recorded emission by it, stopping
 * everything once it reaches 0.
 */
using UnityEngine;

[System.Serializable]
public class ParticleSwitch : MonoBehaviour {
	public bool initialState;
	public bool applyToChildren = true;
	public bool gradualStateChange;
	public float gradualStateChangeTime = 1;
	
	/// <summary>
	/// effectActive is the wanted state, and particlePower (0 to 1) is the fraction of the recorded
	/// emission currently used in gradual mode.
	/// </summary>
	bool effectActive;
	float particlePower;
	
	ParticleSwitchLegacyData[] legacyEmitters;
	ParticleSwitchParticleSystemData[] particleSystems;
	
	public void Awake ()
	{
		Component[] emittersList;
		Component[] systemsList;
		
		if (applyToChildren)
		{
			emittersList = gameObject.GetComponentsInChildren(typeof(ParticleEmitter));
			systemsList = gameObject.GetComponentsInChildren(typeof(ParticleSystem));
		}
		else
		{
			emittersList = gameObject.GetComponents(typeof(ParticleEmitter));
			systemsList = gameObject.GetComponents(typeof(ParticleSystem));
		}
		
		// With no components found the arrays stay null, and every later loop over them checks for
		// null first.
		if (emittersList.Length > 0)	legacyEmitters = new ParticleSwitchLegacyData[emittersList.Length];
		if (systemsList.Length > 0)		particleSystems = new ParticleSwitchParticleSystemData[systemsList.Length];
		
		int i;
		for (i=0;i<emittersList.Length;i++)	legacyEmitters[i] = new ParticleSwitchLegacyData();
		for (i=0;i<systemsList.Length;i++)		particleSystems[i] = new ParticleSwitchParticleSystemData();
		
		i = 0;
		foreach (ParticleEmitter e in emittersList)
		{
			legacyEmitters[i].emitter = e;
			legacyEmitters[i].initialMinEmission = e.minEmission;
			legacyEmitters[i].initialMaxEmission = e.maxEmission;
			i++;
		}
		
		i = 0;
		foreach (ParticleSystem p in systemsList)
		{
			particleSystems[i].system = p;
			// The original rate is kept so that scaling always starts from it and never from an
			// already scaled value.
			particleSystems[i].initialEmission = particleSystems[i].system.emissionRate;
			i++;
		}
		
		// Power starts at its end value, so gradual mode has nothing to fade at startup.
		particlePower = (initialState) ? 1 : 0;
		// Starting from the opposite state makes the check in SetSpecialEffectActive pass, so the
		// initial state really gets applied. For example, initialState false gives power 0 and
		// effectActive true, and the call then stops everything at once.
		effectActive = !initialState;
		SetSpecialEffectActive(initialState);
	}
	
	public void Update ()
	{
		if (gradualStateChange)
		{
			// Return if the state is equal to desired
			if ((particlePower >= 1 && effectActive) || (particlePower <= 0 && !effectActive))	return;
			
			// For example, with gradualStateChangeTime 2, a 0.5 second frame moves power by 0.25.
			particlePower += ((effectActive) ? 1 : -1) * Time.deltaTime / gradualStateChangeTime;
			particlePower = Mathf.Clamp01(particlePower);
			
			// Only reached while fading out, because the clamp holds power at 0.
			if (particlePower <= 0)
			{
				// Immediately turn off the particle system if particle power is too small
				if (legacyEmitters != null)
				{
					foreach (ParticleSwitchLegacyData emitter in legacyEmitters)	emitter.emitter.emit = false;
				}
				if (particleSystems != null)
				{
					foreach (ParticleSwitchParticleSystemData p in particleSystems)	p.system.Stop();
				}
			}
			else
			{
				if (legacyEmitters != null)
				{
					foreach (ParticleSwitchLegacyData emitter in legacyEmitters)
					{
						// For example, an initial maxEmission of 10 at power 0.5 becomes 5.
						emitter.emitter.minEmission = emitter.initialMinEmission * particlePower;
						emitter.emitter.maxEmission = emitter.initialMaxEmission * particlePower;
					}
				}
				if (particleSystems != null)
				{
					foreach (ParticleSwitchParticleSystemData p in particleSystems)	p.system.emissionRate = p.initialEmission * particlePower;
				}
			}
		}
	}
	
	public void SetSpecialEffectActive(bool on)
	{
		// Asking for the state that is already wanted does nothing.
		if (on != effectActive)
		{
			// In gradual mode only switching on, or off with no power to fade, acts at once.
			// Otherwise switching off is left to Update, which lowers emission and stops the
			// systems when power reaches 0.
			if (!gradualStateChange || !effectActive || particlePower <= 0)
			{
				if (legacyEmitters != null)
				{
					foreach (ParticleSwitchLegacyData emitter in legacyEmitters)	emitter.emitter.emit = on;
				}
				if (particleSystems != null)
				{
					foreach (ParticleSwitchParticleSystemData p in particleSystems)
					{
						if (on) p.system.Play();
						else p.system.Stop();
					}
				}
			}
			
			// Set even when the change is left to Update, so that Update knows which way to move
			// the power.
			effectActive = on;
		}
	}
	
	/// <summary>
	/// InputOn leads away from the initial state and InputOff leads back to it.
	/// </summary>
	public void InputOn()	{	SetSpecialEffectActive(!initialState);	}
	public void InputOff()	{	SetSpecialEffectActive(initialState);	}
}
