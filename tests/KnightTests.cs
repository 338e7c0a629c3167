/*
 * Tests the knight's movement, grabbing, hanging, balancing, animation events, footsteps, deaths
 * and respawns, plus skins, NPCs, the cart and the dragon. Level loads the example's level 1 and
 * moves the spawn point. It lets a build callback add blocks or trigger zones, then runs 40 frames
 * so the knight spawns there. Tests then press keys through the host and read position, grounded
 * and grab state. Block and Zone make boxes from a centre and a size, so a block's top is its y
 * plus half its height. Skin builds a bare body for the tests that run without a level.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class KnightTests : GameTest
{
	/// <summary>
	/// Moves its kinematic rigidbody by velocity each physics step with MovePosition, the way a
	/// moving platform is driven.
	/// </summary>
	class Mover : MonoBehaviour { public Vector3 velocity; void FixedUpdate() { rigidbody.MovePosition(rigidbody.position + velocity * Time.deltaTime); } }
	/// <summary>
	/// Counts the InputOn messages a body receives, so the cart test can see which bodies were
	/// triggered.
	/// </summary>
	class InputOnCounter : MonoBehaviour { public int count; void InputOn() { count++; } }

	static T Get<T>(Component c) where T : Component { return (T)c.GetComponent(typeof(T)); }
	static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }
	static int Count(string name)
	{
		int n = 0;
		// Counts every transform with exactly this name, clones included, so spawned effects can
		// be counted.
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform))) if (t.name == name) n++;
		return n;
	}

	// The example's level 1 with its keys set as MainController sets them; `build` adds to it before
	// the camera's opening spawns the knight at `spawn`.
	static KnightController Level(Vector3 spawn, Action build = null)
	{
		Level(1);
		// The spawn point must be moved before the 40 opening frames, because the knight appears
		// there during them.
		GameObject.Find("Spawn Point").transform.position = spawn;
		if (build != null) build();
		Host.Frames(40);
		return Get<KnightController>(GameObject.FindWithTag("Player").transform);
	}

	static GameObject Block(string name, float x, float y, float w, float h) { return Box(name, V(x, y), new Vector3(w, h, 4)); }

	// A trigger out of the knight's ground and wall casts.
	static GameObject Zone(Vector3 pos, float size)
	{
		GameObject go = Box("Zone", pos, Vector3.one * size, true);
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		go.layer = 2;
		return go;
	}

	/// <summary>
	/// Returns the highest y reached over the given frames, counting the current height.
	/// </summary>
	static float Peak(KnightController k, int frames)
	{
		float top = k.transform.position.y;
		for (int i = 0; i < frames; i++) { Host.Frame(); top = Mathf.Max(top, k.transform.position.y); }
		return top;
	}

	[Fact]
	public void RightRunsAndTurnsRightHeldJumpRisesHigherThanATapAndLands()
	{
		// A held jump rises above 2.5, while a tap stays under 1.5. After the run he faces right,
		// with forward.x near 1, and lands back at y 0.
		var k = Level(Vector3.zero);
		Host.Press(KeyCode.RightArrow);
		Host.Frames(25);
		Host.Release(KeyCode.RightArrow);
		Assert.True(k.transform.position.x > 1.5f);
		Assert.True(k.transform.forward.x > 0.99f);
		Host.Press(KeyCode.Space);
		Assert.True(Peak(k, 25) > 2.5f);
		Host.Release(KeyCode.Space);
		Host.Frames(40);
		Assert.True(k.IsGrounded());
		Assert.Equal(0, k.transform.position.y, 1);
		Host.Tap(KeyCode.Space);
		Assert.True(Peak(k, 40) < 1.5f);
	}

	[Fact]
	public void RunningClimbsALowStepButAWallStopsIt()
	{
		var k = Level(Vector3.zero, () => {
			// The step spans x 3 to 7 with its top at 0.4, and the wall's face is at x 7, 3 high.
			// The knight climbs onto the step and stops at x 6.5.
			Block("Step", 5, 0.2f, 4, 0.4f);
			Block("Wall", 7.5f, 1.5f, 1, 3);
		});
		Host.Press(KeyCode.RightArrow);
		Host.Frames(60);
		Assert.Equal(0.4f, k.transform.position.y, 2);
		Assert.Equal(6.5f, k.transform.position.x, 1);
	}

	[Fact]
	public void AgainstTheLevelsWallInMidAirTheKnightIsNotGroundedAndCannotJumpAgain()
	{
		var k = Level(V(20, 0));
		Host.Press(KeyCode.RightArrow);
		// Held flush with the wall by the exit, feet 0.7 below its top, past the jump's grace period.
		for (int i = 0; i < 15; i++) {
			// Position and velocity are reset every frame, so gravity never builds up while the
			// grace period runs out.
			k.transform.position = V(22, 5.3f);
			k.rigidbody.velocity = Vector3.zero;
			Host.Frame();
		}
		Assert.False(k.IsGrounded());
		Host.Tap(KeyCode.Space);
		Host.Frames(5);
		Assert.True(k.transform.position.y < 5.3f);	// falling, not jumping
	}

	[Fact]
	public void KnightOnAMovingKinematicPlatformIsCarried()
	{
		Rigidbody platform = null;
		var k = Level(V(-10, 3), () => {
			// The platform's top is at y 2.5. Mover slides it right at 2 units a second, so after
			// 75 frames it is past −7.5 and the knight keeps his offset to it, to the nearest
			// unit.
			platform = Add<Rigidbody>(Block("Platform", -10, 2, 3, 1));
			platform.isKinematic = true;
			Add<Mover>(platform.gameObject).velocity = V(2, 0);
		});
		Assert.True(k.IsGrounded());
		float offset = k.transform.position.x - platform.position.x;
		Host.Frames(75);
		Assert.True(platform.position.x > -7.5f);
		Assert.Equal(offset, k.transform.position.x - platform.position.x, 0);
		Assert.Equal(2.5f, k.transform.position.y, 1);
	}

	[Fact]
	public void RisingPastAGrabPointDoesNotClingFallingIntoOneDoesAndDownLetsGo()
	{
		GameObject high = null;
		var k = Level(Vector3.zero, () => {
			// The small point at (1.2, 2.6) is passed while rising and must not catch; the large
			// one at (4.2, 3.8) is met while falling. Clinging puts the knight 1.5 left of and 1.5
			// below its centre.
			Zone(V(1.2f, 2.6f), 0.4f).AddComponent(typeof(GrabbableObject));
			(high = Zone(V(4.2f, 3.8f), 1)).AddComponent(typeof(GrabbableObject));
		});
		Host.Press(KeyCode.RightArrow);
		Host.Press(KeyCode.Space);
		Host.Frames(35);
		Host.Release(KeyCode.RightArrow);
		Host.Release(KeyCode.Space);
		Assert.Equal(high.transform, k.GetGrabTarget());
		Assert.True(Vector3.Distance(high.transform.position + V(-1.5f, -1.5f), k.transform.position) < 0.05f);
		// Holding Down lets go, and he drops to the ground.
		Host.Press(KeyCode.DownArrow);
		Host.Frames(30);
		Assert.False(k.IsGrabbing());
		Assert.True(k.IsGrounded());
	}

	[Fact]
	public void KnightHangsOnASpringFromAHangableObjectUntilDownIsHeld()
	{
		Rigidbody hook = null;
		var k = Level(Vector3.zero, () => {
			// The zone is at y 4 with offset (0, −2), so the knight hangs on the spring near y 2.
			// The kinematic rigidbody is the joint's connected body, and holding Down removes the
			// joint.
			GameObject go = Zone(V(0, 4), 3);
			Add<HangableObject>(go).offset = V(0, -2);
			(hook = Add<Rigidbody>(go)).isKinematic = true;
		});
		Host.Press(KeyCode.Space);
		Host.Frames(10);
		Host.Release(KeyCode.Space);
		Host.Frames(50);
		Assert.Equal(hook, Get<SpringJoint>(k).connectedBody);
		Assert.Equal(2, k.transform.position.y, 0);
		Host.Press(KeyCode.DownArrow);
		Host.Frames(40);
		Assert.False(k.GetComponent(typeof(Joint)));
		Assert.True(k.IsGrounded());
	}

	[Fact]
	public void KnightStandingOffABeamsCentreIsPulledBackToBalance()
	{
		// The beam is centred at x −6 and is 3 wide. The knight is set down at −5.4, 0.6 off
		// centre, and is pulled back to within 0.3 of it.
		var k = Level(V(-5.4f, 2), () => Block("Beam", -6, 0.25f, 3, 0.5f).AddComponent(typeof(BalanceObject)));
		Host.Frames(60);
		Assert.Equal(KnightController.GrabStyle.Balance, k.GetGrabStyle());
		Assert.True(k.IsGrabbing());
		Assert.InRange(k.transform.position.x, -6.3f, -5.7f);
	}

	[Fact]
	public void JumpSetsTheAnimatorsOneFrameEventAndDropsDustAtTakeOffAndLanding()
	{
		var k = Level(V(-8, 0));	// clear of the spike
		var animator = Get<Animator>(k);
		// Dust puffs are counted from the level's own baseline.
		int dust = Count("Dust Puff(Clone)");
		Host.Press(KeyCode.RightArrow);
		Host.Frames(20);
		Assert.True(animator.GetFloat("Speed") > 4 && animator.GetBool("PushForward"));
		Host.Press(KeyCode.Space);
		Host.Frames(2);
		// EventJumping is true only on the take-off frame, when one dust puff spawns. The next
		// frame it is cleared and Grounded is false. Landing adds the second puff.
		Assert.True(animator.GetBool("EventJumping"));
		Assert.Equal(dust + 1, Count("Dust Puff(Clone)"));
		Host.Frame();
		Assert.False(animator.GetBool("EventJumping") || animator.GetBool("Grounded"));
		Host.Release(KeyCode.Space);
		Host.Frames(60);
		Assert.True(animator.GetBool("Grounded"));
		Assert.Equal(dust + 2, Count("Dust Puff(Clone)"));
		// Falling into a grab point behind him, he faces it as he clings: Left pushes forward.
		Host.Release(KeyCode.RightArrow);
		Host.Press(KeyCode.Space);
		Host.Frames(2);
		Host.Release(KeyCode.Space);
		// Runs frames until vertical velocity is negative, at most 60, so the new zone is met
		// while falling.
		for (int i = 0; i < 60 && k.GetVelocity().y >= 0; i++) Host.Frame();
		Zone(k.transform.position + V(-0.8f, 1), 1).AddComponent(typeof(GrabbableObject));
		Host.Frame();
		Host.Press(KeyCode.LeftArrow);
		Host.Frame();
		Assert.True(k.IsGrabbing() && animator.GetBool("PushForward"));
	}

	[Fact]
	public void FeetLandingOnASoundingSurfacePlayItsSoundElseAStoneStep()
	{
		AudioClip thump = SoundUtilities.GetTrap("crush_thump");
		// The crate's top is at y 1, under a knight spawned at y 2. Landing on it plays its thump
		// from the left foot. Walking left off it onto ground without the sound component plays a
		// stone step clip.
		var k = Level(V(-10, 2), () => Add<CollisionSoundEffect>(Block("Crate", -10, 0.5f, 2, 1)).collisionSounds = new[] { thump });
		AudioSource foot = Get<AudioSource>(Get<KnightAnimation>(k).leftFoot);
		Assert.Equal(thump, foot.clip);
		Assert.True(foot.isPlaying);
		Host.Press(KeyCode.LeftArrow);
		Host.Frames(30);
		Assert.StartsWith("stone_step", foot.clip.name);
	}

	[Fact]
	public void TrapLeavesAPosedCorpseHidesAndCountsTheKnightAndScattersItsWeapon()
	{
		MainController.deathsInLevel = 0;
		var k = Level(Vector3.zero, () => Zone(V(3, 1), 1).AddComponent(typeof(DeathLeaveBodyTrigger)));
		Transform biped = k.transform.Find("KnightBiped"), dummy = biped.Find("KnightWeaponDummy");
		((GameObject)Object.Instantiate(dummy.GetChild(0).gameObject)).transform.parent = dummy;	// a second part
		// Running right into the zone at x 3 kills him. The corpse copies the biped's position and
		// pose, the live head is hidden, and the death voice follows the knight's sex.
		Host.Press(KeyCode.RightArrow);
		for (int i = 0; i < 60 && !GameObject.Find("Knight Corpse(Clone)"); i++) Host.Frame();
		Transform corpse = GameObject.Find("Knight Corpse(Clone)").transform;
		Assert.Equal(biped.position, corpse.position);
		Assert.Equal(biped.rotation, corpse.Find("KnightBiped").rotation);
		Assert.False(biped.Find("KnightHead").renderer.enabled);
		Assert.Equal(1, MainController.deathsInLevel);
		Assert.StartsWith(k.GetKnightParts().GetIsMale() ? "male_death" : "female_death", k.audio.clip.name);
		Host.Frames(10);
		// Ten frames later the sword is unparented and moving faster than 1, and both weapon parts
		// have left the dummy.
		Transform weapon = GameObject.Find("Weapon_SwordBase(Clone)").transform;
		Assert.Null(weapon.parent);
		Assert.True(weapon.rigidbody.velocity.magnitude > 1);
		Assert.Equal(0, dummy.childCount);
	}

	[Fact]
	public void DeadKnightWaitsForJumpThenRespawnsAtTheSpawnPointAsANewNamedKnight()
	{
		var k = Level(Vector3.zero);
		KnightComponents before = k.GetKnightParts();
		Transform spawn = GameObject.Find("Spawn Point").transform, strike = GameObject.Find("Name Strike").transform;
		// Killed at x 3, he stays there with the strike shown until Space. He then respawns at x 0
		// with new parts, whose name the strike's parent text shows.
		k.transform.position = V(3, 0);
		k.SendMessage("OnDeath");
		Host.Frames(50);
		Assert.True(strike.renderer.enabled);
		Assert.Equal(3, k.transform.position.x, 1);
		Host.Tap(KeyCode.Space);
		Host.Frames(2);
		Assert.False(Get<KnightDeaths>(k).IsDying() || strike.renderer.enabled);
		Assert.Equal(0, k.transform.position.x, 1);
		Assert.Equal(2, spawn.childCount);
		Assert.NotSame(before, k.GetKnightParts());
		Assert.Equal(k.GetKnightParts().GetName(), Get<TextMesh>(strike.parent).text);
	}

	[Fact]
	public void HeldRespawnWaitsForAllowRespawnAndAPermanentDeathDestroysTheKnight()
	{
		var k = Level(V(2, 0));
		// After HoldRespawn, Space does nothing while he is dying, until AllowRespawn.
		k.SendMessage("HoldRespawn");
		k.SendMessage("OnDeathLeaveBody");
		Host.Frames(5);
		Host.Tap(KeyCode.Space);
		Host.Frames(5);
		Assert.True(Get<KnightDeaths>(k).IsDying());
		k.SendMessage("AllowRespawn");
		Host.Frames(5);
		Host.Tap(KeyCode.Space);
		Host.Frames(5);
		Assert.False(Get<KnightDeaths>(k).IsDying());
		k.SendMessage("OnDeathPermanent");
		Host.RunFor(3);
		// A destroyed Unity object tests as false, so this checks the knight was destroyed within
		// 3 s.
		Assert.False(k);
	}

	// A body with the four skinned parts a skin dresses and the weapon's holder.
	static GameObject Skin(string name, Material look)
	{
		GameObject root = new GameObject(name);
		// The weapon dummy gets no renderer; the weapon is added under it as a child.
		foreach (string part in new[] { "KnightHead", "KnightArms", "KnightBody", "KnightLegs", "KnightWeaponDummy" }) {
			GameObject p = new GameObject(part);
			p.transform.parent = root.transform;
			if (part != "KnightWeaponDummy") Add<SkinnedMeshRenderer>(p).sharedMaterial = look;
		}
		return root;
	}

	[Fact]
	public void SetCharacterSkinDressesTheKnightFromRegisteredSkinsAndABadWeaponWarns()
	{
		Material gold = new Material("Gold");
		Scenes.Register();
		// Registered under KnightSkins/Gold so that head = "Gold" resolves to this body.
		Host.RegisterPrefab("KnightSkins/Gold", () => Skin("Gold", gold));
		Transform knight = Skin("Knight", null).transform, bad = Skin("Bad", null).transform;
		Add<SetCharacterSkin>(knight.gameObject).head = "Gold";
		SetCharacterSkin badSkin = Add<SetCharacterSkin>(bad.gameObject);
		badSkin.weapon = "Nope";
		badSkin.arms = "Missing";	// no such skin: that part is left as it is
		Host.Frame();
		// Only the named part takes the skin's material, and unset legs carry a material named
		// after the part. The default weapon is a SwordBase clone. An unknown weapon logs a
		// warning and leaves the dummy empty, with no errors.
		Assert.Equal(gold, knight.Find("KnightHead").renderer.sharedMaterial);
		Assert.Equal("KnightLegs", knight.Find("KnightLegs").renderer.sharedMaterial.name);
		Assert.Equal("Weapon_SwordBase(Clone)", knight.Find("KnightWeaponDummy").GetChild(0).name);
		Assert.Contains("Warning: Weapon name \"Nope\" is invalid.", Host.log);
		Assert.Equal(0, bad.Find("KnightWeaponDummy").childCount);
		Assert.DoesNotContain(Host.log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void NpcWalksToItsTargetInTheTimeAskedRunningThenIdle()
	{
		Scenes.Register();
		GameObject npc = Skin("NPC", null);
		Add<Animation>(npc);
		NPCController control = Add<NPCController>(npc);
		Add<NPCAnimation>(npc);
		GameObject target = new GameObject("Target");
		target.transform.position = V(4, 0);
		Host.Frame();
		// MoveTo covers 4 units in 0.4 s. At 0.2 s the NPC is near halfway, x 2 ± 0.4, and
		// running. By 0.45 s he is exactly on the target, no longer moving, and idle.
		control.StartCoroutine(control.MoveTo(target, 0.4f));
		Host.RunFor(0.2f);
		Assert.InRange(npc.transform.position.x, 1.6f, 2.4f);
		Assert.True(npc.animation.IsPlaying("KnightRun"));
		Host.RunFor(0.25f);
		Assert.Equal(target.transform.position, npc.transform.position);
		Assert.False(control.IsMoving());
		Assert.True(npc.animation.IsPlaying("KnightIdle") && !npc.animation.IsPlaying("KnightRun"));
	}

	[Fact]
	public void CartShowsOneBodyPerDeathInTheLevelThenFinishesLoading()
	{
		// With 2 deaths and three bodies, the first body has had InputOn after 1.1 s and the first
		// two after 1.4 s. The third never does. LoadingFinished is set only after the last
		// death's body.
		MainController.deathsInLevel = 2;
		GameObject cart = new GameObject("Cart");
		Animator animator = Add<Animator>(cart);
		InputOnCounter[] bodies = new InputOnCounter[3];
		for (int i = 0; i < 3; i++) {
			bodies[i] = Add<InputOnCounter>(new GameObject("Body"));
			bodies[i].transform.parent = cart.transform;
		}
		CartKnightScript script = Add<CartKnightScript>(cart);
		// The script finds the bodies by this child name.
		script.bodyTargetName = "Body";
		Host.RunFor(1.1f);
		Assert.Equal(1, bodies[0].count);
		Assert.False(animator.GetBool("LoadingFinished"));
		Host.RunFor(0.3f);
		Assert.Equal(new[] { 1, 1, 0 }, Array.ConvertAll(bodies, b => b.count));
		Assert.True(animator.GetBool("LoadingFinished"));
	}

	class DismemberCounter : MonoBehaviour { public int count; void Dismember() { count++; } }

	// A moving platform pressed down on the knight until his KillKnightOnCrush sends `message`.
	static void Squeeze(KnightController k, string message)
	{
		Get<KillKnightOnCrush>(k).messageOnKill = message;
		// The lift starts centred at 2.6 and 1 tall, so its bottom is at 2.1 above the knight. It
		// is pushed down 0.05 a frame, at most 1.5 over 30 frames, and stops as soon as he is
		// dying.
		Rigidbody lift = Add<Rigidbody>(Block("Lift", k.transform.position.x, 2.6f, 2, 1));
		lift.tag = "MovingPlatform";
		lift.isKinematic = true;
		for (int i = 0; i < 30 && !Get<KnightDeaths>(k).IsDying(); i++) {
			lift.MovePosition(lift.position + Vector3.down * 0.05f);
			Host.Frame();
		}
	}

	[Fact]
	public void SqueezeSendingDismemberLeavesABodyThatIsToldToFallApart()
	{
		var k = Level(V(2, 0));
		// The counter goes on the body prefab's biped, so the spawned corpse's copy counts the
		// Dismember message.
		Add<DismemberCounter>(Get<KnightDeaths>(k).body.Find("KnightBiped").gameObject);
		Squeeze(k, "Dismember");
		Assert.True(Get<KnightDeaths>(k).IsDying());
		Assert.Equal(1, Get<DismemberCounter>(GameObject.Find("Knight Corpse(Clone)").transform.Find("KnightBiped")).count);
	}

	[Fact]
	public void SqueezeSendingKillAndFreezeLeavesABodyFrozenWhereItLies()
	{
		var k = Level(V(2, 0));
		Squeeze(k, "KillAndFreeze");
		Transform corpse = GameObject.Find("Knight Corpse(Clone)").transform;
		Vector3 at = corpse.position;
		Host.Frames(20);
		// The frozen corpse is kinematic and stays in place for 20 frames.
		Assert.True(corpse.rigidbody.isKinematic);
		Assert.Equal(at, corpse.position);
	}

	[Fact]
	public void WithNoBodyPrefabKillAndFreezeAndKillWithEffectStillKill()
	{
		var k = Level(V(2, 0));
		KnightDeaths deaths = Get<KnightDeaths>(k);
		// With no body prefab, both kill messages still put the knight into dying. Space respawns
		// him, and nothing logs an error.
		deaths.body = null;
		k.SendMessage("KillAndFreeze");
		Assert.True(deaths.IsDying());
		Host.Frames(5);
		Host.Tap(KeyCode.Space);
		Host.Frames(5);
		Assert.False(deaths.IsDying());
		k.SendMessage("KillWithEffect", Get<KillKnightOnCrush>(k).squashDeath);
		Assert.True(deaths.IsDying());
		Assert.DoesNotContain(Host.log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void KnightEatenByTheDragonLeavesNoBodyAndRespawnsOnlyOnceSwallowed()
	{
		var k = Level(V(2, 0));
		var dragon = Add<DragonController>(new GameObject("Dragon"));
		// Being eaten leaves no corpse. Space within the first 10 frames does not respawn; after a
		// second it does.
		dragon.StartCoroutine(dragon.EatObject(k.transform));
		Host.Frames(5);
		Host.Tap(KeyCode.Space);
		Host.Frames(5);
		Assert.True(Get<KnightDeaths>(k).IsDying());
		Assert.Equal(0, Count("Knight Corpse(Clone)"));
		Host.RunFor(1);
		Host.Tap(KeyCode.Space);
		Host.Frames(2);
		Assert.False(Get<KnightDeaths>(k).IsDying());
	}

	[Fact]
	public void KilledIntoAnEffectTheKnightsWeaponScattersAsTheEffectSays()
	{
		var k = Level(V(2, 0));
		GameObject effect = Host.MakePrefab(() => new GameObject("Burn", typeof(DeathEffect)));
		DeathEffect settings = (DeathEffect)effect.GetComponent(typeof(DeathEffect));
		// With zero drop velocity and spin and a 0.5 s delay, the weapon is loose with no
		// rigidbody right after the death. Once the delay passes, it gets one with no spin and no
		// sideways speed.
		settings.dropVelocity = settings.dropSpin = 0;
		settings.timeToDrop = 0.5f;
		// The zone is at the knight's x 2, so the furnace catches him within the 10 frames.
		var furnace = Add<FurnaceController>(Zone(V(2, 1), 1));
		furnace.deathEffect = effect;
		furnace.triggeredObjects = new GameObject[0];
		Host.Frames(10);
		Transform weapon = GameObject.Find("Weapon_SwordBase(Clone)").transform;
		Assert.Null(weapon.parent);
		Assert.False(weapon.rigidbody);
		Host.RunFor(0.5f);
		Assert.Equal(Vector3.zero, weapon.rigidbody.angularVelocity);
		Assert.Equal(0, weapon.rigidbody.velocity.x);
	}
}
