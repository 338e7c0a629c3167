/*
 * Builds small trap setups in code, advances them frame by frame through Host, and asserts what
 * each trap does to crates, corpses and the knight. Simple traps are built directly. The knight
 * tests first load level 1 with Level, which also adds a MainController, and then walk the knight
 * right into the trap with WalkUntilDead. Prefabs from Host.MakePrefab serve as effect and
 * projectile assets, and the tests find what was spawned by the "(Clone)" suffix on its name. The
 * camera from Cam is made only where a trap sends it a Shake message.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Spike, saw, pusher, magnet, explosive, dragon, collapse, generic trap and ice cubes, on traps the tests build.
public class BuiltTrapTests : GameTest
{
	// Built as a prefab and copied, so the fields are set before Awake runs, as a scene file holds them.
	static GameObject Make(Func<GameObject> build) { return (GameObject)UnityEngine.Object.Instantiate(Host.MakePrefab(build)); }

	/// <summary>
	/// A loose corpse: a box with a Rigidbody, which is listed as its CorpseController's only
	/// freezable body. The tests drop it onto traps that act on corpses.
	/// </summary>
	static GameObject Corpse(Vector3 pos) {
		GameObject go = Box("Corpse", pos, new Vector3(1.6f, 1, 1));
		Rigidbody rb = Add<Rigidbody>(go);
		Add<CorpseController>(go).freezableBodies = new[] { rb };
		return go;
	}

	/// <summary>
	/// Made through Make so that startRetracted is already set when the spike's Awake runs. The
	/// spike's body is kinematic, so physics does not move it.
	/// </summary>
	static GameObject Spike(bool startRetracted) {
		return Make(() => {
			GameObject s = Box("Spike", new Vector3(0, 0.5f, 0), Vector3.one, true);
			Add<Animator>(s);
			Add<RetractableSpike>(s).startRetracted = startRetracted;
			s.rigidbody.isKinematic = true;
			return s;
		});
	}

	// The main camera, which takes the Shake message.
	static GameObject Cam() {
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		Add<CameraScrolling>(cam);
		return cam;
	}

	/// <summary>
	/// Gives the degrees the saw turns in one frame, as the angle between its right axis before and
	/// after Host.Frame. Vector3.Angle gives 0 to 180 without a sign, so the direction of the turn
	/// is not checked.
	/// </summary>
	static float Spin(GameObject saw) {
		Quaternion before = saw.transform.rotation;
		Host.Frame();
		return Vector3.Angle(before * Vector3.right, saw.transform.rotation * Vector3.right);
	}

	/// <summary>
	/// The corpse falls from y 3 and settles on the retracted spike for 60 frames without being
	/// joined to it. Extending the spike with InputOn must pin the corpse with two HingeJoints and
	/// hold its centre 1.3 to 1.5 above the spike's.
	/// </summary>
	[Fact]
	public void RetractedSpikeImpalesWhatRestsOnItWhenExtended() {
		Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 4));
		GameObject spike = Spike(true);
		GameObject corpse = Corpse(new Vector3(0, 3, 0));
		Host.Frames(60);
		Assert.Empty(corpse.GetComponents(typeof(HingeJoint)));
		spike.SendMessage("InputOn");
		Host.Frames(60);
		Assert.Equal(2, corpse.GetComponents(typeof(HingeJoint)).Length);
		Assert.InRange(corpse.transform.position.y - spike.transform.position.y, 1.3f, 1.5f);
	}

	/// <summary>
	/// At sawSpeed 5 the saw turns 5 degrees a frame once it is up to speed at frame 55. At frame
	/// 25 it turns between 2 and 3 degrees, still easing up. While it spins its collider is a
	/// trigger. InputOn eases it down through the same band to 0 and makes the collider solid.
	/// </summary>
	[Fact]
	public void SawEasesUpToSpeedAndDownWhenSwitched() {
		GameObject saw = Box("Saw", Vector3.zero, Vector3.one);
		Add<SawController>(saw).sawSpeed = 5;
		Host.Frames(25);
		Assert.InRange(Spin(saw), 2f, 3f);
		Host.Frames(30);
		Assert.Equal(5f, Spin(saw), 2);
		Assert.True(saw.collider.isTrigger);
		saw.SendMessage("InputOn");
		Host.Frames(25);
		Assert.InRange(Spin(saw), 2f, 3f);
		Host.Frames(30);
		Assert.Equal(0f, Spin(saw), 2);
		Assert.False(saw.collider.isTrigger);
	}

	/// <summary>
	/// A crate resting on the plate for 40 frames leaves it at y 0, so an ordinary body does not
	/// set the pusher off. A corpse in the same place must wait out the delay, with the plate still
	/// at 0 after 14 frames. Then the stroke lifts the plate to y 2 and throws the corpse above
	/// 2.5.
	/// </summary>
	[Fact]
	public void PusherStrokesAfterItsDelayForACorpseOnly() {
		Pusher pusher = Add<Pusher>(Box("Pusher", Vector3.zero, new Vector3(2, 2, 2), true));
		GameObject plate = Box("Plate", Vector3.zero, new Vector3(2, 0.2f, 2));
		pusher.pusherObject = Add<Rigidbody>(plate);
		pusher.pusherObject.isKinematic = true;
		GameObject crate = Box("Crate", new Vector3(0, 0.6f, 0), Vector3.one);
		Add<Rigidbody>(crate);
		Host.Frames(40);
		Assert.Equal(0f, plate.transform.position.y, 3);
		UnityEngine.Object.Destroy(crate);
		GameObject corpse = Corpse(new Vector3(0, 0.6f, 0));
		Host.Frames(14);
		Assert.Equal(0f, plate.transform.position.y, 3);
		Host.Frames(40);
		Assert.Equal(2f, plate.transform.position.y, 2);
		Assert.True(corpse.transform.position.y > 2.5f);
	}

	/// <summary>
	/// Gravity is off on both bodies, so only the magnet can move them. Iron starting 5 units out
	/// must move inward without reaching the centre, ending between x 0.5 and 4.9 after 25 frames.
	/// Wood, which has no MagneticComponent, stays at x -5.
	/// </summary>
	[Fact]
	public void MagnetPullsOnlyMagneticBodiesInItsField() {
		MagnetController magnet = Add<MagnetController>(Box("Magnet", Vector3.zero, new Vector3(20, 20, 20), true));
		magnet.forceAmount = 10;
		GameObject iron = Box("Iron", new Vector3(5, 0, 0), Vector3.one);
		Add<MagneticComponent>(iron).rigidbody.useGravity = false;
		GameObject wood = Box("Wood", new Vector3(-5, 0, 0), Vector3.one);
		Add<Rigidbody>(wood).useGravity = false;
		Host.Frames(25);
		Assert.InRange(iron.transform.position.x, 0.5f, 4.9f);
		Assert.Equal(-5f, wood.transform.position.x, 3);
	}

	/// <summary>
	/// After Burn the bomb first swells, to a scale of 1.05 to 1.15 at frame 12. By frame 27 it is
	/// destroyed and has spawned Boom(Clone). The object 2 units away is made non-kinematic, thrown
	/// toward +x, and destroyed 60 frames later. The object 8 units away is untouched. Assert.False
	/// on a GameObject relies on Unity turning a destroyed object into false.
	/// </summary>
	[Fact]
	public void ExplosiveGrowsThenBurnsWhatIsNearAndIsDestroyed() {
		Cam();
		GameObject bomb = Box("Bomb", Vector3.zero, Vector3.one);
		ExplosiveController explosive = Add<ExplosiveController>(bomb);
		explosive.explosionEffect = Host.MakePrefab(() => new GameObject("Boom")).transform;
		GameObject near = Box("Near", new Vector3(2, 0, 0), Vector3.one);
		Add<DestructableObject>(near);
		Add<Rigidbody>(near).isKinematic = true;
		GameObject far = Box("Far", new Vector3(8, 0, 0), Vector3.one);
		Add<DestructableObject>(far);
		Add<Rigidbody>(far).isKinematic = true;
		bomb.SendMessage("Burn");
		Host.Frames(12);
		Assert.InRange(bomb.transform.localScale.x, 1.05f, 1.15f);
		Host.Frames(15);
		Assert.False(bomb);
		Assert.NotNull(GameObject.Find("Boom(Clone)"));
		Assert.False(near.rigidbody.isKinematic);
		Assert.True(near.rigidbody.velocity.x > 0);
		Assert.True(far.rigidbody.isKinematic);
		Host.Frames(60);
		Assert.False(near);
		Assert.True(far);
	}

	// Level 1 of the example with a MainController for the key bindings; the knight has spawned.
	static GameObject Level() {
		Scenes.Register();
		Host.LoadScene(1);
		GameObject main = new GameObject("Main Controller");
		Add<AudioSource>(main).clip = SoundUtilities.GetMusic("LGOTrackTrailer");
		Add<MainController>(main);
		Host.Frames(100);
		return GameObject.Find("Knight");
	}

	/// <summary>
	/// An empty transform placed in world space before it is parented, so the parent setter keeps
	/// that world position.
	/// </summary>
	static Transform Point(string name, Vector3 pos, Transform parent = null) {
		Transform t = new GameObject(name).transform;
		t.position = pos;
		t.parent = parent;
		return t;
	}

	/// <summary>
	/// Puts a box 3 units right of the origin, in the knight's walk, and gives it a GenericTrap.
	/// The trap's deathEffect field is private, so it is set through reflection.
	/// </summary>
	static GameObject Trap(GameObject effect) {
		GameObject trap = Box("Trap", new Vector3(3, 1, 0), new Vector3(1, 2, 2));
		typeof(GenericTrap).GetField("deathEffect", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Add<GenericTrap>(trap), effect);
		return trap;
	}

	/// <summary>
	/// Holds the right arrow for at most 60 frames, stopping on the frame the knight starts dying,
	/// then releases it. If the walk never kills him, the assert fails the test here, so the later
	/// asserts always see a dying knight.
	/// </summary>
	static KnightDeaths WalkUntilDead(GameObject knight) {
		KnightDeaths deaths = (KnightDeaths)knight.GetComponent(typeof(KnightDeaths));
		Host.Press(KeyCode.RightArrow);
		for (int i = 0; i < 60 && !deaths.IsDying(); i++)
			Host.Frame();
		Host.Release(KeyCode.RightArrow);
		Assert.True(deaths.IsDying());
		return deaths;
	}

	/// <summary>
	/// When the knight walks into the intro trigger, the dragon flies from x -6 toward the perch.
	/// It is between x -3 and -1.5 after 20 frames, and at the perch with the gem eaten after 70.
	/// Until then the knight is held short of x 0.1 even with the right arrow down. By frame 120 he
	/// has walked past x 1 and the dragon is at the nest.
	/// </summary>
	[Fact]
	public void DragonFliesToTheGemAndEatsItWhileTheKnightIsHeld() {
		GameObject knight = Level();
		GameObject dragon = new GameObject("Dragon");
		dragon.transform.position = new Vector3(-6, 5, 0);
		DragonController dc = Add<DragonController>(dragon);
		dc.flightPoints = new[] { Point("Perch", new Vector3(0, 5, 0)), Point("Nest", new Vector3(6, 8, 0)) };
		GameObject gem = new GameObject("Gem");
		Add<EatableObject>(gem);
		Lvl7Intro intro = Add<Lvl7Intro>(Box("Intro", new Vector3(0, 1, 0), new Vector3(2, 2, 2), true));
		intro.knight = knight.transform;
		intro.dragon = dragon.transform;
		intro.gem = gem.transform;
		Host.Press(KeyCode.RightArrow);
		Host.Frames(20);
		Assert.InRange(dragon.transform.position.x, -3f, -1.5f);
		Host.Frames(50);
		Assert.False(gem);
		Assert.Equal(new Vector3(0, 5, 0), dragon.transform.position);
		Assert.True(knight.transform.position.x < 0.1f);
		Host.Frames(50);
		Assert.True(knight.transform.position.x > 1);
		Assert.Equal(new Vector3(6, 8, 0), dragon.transform.position);
	}

	/// <summary>
	/// The dead knight's body becomes the first child of the spines and is made kinematic, and the
	/// dragon's fireball is already out. Respawning is refused while the fireball exists. Within 30
	/// frames the fireball is gone, the crate is burned loose (no longer kinematic), and Space
	/// respawns the knight.
	/// </summary>
	[Fact]
	public void WeightedDownDragonFiresAtTheKnightAndTheFireballBurnsWhatItHits() {
		GameObject knight = Level();
		Transform dragon = Point("Dragon", new Vector3(4, 0, 0));
		DragonController dc = Add<DragonController>(dragon.gameObject);
		GameObject spines = Box("Spines", new Vector3(3, 1, 0), new Vector3(1, 2, 2));
		spines.transform.parent = dragon;
		Add<DragonSpines>(spines);
		dc.mouth = Point("Mouth", new Vector3(2, 9, 0), dragon);
		dc.attackTarget = knight.transform;
		dc.fireball = Host.MakePrefab(() => {
			GameObject ball = Box("Fireball", Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f), true);
			Add<Rigidbody>(ball).isKinematic = true;
			Add<FireballController>(ball);
			return ball;
		}).transform;
		// Above the knight's end, off the line to the world's origin.
		GameObject crate = Box("Crate", new Vector3(2, 5, 0), Vector3.one);
		Add<Rigidbody>(crate).isKinematic = true;
		Add<DestructableObject>(crate);
		KnightDeaths deaths = WalkUntilDead(knight);
		Transform body = spines.transform.GetChild(0);
		Assert.True(body.GetComponent(typeof(CorpseController)) && body.rigidbody.isKinematic);
		Assert.NotNull(GameObject.Find("Fireball(Clone)"));
		Assert.False(deaths.GetRespawnAllowed());
		Host.Frames(30);
		Assert.Null(GameObject.Find("Fireball(Clone)"));
		Assert.False(crate.rigidbody.isKinematic);
		Assert.True(deaths.GetRespawnAllowed());
		Host.Tap(KeyCode.Space);
		Host.Frames(5);
		Assert.False(deaths.IsDying());
	}

	/// <summary>
	/// Within 5 frames, InputOn must unparent both pieces, send the left one toward -x and the
	/// right one toward +x, and start the Collapse clip.
	/// </summary>
	[Fact]
	public void CollapseFreesAndScattersItsPieces() {
		Cam();
		GameObject ruin = new GameObject("Ruin");
		Lvl7Collapse collapse = Add<Lvl7Collapse>(ruin);
		collapse.explosionForce = 10;
		collapse.explosionRadius = 10;
		Add<Animation>(ruin).clip = new AnimationClip { name = "Collapse" };
		GameObject left = Box("Left", new Vector3(-1, 0, 0), Vector3.one), right = Box("Right", new Vector3(1, 0, 0), Vector3.one);
		foreach (GameObject piece in new[] { left, right }) {
			piece.transform.parent = ruin.transform;
			Add<Rigidbody>(piece).isKinematic = true;
		}
		ruin.SendMessage("InputOn");
		Host.Frames(5);
		Assert.Null(left.transform.parent);
		Assert.True(left.rigidbody.velocity.x < 0 && right.rigidbody.velocity.x > 0);
		Assert.True(ruin.animation.IsPlaying("Collapse"));
	}

	/// <summary>
	/// One frame after the knight dies on the trap, his corpse must be parented under the spawned
	/// Splat(Clone) effect.
	/// </summary>
	[Fact]
	public void GenericTrapKillsTheKnightIntoItsEffect() {
		GameObject knight = Level();
		GameObject effect = Host.MakePrefab(() => { GameObject e = new GameObject("Splat"); Add<DeathEffect>(e); return e; });
		Trap(effect);
		WalkUntilDead(knight);
		Host.Frame();
		Component corpse = (Component)UnityEngine.Object.FindObjectOfType(typeof(CorpseController));
		Assert.Equal("Splat(Clone)", corpse.transform.parent.name);
	}

	/// <summary>
	/// Ten frames after the freeze death, the corpse is inside the ice cube, kinematic with its
	/// collider off, and Freeze(Clone) no longer exists. Burning both cubes (meltTime 0.5) must
	/// destroy them within 30 frames and hand the corpse back to physics: no parent, not kinematic,
	/// collider enabled.
	/// </summary>
	[Fact]
	public void SnapFrozenKnightIsHeldInAnIceCubeThatBurnMelts() {
		GameObject knight = Level();
		GameObject effect = Host.MakePrefab(() => {
			GameObject e = new GameObject("Freeze"), ice = Box("Ice Cube", Vector3.zero, new Vector3(2, 2, 2));
			Add<SnapFreezeObject>(e).iceCube = ice;
			new GameObject("Frost").transform.parent = e.transform;	// frozen in with the body
			Add<Rigidbody>(ice);
			Add<AudioSource>(ice);
			Add<IceCubeController>(ice).meltTime = 0.5f;
			return e;
		});
		Trap(effect);
		WalkUntilDead(knight);
		Host.Frames(10);
		IceCubeController cube = (IceCubeController)UnityEngine.Object.FindObjectOfType(typeof(IceCubeController));
		CorpseController corpse = (CorpseController)cube.GetComponentInChildren(typeof(CorpseController));
		Assert.True(corpse.rigidbody.isKinematic);
		Assert.False(corpse.collider.enabled);
		Assert.Null(GameObject.Find("Freeze(Clone)"));
		// A cube holding no body melts all the same.
		IceCubeController bare = Add<IceCubeController>(new GameObject("Bare Cube", typeof(Rigidbody)));
		bare.meltTime = 0.5f;
		bare.SendMessage("Burn");
		cube.SendMessage("Burn");
		Host.Frames(30);
		Assert.False(cube || bare);
		Assert.Null(corpse.transform.parent);
		Assert.False(corpse.rigidbody.isKinematic);
		Assert.True(corpse.collider.enabled);
	}

	/// <summary>
	/// The camera is at z -10 and the cubes at z 0, 5 and 10, so cube 0 is nearest. The expected
	/// render queues are 3000, 2998 and 2996, stepping down by 2 as the distance grows. Moving cube
	/// 2 to z -5 makes it the nearest, so it takes 3000 and the other two each move one rank down.
	/// </summary>
	[Fact]
	public void RenderOrderManagerDrawsNearerCubesLater() {
		Cam().transform.position = new Vector3(0, 0, -10);
		var cubes = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			cubes[i] = new GameObject("Cube");
			cubes[i].transform.position = new Vector3(0, 0, i * 5);
			MeshRenderer r = Add<MeshRenderer>(cubes[i]);
			r.sharedMaterial = new Material("Ice");
			Add<IceCubeRenderOrder>(cubes[i]).renderingEntries = new[] { new IceCubeRenderingEntry { renderer = r, renderQueueOffset = 1 } };
		}
		Host.Frame();
		Assert.Equal(new[] { 3000, 2998, 2996 }, Array.ConvertAll(cubes, c => c.renderer.material.renderQueue));
		cubes[2].transform.position = new Vector3(0, 0, -5);
		Host.Frame();
		Assert.Equal(new[] { 2998, 2996, 3000 }, Array.ConvertAll(cubes, c => c.renderer.material.renderQueue));
	}
}
