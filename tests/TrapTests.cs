/*
 * Tests for the traps and corpses, each driving the engine frame by frame through Host and then
 * asserting on positions, joints, components, spawned clones and log lines. Most tests start from
 * Knight, which loads a numbered level and returns the player's KnightDeaths. Others build their
 * pieces by hand with Box, Trigger, Wire, Prefab, OldCrusher and Thrower. The counting helpers
 * search every live object, so anything left over from an earlier run would be counted too; the
 * fire-pit test calls Host.Reset before each of its runs for that reason. A death effect is
 * checked through the name of the corpse's parent, such as "Burn(Clone)", and an empty name means
 * a plain body.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Corpses, death zones, crushers, conveyor, current, flamethrower and furnace, on the example's levels and its knight and corpse.
public class TrapTests : GameTest
{
	// A level with its knight, the keys set as the title's main controller would have set them.
	static KnightDeaths Knight(int n)
	{
		Level(n);
		// Thirty frames pass before the player is looked up, so the level has started when the
		// test begins.
		Host.Frames(30);
		return (KnightDeaths)GameObject.FindWithTag("Player").GetComponent(typeof(KnightDeaths));
	}

	/// <summary>
	/// Spawns a copy of the knight's body at (x, y, 0) with no rotation, as an extra corpse that is
	/// not the knight's own.
	/// </summary>
	static Transform Corpse(KnightDeaths k, float x, float y) { return (Transform)Object.Instantiate(k.body, new Vector3(x, y, 0), Quaternion.identity); }
	/// <summary>
	/// Tests call Single on this result, so they expect exactly one corpse to be alive.
	/// </summary>
	static CorpseController[] Corpses() { return Object.FindObjectsOfType(typeof(CorpseController)).Cast<CorpseController>().ToArray(); }
	static GameObject Prefab(string name, params System.Type[] types) { return Host.MakePrefab(() => new GameObject(name, types)); }
	/// <summary>
	/// Matches by prefix, so clones such as "Impact(Clone)" are counted under "Impact".
	/// </summary>
	static int Count(string name) { return Object.FindObjectsOfType(typeof(GameObject)).Count(g => g.name.StartsWith(name)); }
	/// <summary>
	/// Returns an empty string for an unparented object, which marks a body with no death effect
	/// around it.
	/// </summary>
	static string Parent(Component c) { return c.transform.parent ? c.transform.parent.name : ""; }

	// An old crusher resting at `rest` that falls to `crush`, built inactive so its fields are set
	// before it wakes, as a scene file holds them.
	static OldCrusherController OldCrusher(Vector3 rest, Vector3 crush)
	{
		GameObject go = new GameObject("Old Crusher");
		// Callers must call SetActive(true) on the result, then run one frame before sending
		// input.
		go.SetActive(false);
		((BoxCollider)go.AddComponent(typeof(BoxCollider))).size = new Vector3(2, 1, 2);
		var crusher = (OldCrusherController)go.AddComponent(typeof(OldCrusherController));
		// Only the positions of the rest and crush points are set; the points have no other
		// components.
		crusher.restPoint = new GameObject("Rest");
		crusher.restPoint.transform.position = rest;
		crusher.crushPoint = new GameObject("Crush");
		crusher.crushPoint.transform.position = crush;
		return crusher;
	}

	static GameObject Trigger(string name, float x, float y, params System.Type[] types)
	{
		// A unit box at (x, y, 0). Each given component type is added in the order listed.
		GameObject go = Box(name, new Vector3(x, y, 0), Vector3.one, true);
		foreach (System.Type t in types) go.AddComponent(t);
		return go;
	}

	static GameObject Wire(float x, float y)
	{
		// The Rigidbody is left at its defaults, so the wire falls under gravity onto whatever
		// lies below it.
		GameObject w = Box("Wire", new Vector3(x, y, 0), Vector3.one);
		w.AddComponent(typeof(Rigidbody));
		w.AddComponent(typeof(ElectricConductor));
		return w;
	}

	[Fact]
	public void CorpseOnExtendedSpikeIsImpaledAndFreedWhenItRetracts()
	{
		KnightDeaths knight = Knight(1);
		Transform corpse = Corpse(knight, 8, 2);	// above the spike at (8, 0)
		Host.Frames(60);
		// Impaled means two hinge joints and the corpse held at about y 1.5, checked to one
		// decimal place.
		Assert.Equal(2, corpse.GetComponents(typeof(HingeJoint)).Length);
		Assert.Equal(1.5f, corpse.position.y, 1);
		GameObject spike = GameObject.Find("Retractable Spike");
		// Input makes the spike retract. The joints go, the corpse drops to about y 0 and the
		// Animator's "Extended" turns false.
		spike.SendMessage("InputOn");
		Host.Frames(60);
		Assert.Empty(corpse.GetComponents(typeof(HingeJoint)));
		Assert.Equal(0f, corpse.position.y, 1);
		Assert.False(((Animator)spike.GetComponent(typeof(Animator))).GetBool("Extended"));
	}

	[Fact]
	public void FirePitLeavesABodyAndThePitNone()
	{
		// At x -14 the level-2 hazard kills the knight and leaves one corpse. At x -25 he also
		// dies but leaves none.
		foreach (float x in new[] { -14f, -25f }) {
			Host.Reset();
			KnightDeaths knight = Knight(2);
			knight.transform.position = new Vector3(x, 2, 0);
			Host.Frames(100);
			Assert.True(knight.IsDying());
			Assert.Equal(x == -14 ? 1 : 0, Corpses().Length);
		}
		Host.Reset();
		// In level 1, running left for 300 frames kills the knight without leaving a corpse.
		KnightDeaths runner = Knight(1);
		Host.Press(KeyCode.LeftArrow);
		Host.Frames(300);
		Assert.True(runner.IsDying());
		Assert.Empty(Corpses());
	}

	[Fact]
	public void StakesImpaleTheKnightAndDestroyBodySparesOnlyTheLiving()
	{
		KnightDeaths knight = Knight(1);
		GameObject stakes = Trigger("Stakes", 4, 0.5f, typeof(Rigidbody), typeof(AudioSource), typeof(DeathLeaveBodyTrigger));
		stakes.rigidbody.isKinematic = true;
		((DeathLeaveBodyTrigger)stakes.GetComponent(typeof(DeathLeaveBodyTrigger))).freezeBody = true;
		Trigger("Grinder", 1.5f, 0.5f, typeof(DestroyBody));
		// A loose corpse is dropped onto the grinder at x 1.5. The knight, running right, passes
		// the same spot alive.
		Transform dropped = Corpse(knight, 1.5f, 1.2f);
		Host.Press(KeyCode.RightArrow);
		Host.Frames(80);
		// A destroyed Unity object tests false, so this checks that the grinder removed the
		// dropped body.
		Assert.False(dropped);
		Assert.True(knight.IsDying());
		Assert.Equal(2, Corpses().Single().GetComponents(typeof(HingeJoint)).Length);
	}

	[Fact]
	public void KnightRunningIntoTheCrushersSideLivesAndSqueezedUnderItDiesIntoItsEffect()
	{
		KnightDeaths knight = Knight(2);
		var crusher = (LinearCrusherController)Object.FindObjectOfType(typeof(LinearCrusherController));
		while (crusher.GetState() != CrusherState.Pressing) Host.Frame();
		knight.transform.position = new Vector3(-5.5f, 0, 0);
		Host.Press(KeyCode.LeftArrow);
		Host.Frames(30);
		Host.Release(KeyCode.LeftArrow);
		// Starting at -5.5 and running left for 30 frames, the knight is stopped between -6.6 and
		// -6.4 and is still alive.
		Assert.InRange(knight.transform.position.x, -6.6f, -6.4f);	// against the block's side
		Assert.False(knight.IsDying());
		// Placed under the block at x -8, he is killed within the next 100 frames, and his body is
		// parented to the squash effect.
		knight.transform.position = new Vector3(-8, 0, 0);
		Host.Frames(100);
		Assert.True(knight.IsDying());
		Assert.Equal("Squash Death(Clone)", Parent(Corpses().Single()));
	}

	[Fact]
	public void KnightSqueezedUnderAMovingPlatformLeavesAPlainBody()
	{
		KnightDeaths knight = Knight(1);
		// A kinematic lift, 2 wide, tagged MovingPlatform, sits at y 2.6 over the knight.
		GameObject lift = Box("Lift", new Vector3(0, 2.6f, 0), new Vector3(2, 1, 2));
		lift.tag = "MovingPlatform";
		lift.AddComponent(typeof(Rigidbody));
		lift.rigidbody.isKinematic = true;
		// Two squeezes each shorter than the kill timer, lifted off between: he lives.
		foreach (float speed in new[] { 0.05f, 0.08f }) {
			for (int i = 0; i < 6; i++) {
				// Six frames at 0.05, then six at 0.08, push it down 0.3 and then 0.48. After each
				// push it is put back and left for 22 frames.
				lift.rigidbody.MovePosition(lift.transform.position + Vector3.down * speed);
				Host.Frame();
			}
			lift.rigidbody.MovePosition(new Vector3(0, 2.6f, 0));
			Host.Frames(22);
		}
		Assert.False(knight.IsDying());
		// Lowers it 0.05 each frame, up to 1.5 in 30 frames, and stops as soon as the knight is
		// dying.
		for (int i = 0; i < 30 && !knight.IsDying(); i++) {
			lift.rigidbody.MovePosition(lift.transform.position + Vector3.down * 0.05f);
			Host.Frame();
		}
		Assert.True(knight.IsDying());
		// No parent means the squeeze leaves a body with no death effect.
		Assert.Equal("", Parent(Corpses().Single()));
	}

	[Fact]
	public void ConveyorCarriesItsPlatesRoundTheLoopUntilInputOn()
	{
		GameObject belt = new GameObject("Conveyor");
		var conveyor = (ConveyorController)belt.AddComponent(typeof(ConveyorController));
		GameObject dummy = Prefab("Dummy", typeof(MeshRenderer), typeof(Rigidbody));
		// The dummy and connector prefabs are given to the conveyor; the connectors are checked
		// below through their LineRenderer.
		dummy.rigidbody.isKinematic = true;
		conveyor.dummyPrefab = dummy.transform;
		conveyor.connectorPrefab = Prefab("Link", typeof(LineRenderer), typeof(LineFollowTarget)).transform;
		GameObject plate = Prefab("Plate", typeof(MeshRenderer));
		// Plates 2 long; the loop is split into slots of this length.
		plate.renderer.meshSize = new Vector3(2, 0.2f, 1);
		// The belt's own cart, between the first two slots, rides on the first.
		Transform cart = new GameObject("Cart").transform;
		cart.parent = belt.transform;
		conveyor.conveyorObjectsList = new[] { new ConveyorController.ConveyorAttachInfo { @object = plate.transform },
			new ConveyorController.ConveyorAttachInfo { @object = cart, cycleOffset = 0.05f } };
		// Points 6 apart with radius 1 make the straight runs 12 and the two half-circles 2π in
		// all, about 18.28.
		conveyor.pointA = new Vector3(-3, 0, 0);
		conveyor.pointB = new Vector3(3, 0, 0);
		conveyor.SetRadius(1);
		Host.Frame();
		// Loop of 2 pi + 12: nine whole plates of 2 and a part make ten slots.
		Assert.Equal(10, belt.transform.childCount);
		// The first and last slots are kept to check the connector line that joins them.
		Transform first = belt.transform.GetChild(0), last = belt.transform.GetChild(9);
		Assert.Equal("Plate(Clone)", first.GetChild(0).name);
		Assert.Equal(first, cart.parent);
		Vector3 start = first.position;
		Host.Frames(10);
		// 0.2 of the loop per second, over 10 frames of 0.02 s, gives about 0.73 units to the
		// left.
		float along = 0.2f * 10 * 0.02f * (2 * Mathf.PI + 12);
		Assert.Equal(start.x - along, first.position.x, 2);
		// The first slot stays on the top run, at height 1, the radius.
		Assert.Equal(1f, first.position.y, 3);
		var line = (LineRenderer)first.GetComponentInChildren(typeof(LineRenderer));
		// The first slot's connector line runs from that slot to the last one, closing the loop.
		Assert.Equal(new[] { first.position, last.position }, line.positions);
		// Input stops the belt, so the first slot holds its position for the next ten frames.
		belt.SendMessage("InputOn");
		start = first.position;
		Host.Frames(10);
		Assert.Equal(start, first.position);
	}

	[Fact]
	public void KnightTouchingTheCurrentBecomesAConductingCorpse()
	{
		KnightDeaths knight = Knight(1);
		// A source at (3, 1) with a LineRenderer, a conductor and an ElectricalController, sitting
		// next to the knight at x 2.5.
		GameObject source = Trigger("Source", 3, 1, typeof(LineRenderer), typeof(ElectricConductor), typeof(ElectricalController));
		knight.transform.position = new Vector3(2.5f, 0, 0);
		GameObject wire = Wire(1.2f, 0.5f);	// where the body will lie against it
		Host.Frames(5);
		Assert.False(knight.IsDying());	// stopped at the start
		// Switching it on kills the knight within five frames. His body becomes kinematic and its
		// child conductor is enabled.
		source.SendMessage("InputOn");
		Host.Frames(5);
		CorpseController corpse = Corpses().Single();
		Assert.True(corpse.rigidbody.isKinematic);
		var conductor = (ElectricConductor)corpse.GetComponentInChildren(typeof(ElectricConductor));
		Assert.True(conductor.enabled);
		Assert.Contains("Adding new conductor, power = True and number of links is 1", Host.log);
		// The wire the body touches joins through it.
		Assert.Equal(new object[] { source, wire }, conductor.connectedConductors.ToArray());
		Assert.Contains("Adding new conductor, power = True and number of links is 2", Host.log);
		// Moved off the body, the wire lets go of it.
		ArrayList wireLinks = ((ElectricConductor)wire.GetComponent(typeof(ElectricConductor))).connectedConductors;
		wire.transform.position = new Vector3(-5, 0.5f, 0);
		Host.Frames(5);
		Assert.Empty(wireLinks);
		// No log line may start with "Error" during the join or the release.
		Assert.DoesNotContain(Host.log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void ConductorsWithoutASourceHaveNoPower()
	{
		Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 4));
		// The second wire falls from y 3 onto the first. They link with no ElectricalController
		// anywhere, so the power stays false.
		Wire(0, 0.5f);
		Wire(0, 3);
		Host.Frames(60);
		Assert.Contains("Adding new conductor, power = False and number of links is 1", Host.log);
		Assert.DoesNotContain(Host.log, l => l.Contains("power = True"));
	}

	static FlamethrowerController Thrower(float x, bool startAsStopped)
	{
		GameObject flame = Prefab("Flame", typeof(FlamethrowerProjectileController));
		// Flames ignore gravity, so they fly level along the thrower's facing.
		flame.rigidbody.useGravity = false;
		((FlamethrowerProjectileController)flame.GetComponent(typeof(FlamethrowerProjectileController))).deathEffect = Prefab("Burn", typeof(DeathEffect));
		GameObject go = new GameObject("Thrower");
		go.transform.position = new Vector3(x, 1, 0);
		go.transform.rotation = Quaternion.Euler(0, -90, 0);	// firing along -x
		var thrower = (FlamethrowerController)go.AddComponent(typeof(FlamethrowerController));
		thrower.startAsStopped = startAsStopped;
		thrower.projectile = flame.transform;
		thrower.projectileSpeed = 4;
		thrower.particlePlane = new GameObject("Plane");
		// Both object lists share one empty array, so no objects are switched on while it fires or
		// while it is idle.
		thrower.objectsEnabledWhileFiring = thrower.objectsEnabledWhileIdle = new Transform[0];
		return thrower;
	}

	static List<Component> Flames() { return Object.FindObjectsOfType(typeof(FlamethrowerProjectileController)).Cast<Component>().ToList(); }

	[Fact]
	public void FlamethrowerFiresGrowingFlamesAtItsDelayThatKillTheKnight()
	{
		KnightDeaths knight = Knight(1);
		Thrower(4, false);
		// The first flame appears one frame after the thrower does.
		Host.Frame();
		Component flame = Flames().Single();
		Host.Frames(10);
		// 0.2 s of a life of range 5 / speed 4.
		Assert.Equal(Mathf.Lerp(0.5f, 1f, 0.2f / 1.25f), ((SphereCollider)flame.collider).radius, 2);
		// After 11 frames, 0.22 s at speed 4, the flame has moved from x 4 to about 3.12.
		Assert.Equal(4 - 4 * 0.22f, flame.transform.position.x, 1);
		// By 24 more frames there is still one flame; the second appears within the next two,
		// which is the firing delay.
		Host.Frames(14);
		Assert.Single(Flames());
		Host.Frames(2);
		Assert.Equal(2, Flames().Count);
		Host.Frames(20);
		Assert.True(knight.IsDying());
		// The flame kills the knight, and his body is parented to the flame's Burn effect.
		Assert.Equal("Burn(Clone)", Parent(Corpses().Single()));
	}

	[Fact]
	public void TheTitlesStoppedFlamethrowerFiresWhileItsInputIsOnAndItsFlamesReachTheirRange()
	{
		// Scene 0 is the title, whose flamethrower starts out stopped.
		Scenes.Register();
		Host.LoadScene(0);
		GameObject thrower = GameObject.Find("Flamethrower");
		Host.Frames(30);
		Assert.Empty(Flames());
		thrower.SendMessage("InputOn");
		Host.Frames(2);
		Assert.Single(Flames());
		// Tracks the furthest x any flame reaches. It starts at the thrower's x of -8.
		float reach = -8;
		for (int i = 0; i < 130; i++) {
			Host.Frame();
			foreach (Component f in Flames()) reach = Mathf.Max(reach, f.transform.position.x);
		}
		Assert.InRange(reach, -3.1f, -2.9f);	// its default range of 5 from x -8
		// After input goes off, 130 frames are enough for every flame in the air to die out.
		thrower.SendMessage("InputOff");
		Host.Frames(130);
		Assert.Empty(Flames());
	}

	[Fact]
	public void FurnacePowersItsObjectsForItsTimerAfterEachVictim()
	{
		KnightDeaths knight = Knight(1);
		GameObject source = Trigger("Source", -5, 5, typeof(LineRenderer), typeof(ElectricConductor), typeof(ElectricalController));
		var furnace = (FurnaceController)Trigger("Furnace", 3, 1, typeof(FurnaceController)).GetComponent(typeof(FurnaceController));
		furnace.deathEffect = Prefab("Burn", typeof(DeathEffect));
		// A one-second timer is 50 frames. From the knight's death at about frame 2, power alone
		// would end by about frame 52.
		furnace.timerLength = 1;
		furnace.triggeredObjects = new[] { source };
		var lightning = (LineRenderer)source.GetComponent(typeof(LineRenderer));
		knight.transform.position = new Vector3(2.5f, 0, 0);
		Host.Frames(2);
		// The knight at x 2.5 enters the furnace within two frames. The lightning turns on, and
		// his body is parented to the Burn effect.
		Assert.True(lightning.enabled);
		Assert.Equal("Burn(Clone)", Parent(Corpses().Single()));
		Host.Frames(30);
		Corpse(knight, 3, 1.6f);	// falls in 0.7 s after the knight
		Host.Frames(45);
		// At about frame 77 the lightning is still on, so the second victim, near frame 37,
		// restarted the timer. It ends by about frame 102.
		Assert.True(lightning.enabled);
		Host.Frames(25);
		Assert.False(lightning.enabled);
	}

	[Fact]
	public void LinearCrusherCyclesItsStatesAndSquashesCorpses()
	{
		KnightDeaths knight = Knight(2);
		var crusher = (LinearCrusherController)Object.FindObjectOfType(typeof(LinearCrusherController));
		crusher.impactEffect = Prefab("Impact").transform;
		// A corpse laid under the level-2 crusher at x -8.
		Transform corpse = Corpse(knight, -8, 0);
		var states = new List<CrusherState> { crusher.GetState() };
		var effects = new List<string>();
		for (int i = 0; i < 140; i++) {
			Host.Frame();
			if (crusher.GetState() == states.Last()) continue;
			states.Add(crusher.GetState());
			// Each time the crusher enters Pressing, this records the impact count, the one-shot
			// audio count and whether the block is below y 2.
			if (states.Last() == CrusherState.Pressing) effects.Add(Count("Impact") + " " + Count("One shot audio") + " " + (crusher.crusherObject.position.y < 2));
			if (states.Last() == CrusherState.Ready) effects.Add("up " + (crusher.crusherObject.position.y > 7.5f));
		}
		// The second press adds an impact but no new one-shot audio, with the block down both
		// times.
		Assert.Equal(new[] { "1 1 True", "up True", "2 1 True" }, effects);
		Assert.Equal(new[] { CrusherState.Crushing, CrusherState.Pressing, CrusherState.Rechambering, CrusherState.Ready, CrusherState.Crushing, CrusherState.Pressing }, states);
		Assert.Equal("Squash Death(Clone)", Parent(corpse));
	}

	[Fact]
	public void OncePerInputLinearCrusherRunsOneCycle()
	{
		KnightDeaths knight = Knight(2);
		var crusher = (LinearCrusherController)Object.FindObjectOfType(typeof(LinearCrusherController));
		crusher.style = CrusherStyle.OncePerInput;
		// Input off, with the style set to OncePerInput, leaves the crusher idle in Ready.
		crusher.SendMessage("InputOff");
		Host.Frames(150);
		Assert.Equal(CrusherState.Ready, crusher.GetState());
		crusher.SendMessage("InputOn");
		var seen = new HashSet<CrusherState>();
		for (int i = 0; i < 150; i++) { Host.Frame(); seen.Add(crusher.GetState()); }
		// One input runs through four states and returns to Ready. It stays there without another
		// input.
		Assert.Equal(4, seen.Count);
		Assert.Equal(CrusherState.Ready, crusher.GetState());
		Host.Frames(100);
		Assert.Equal(CrusherState.Ready, crusher.GetState());
	}

	[Fact]
	public void OldCrusherFallsAfterItsReadyTimeCrushingWhatItMeetsOncePerInput()
	{
		KnightDeaths knight = Knight(1);
		// The knight stands at x 3, under the crusher's path from y 5 down to y 0.5.
		knight.transform.position = new Vector3(3, 0, 0);
		OldCrusherController crusher = OldCrusher(new Vector3(3, 5, 0), new Vector3(3, 0.5f, 0));
		GameObject go = crusher.gameObject;
		crusher.impactEffect = Prefab("Impact").transform;
		crusher.crusherStyle = OldCrusherController.CrusherStyle.OncePerInput;
		go.SetActive(true);
		Host.Frame();	// started, as a scene is before input comes
		go.SendMessage("InputOn");
		Host.Frames(50);	// ready for 1 s
		Assert.Equal(5f, go.transform.position.y);
		Host.Frames(30);	// crushing for 0.5 s
		Assert.True(knight.IsDying());
		Assert.Equal(0.5f, go.transform.position.y);
		Assert.Equal(1, Count("Impact"));
		Host.Frames(300);	// pressing 0.5 s, rechambering 2 s, then it waits
		Assert.Equal(5f, go.transform.position.y);
		// Still one impact, so the crusher fell once for its single input.
		Assert.Equal(1, Count("Impact"));
		// Input off again within the activation delay: it never starts.
		crusher.firstActivationDelay = 0.5f;
		go.SendMessage("InputOn");
		Host.Frames(5);
		go.SendMessage("InputOff");
		Host.Frames(100);
		Assert.Equal(5f, go.transform.position.y);
	}

	[Fact]
	public void CorpseStillMovingAfterItsTimeToSleepIsPutToSleepAndARestingOneSleepsItsLimbs()
	{
		// Neither body has a collider yet, so both keep falling and moving until they are put to
		// sleep.
		GameObject body = new GameObject("Corpse", typeof(Rigidbody)), limb = new GameObject("Limb", typeof(Rigidbody));
		var corpse = (CorpseController)body.AddComponent(typeof(CorpseController));
		corpse.freezableBodies = new[] { body.rigidbody, limb.rigidbody };
		corpse.timeToSleep = 1;
		// 0.9 s is just short of timeToSleep, and 1.1 s is past it. Both bodies sleep together at
		// that point.
		Host.RunFor(0.9f);
		Assert.False(body.rigidbody.IsSleeping() || limb.rigidbody.IsSleeping());
		Host.RunFor(0.2f);
		Assert.True(body.rigidbody.IsSleeping() && limb.rigidbody.IsSleeping());
		float y = body.transform.position.y;
		Host.Frames(10);
		// Once asleep, the body stays at the same height over ten more frames.
		Assert.Equal(y, body.transform.position.y);
		// Once the body rests on the ground and sleeps, the limb still swinging sleeps with it.
		Box("Ground", new Vector3(0, y - 1, 0), new Vector3(4, 1, 4));
		// With a collider the woken body can land on the ground box, while the limb drifts
		// sideways with no gravity.
		body.AddComponent(typeof(BoxCollider));
		body.rigidbody.WakeUp();
		limb.rigidbody.useGravity = false;
		limb.rigidbody.velocity = Vector3.right;
		Host.Frames(30);
		Assert.True(body.rigidbody.IsSleeping() && limb.rigidbody.IsSleeping());
	}

	[Fact]
	public void OldCrusherSendingRemoveBodyRemovesTheCorpseItFallsOn()
	{
		OldCrusherController crusher = OldCrusher(new Vector3(0, 5, 0), Vector3.zero);
		GameObject go = crusher.gameObject;
		// On impact, the crusher sends "RemoveBody" to what it lands on.
		crusher.impactMessage = "RemoveBody";
		go.SetActive(true);
		Host.Frame();	// started, as a scene is before input comes
		Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(4, 1, 4));
		// A one-unit corpse rests on the ground directly under the crush point at the origin.
		GameObject corpse = Box("Corpse", new Vector3(0, 0.5f, 0), Vector3.one);
		Rigidbody rb = (Rigidbody)corpse.AddComponent(typeof(Rigidbody));
		((CorpseController)corpse.AddComponent(typeof(CorpseController))).freezableBodies = new[] { rb };
		go.SendMessage("InputOn");
		Host.Frames(70);	// ready for 1 s, then falling
		// A destroyed Unity object tests false, so the corpse was removed.
		Assert.False(corpse);
	}
}
