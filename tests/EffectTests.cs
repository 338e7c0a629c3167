/*
 * Checks the game's effect components one at a time: the exit death counter, spawning, sound and
 * drops driven by input, the scene light and a lamp, material and transform animations, particle
 * switches and the following camera. Most tests build bare objects and set fields. They then
 * advance time with Host.RunFor or Host.Frames and compare the results with values traced from
 * those fields. The counter and camera tests load level 1 instead. Material values are read
 * through renderer.material, and Near accepts 0.03 either way.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests : GameTest
{
	/// <summary>
	/// Counts the InputOn messages its object receives, so the tests can check that a notification
	/// fires exactly once.
	/// </summary>
	class InputOnCounter : MonoBehaviour { public int count; void InputOn() { count++; } }

	/// <summary>
	/// Gives the object a MeshRenderer with its own material named after the object, so each effect
	/// writes to a separate material.
	/// </summary>
	static GameObject Shown(string name) { var go = new GameObject(name); Add<MeshRenderer>(go).sharedMaterial = new Material(name); return go; }
	static Material Mat(Component c) { return c.renderer.material; }
	/// <summary>
	/// Returns every live transform with exactly this name; the tests use it to count spawned
	/// clones.
	/// </summary>
	static Transform[] Named(string name) { return Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == name).ToArray(); }
	static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.03f, expected + 0.03f); }
	/// <summary>
	/// Compares z rotations through Mathf.DeltaAngle, so 350 and -10 match. Dividing by 90 before
	/// Near widens the tolerance to 0.03 × 90 = 2.7 degrees.
	/// </summary>
	static void Angle(float expected, Transform t) { Near(0, Mathf.DeltaAngle(expected, t.eulerAngles.z) / 90); }
	static AnimationCurve Line() { return AnimationCurve.Linear(0, 0, 1, 1); }
	/// <summary>
	/// Returns the texture offset on the first child of one of the counter's digit wheels, which
	/// the tests read as the digit shown.
	/// </summary>
	static Vector2 Digit(DeathCounterScript c, int wheel) { return Mat(c.digitObjects[wheel].transform.GetChild(0)).mainTextureOffset; }

	// Level 1's exit counter (par 5), started as the exit starts it, run to its end.
	static DeathCounterScript Exit(int deaths)
	{
		Level(1);
		// Set before the counter gets InputOn, so the counter works from this total.
		MainController.deathsInLevel = deaths;
		GameObject counter = GameObject.Find("Death Counter");
		Host.Frames(5);
		counter.SendMessage("InputOn");
		// The wait grows by 0.2 s per death: 5 deaths give 3 s and 100 deaths give 22 s.
		Host.RunFor(1 + 0.2f * deaths + 1);
		return (DeathCounterScript)counter.GetComponent(typeof(DeathCounterScript));
	}

	static float Grown(string banner) { return GameObject.Find(banner).transform.localScale.x; }

	/// <summary>
	/// At 5 deaths, which equals par, the Finished and Par banners both grow to scale 2 and Overrun
	/// stays at 1. Wheel 0 keeps a single digit child.
	/// </summary>
	[Fact]
	public void ExitCounterCountsTheLevelsDeathsThenShowsFinishedAndPar()
	{
		var counter = Exit(5);
		Assert.Equal(new Vector2(0, 0.5f), Digit(counter, 0));
		Assert.Equal(new Vector2(0.25f, 0.25f), Digit(counter, 1));
		Assert.Equal(1, counter.digitObjects[0].transform.childCount);
		Assert.Equal(2f, Grown("Finished Banner"), 3);
		Assert.Equal(2f, Grown("Par Banner"), 3);
		Assert.Equal(1f, Grown("Overrun Banner"), 3);
	}

	/// <summary>
	/// 100 deaths is over par, so the Par banner stays at 1 while Overrun and Finished grow to 2.
	/// Both wheels end at offset (0, 0.25).
	/// </summary>
	[Fact]
	public void ExitCounterOverParHidesBannerAndAt100ShowsOverrun()
	{
		var counter = Exit(100);
		Assert.Equal(2f, Grown("Overrun Banner"), 3);
		Assert.Equal(2f, Grown("Finished Banner"), 3);
		Assert.Equal(1f, Grown("Par Banner"), 3);
		Assert.Equal(new Vector2(0, 1.0f / 4), Digit(counter, 0));
		Assert.Equal(new Vector2(0, 1.0f / 4), Digit(counter, 1));
	}

	/// <summary>
	/// Space and Return are both tapped, yet only one Rock(Clone) appears at the target with its
	/// sound playing, along with one one-shot audio object. The drop waits at y 2, the start of its
	/// curve from 2 to 0, until InputOn. At impactTime 0.5 the curve gives 2 − 2 × 0.5 = 1, so the
	/// impact rock is expected near y 1. Each notification list gets InputOn exactly once.
	/// </summary>
	[Fact]
	public void AnyKeyCreatesPlaysAndDropsOnce()
	{
		var prefab = Host.MakePrefab(() => new GameObject("Rock"));
		var clip = SoundUtilities.GetTrap("crush_thump");
		var target = new GameObject("Target");
		target.transform.position = new Vector3(3, 4, 0);
		var go = new GameObject("Switch");
		Add<InputOnAnyKey>(go);
		Add<CreateObjectsOnInput>(go).creationList = new[] { new CreateObjectsOnInput.ObjectEntry { prefab = prefab.transform, atTarget = target.transform, withSound = clip } };
		Add<PlaySoundOnInput>(go).soundName = "Sounds/Traps/spike_impale";
		var drop = Add<DropObject>(Shown("Block"));
		drop.dropCurve = AnimationCurve.Linear(0, 2, 1, 0);
		drop.rotationCurve = Line();
		drop.dropMult = drop.rotationMult = 1;
		drop.impactTime = 0.5f;
		drop.startImmediately = false;
		drop.impactEffect = prefab;
		var impact = Add<InputOnCounter>(new GameObject("Impact"));
		var done = Add<InputOnCounter>(new GameObject("Done"));
		drop.impactObjectNotifications = new[] { impact.gameObject };
		drop.finishedObjectNotifications = new[] { done.gameObject };
		Host.Frames(3);
		Assert.Equal(2f, drop.transform.localPosition.y, 3);
		Host.Tap(KeyCode.Space);
		Host.Tap(KeyCode.Return);
		Assert.Single(Named("Rock(Clone)"), t => t.position == target.transform.position && t.audio.isPlaying);
		Assert.Single(Named("One shot audio"), t => t.audio.isPlaying);
		drop.gameObject.SendMessage("InputOn");
		Host.RunFor(1.1f);
		Assert.Equal(0f, drop.transform.localPosition.y, 3);
		Assert.Single(Named("Rock(Clone)"), t => Mathf.Abs(t.position.y - 1) < 0.1f);
		Assert.Equal(1, impact.count);
		Assert.Equal(1, done.count);
	}

	/// <summary>
	/// The crate falls into the trigger but the sun stays white, so only the knight shifts the
	/// light. The knight's controller is disabled so its velocity can be set directly. Halfway
	/// through the 1 s shift, the red channel (1 in white, 0 in blue) reads about 0.5, and by 1.2 s
	/// the sun is fully blue. InputOff sends the lamp back, and its intensity is expected near 1
	/// after 0.5 s.
	/// </summary>
	[Fact]
	public void KnightEnteringLightTriggerShiftsSceneLightAndInterpolateLightReverses()
	{
		var sun = Add<Light>(new GameObject("Sun"));
		var lamp = Add<InterpolateLight>(new GameObject("Lamp"));
		lamp.colourB = Color.red;
		lamp.intensityB = 2;
		lamp.interpolationTime = 1;
		var trigger = Add<LightTrigger>(Box("Light Trigger", Vector3.zero, new Vector3(2, 2, 2), true));
		trigger.endColour = Color.blue;
		trigger.timeToShift = 1;
		var crate = Box("Crate", new Vector3(0, 2.5f, 0), Vector3.one);
		Add<Rigidbody>(crate).velocity = Vector3.down * 10;
		var knight = new GameObject("Knight");
		knight.transform.position = new Vector3(-2, 0, 0);
		Add<KnightController>(knight).enabled = false;
		Host.Frames(10);
		Assert.Equal(Color.white, sun.color);
		knight.rigidbody.velocity = Vector3.right * 10;
		Host.RunFor(0.5f);
		Assert.InRange(sun.color.r, 0.4f, 0.6f);
		Host.RunFor(0.7f);
		Assert.Equal(Color.blue, sun.color);
		lamp.SendMessage("InputOff");
		Host.RunFor(0.5f);
		Assert.InRange(lamp.light.intensity, 0.9f, 1.1f);
	}

	/// <summary>
	/// After 1 s the linear fade has reached white (r 1). Both oscillators sit at their minimums
	/// (alpha 0, _Glow 2), and the switch that starts off is at 0. Scrolling at 1 per second has
	/// moved x by 1, and the item has faded in to 1. Another 0.5 s puts each value at its midpoint:
	/// the reversed fade and the switched cull at 0.5, alpha at 0.5 and _Glow at 3.
	/// </summary>
	[Fact]
	public void MaterialEffectsFollowTheirFieldsOverTimeAndReverseOnInput()
	{
		var fade = Add<InterpolateMaterialColour>(Shown("Fade"));
		fade.startColour = Color.black;
		fade.endColour = Color.white;
		fade.interpolationCurve = Line();
		var alpha = Add<OscillateMaterialAlpha>(Shown("Alpha"));
		var glow = Add<OscillateMaterialFloat>(Shown("Glow"));
		glow.parameterName = "_Glow";
		glow.minValue = 2;
		glow.maxValue = 4;
		var cull = Add<MaterialFloatPropertySwitch>(Shown("Switch"));
		cull.propertyName = "_Cull";
		cull.startAsOff = true;
		cull.interpolationTime = 1;
		var textures = new[] { new Texture(), new Texture() };
		var map = Add<MaterialRandomizeMap>(Shown("Map"));
		map.propertyName = "_MainTex";
		map.textures = textures;
		var scroll = Add<ScrollMaterial>(Shown("Scroll"));
		scroll.offsetPerSecond = new Vector2(1, 0.5f);
		var item = Add<ScrollItem>(Shown("Item"));
		item.SendMessage("BeginFadeIn");
		// Multiplied into the material's own values, which stay as they were.
		var pulse = Add<OscillateMaterialAlpha>(Shown("Pulse"));
		var heat = Add<OscillateMaterialFloat>(pulse.gameObject);
		pulse.multiplicative = heat.multiplicative = true;
		pulse.minAlpha = heat.minValue = 0.5f;
		heat.parameterName = "_Glow";
		Mat(pulse).SetFloat("_Glow", 4);
		Host.RunFor(1);
		// Multiplicative effects scale the material's own values. With alpha 1 and _Glow 4, the
		// minimum gives 1 × 0.5 = 0.5 and 4 × 0.5 = 2, and the later midpoint gives 0.75 and 3.
		Near(0.5f, Mat(pulse).color.a);
		Near(2f, Mat(pulse).GetFloat("_Glow"));
		Near(1f, Mat(fade).color.r);
		Near(0f, Mat(alpha).color.a);
		Near(2f, Mat(glow).GetFloat("_Glow"));
		Near(0f, Mat(cull).GetFloat("_Cull"));
		Assert.Contains(Mat(map).GetTexture("_MainTex"), textures);
		Near(1f, Mat(scroll).mainTextureOffset.x);
		Near(1f, Mat(item).GetFloat("_ScreenXCull"));
		fade.SendMessage("InputOff");
		cull.SendMessage("InputOn");
		Host.RunFor(0.5f);
		Near(0.5f, Mat(fade).color.r);
		Near(0.5f, Mat(cull).GetFloat("_Cull"));
		Near(0.5f, Mat(alpha).color.a);
		Near(3f, Mat(glow).GetFloat("_Glow"));
		Near(0.75f, Mat(pulse).color.a);
		Near(3f, Mat(pulse).GetFloat("_Glow"));
	}

	/// <summary>
	/// Before any input, grow and swing wait, so the scale is 1 and the angle 0. Meanwhile spin has
	/// turned 90 × 0.5 = 45 degrees and bobbed to y 1. After InputOn and another 0.5 s, the scale
	/// is 1 + 1 × 0.5 = 1.5 along the linear curve and swing is at 45. Spin is at 90 and back at y
	/// 0, and sway reads 350, which is -10, its full swayAmount. InputOff then shrinks the scale
	/// back at the same rate, to 1.25 after 0.25 s.
	/// </summary>
	[Fact]
	public void TransformEffectsFollowTheirFieldsOverTimeAndReverseOnInput()
	{
		var grow = Add<InterpolateScale>(new GameObject("Grow"));
		grow.interpolationCurve = Line();
		grow.scaleMagnitude = 1;
		grow.startImmediately = false;
		var spin = Add<SpinObject>(new GameObject("Spin"));
		spin.rotationSpeed = 90;
		spin.bobSpeed = 2;
		spin.bobHeight = 1;
		var swing = Add<SwingObject>(new GameObject("Swing"));
		swing.swingMult = 90;
		swing.swingAxis = Vector3.forward;
		swing.waitForInputOn = true;
		var sway = Add<TransformSway>(new GameObject("Sway"));
		sway.swayAmount = new Vector3(0, 0, 10);
		sway.swayTimeScale = Mathf.PI;
		sway.useRandomOffset = false;
		Host.RunFor(0.5f);
		Near(1f, grow.transform.localScale.x);
		Angle(0f, swing.transform);
		Angle(45f, spin.transform);
		Near(1f, spin.transform.position.y);
		grow.SendMessage("InputOn");
		swing.SendMessage("InputOn");
		Host.RunFor(0.5f);
		Near(1.5f, grow.transform.localScale.x);
		Angle(45f, swing.transform);
		Angle(90f, spin.transform);
		Near(0f, spin.transform.position.y);
		Angle(350f, sway.transform);
		grow.SendMessage("InputOff");
		Host.RunFor(0.25f);
		Near(1.25f, grow.transform.localScale.x);
	}

	/// <summary>
	/// Torch's InputOn turns on its child system and the emitter within the same call, before any
	/// frame runs. Smoke starts on and, after InputOn, fades out over its 1 s change time. It is at
	/// half its emission rate at 0.5 s and has stopped after 1.1 s.
	/// </summary>
	[Fact]
	public void ParticleSwitchTurnsEmittersOnAndFadesOffAndRandomSpawnsParentToPoints()
	{
		var instant = new GameObject("Torch");
		var flame = Add<ParticleSystem>(new GameObject("Flame"));
		flame.transform.parent = instant.transform;
		var sparks = Add<ParticleEmitter>(instant);
		Add<ParticleSwitch>(instant);
		var smoke = Add<ParticleSystem>(new GameObject("Smoke"));
		// Inactive while its switch is set up, so initialState and the gradual fields are in place
		// when the object is enabled.
		smoke.gameObject.SetActive(false);
		var gradual = Add<ParticleSwitch>(smoke.gameObject);
		gradual.initialState = gradual.gradualStateChange = true;
		gradual.gradualStateChangeTime = 1;
		smoke.gameObject.SetActive(true);
		var embers = Add<ParticleSystem>(new GameObject("Embers"));
		embers.gameObject.SetActive(false);
		Add<ParticleSwitch>(embers.gameObject).gradualStateChange = true;	// off at the start, at once
		embers.gameObject.SetActive(true);
		Host.Frames(2);
		Assert.False(flame.isPlaying || sparks.emit || embers.isPlaying);
		instant.SendMessage("InputOn");
		Assert.True(flame.isPlaying && sparks.emit);
		float rate = smoke.emissionRate;
		smoke.SendMessage("InputOn");
		Host.RunFor(0.5f);
		Assert.True(smoke.isPlaying);
		Near(rate / 2, smoke.emissionRate);
		Host.RunFor(0.6f);
		Assert.False(smoke.isPlaying);

		var points = new[] { new GameObject("A").transform, new GameObject("B").transform };
		points[1].position = Vector3.one;
		var spawner = Add<RandomParticleSpawn>(new GameObject("Spawner"));
		spawner.spawnPoints = points;
		spawner.particles = new[] { Host.MakePrefab(() => new GameObject("Feather")) };
		// With both intervals at 0.5, the 1.1 s run is expected to leave three feathers. Each sits
		// at the position of the spawn point it is parented to.
		spawner.minInterval = spawner.maxInterval = 0.5f;
		Host.RunFor(1.1f);
		var feathers = Named("Feather(Clone)");
		Assert.Equal(3, feathers.Length);
		Assert.All(feathers, f => Assert.Equal(f.parent.position, f.position));
	}

	/// <summary>
	/// The knight walks right for 0.6 s and coasts to a stop between x 4 and 7, with the camera 2
	/// units behind him in x and 15 back in z. A shake moves the camera off that rest point. After
	/// the first SwapPause the camera holds still, and after the second it settles back within 1 s.
	/// After OnDeath and Space, the camera recentres on the spawn point.
	/// </summary>
	[Fact]
	public void CameraFollowsKnightShakesHoldsWhilePausedAndRecentresOnRespawn()
	{
		MainController main = Level(1);
		Host.Frames(40);
		Transform knight = GameObject.FindWithTag("Player").transform, cam = Camera.main.transform;
		Host.Press(KeyCode.RightArrow);
		Host.RunFor(0.6f);
		Host.Release(KeyCode.RightArrow);
		Host.RunFor(2);
		Assert.InRange(knight.position.x, 4, 7);
		Assert.InRange(knight.position.x - cam.position.x, 1.9f, 2.1f);
		Near(knight.position.z - 15, cam.position.z);
		Vector3 rest = cam.position;
		cam.SendMessage("Shake", ShakeStyle.Omni);
		Host.Frame();
		Assert.NotEqual(rest, cam.position);
		main.StartCoroutine(MainController.SwapPause());
		Host.Frames(2);
		Vector3 held = cam.position;
		Host.Frames(5);
		Assert.Equal(held, cam.position);
		main.StartCoroutine(MainController.SwapPause());
		Host.RunFor(1);
		Near(0, (cam.position - rest).magnitude);
		knight.SendMessage("OnDeath");
		Host.RunFor(1);
		Host.Tap(KeyCode.Space);
		Host.RunFor(2);
		Near(GameObject.Find("Spawn Point").transform.position.x, cam.position.x);
	}
}
