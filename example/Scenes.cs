// The host's part: the game's scenes and prefabs, built in code from the game's own components as the
// scene files held them. 0 the title, 1 to 3 small levels, each with the death counter in its exit
// area; 3, the last, is the credits level, whose completion ends the game.
using System;
using System.Collections;
using UnityEngine;

public static class Scenes {
	const int KnightLayer = 8, IgnoreRaycast = 2, FlameLayer = 9;
	static GameObject corpse, puff, squash, numberPrefab, inputSet, projectile;

	/// <summary>
	/// Call before Host.LoadScene. Prefabs are built here straight away, outside any scene, but
	/// each scene is only stored as a delegate that the host runs when that index loads. puff must
	/// be assigned before projectile is built, because Projectile reads it.
	/// </summary>
	public static void Register() {
		// The project's physics settings: flames pass through each other.
		Physics.IgnoreLayerCollision(FlameLayer, FlameLayer);
		// These are registered by path, so Resources.Load with that path returns the prefab; the
		// host checks its prefabs before any file.
		Host.RegisterPrefab("KnightSkins/KnightBase", () => Parts(new GameObject("KnightBase")));
		Host.RegisterPrefab("Weapons/Weapon_SwordBase", () => Weapon("Weapon_SwordBase"));
		puff = Host.MakePrefab(() => Effect("Dust Puff"));
		// The squash effect is a particle effect plus a DeathEffect script. The same prefab goes
		// to KillKnightOnCrush and to the crusher's kill edge.
		squash = Host.MakePrefab(() => { GameObject go = Effect("Squash Death"); Add<DeathEffect>(go); return go; });
		corpse = Host.MakePrefab(Corpse);
		numberPrefab = Host.MakePrefab(Number);
		inputSet = Host.MakePrefab(InputSet);
		projectile = Host.MakePrefab(Projectile);
		// The indices run from 0 to 3, so the host's scene count, which is the highest index plus
		// one, comes to 4.
		Host.RegisterScene(0, "Title", Title);
		Host.RegisterScene(1, "Level1", () => {
			// The ground runs from x -20 to 30, and the wall at x 23 closes off the right side.
			// The pit spans x -50 to -10 at y -8, so it catches a fall off the left edge.
			Level(20);
			// The spike stands 8 units right of the spawn, between it and the exit at x 20.
			Spike(new Vector3(8, 0, 0));
			Trigger("Pit", new Vector3(-30, -8, 0), new Vector3(40, 2, 4), typeof(DeathNoBodyTrigger));
		});
		Host.RegisterScene(2, "Level2", () => {
			Level(14);
			Crusher(new Vector3(-8, 8, 0));
			// Trigger returns the object itself, so the AudioSource is added beside the
			// DeathLeaveBodyTrigger. The fire pit spans x -15 to -13, left of the spawn.
			Trigger("Fire Pit", new Vector3(-14, 0.5f, 0), new Vector3(2, 1, 4), typeof(DeathLeaveBodyTrigger)).AddComponent(typeof(AudioSource));
			// This pit spans x -30 to 30, which covers both ends of the ground (x -20 to 30).
			Trigger("Pit", new Vector3(0, -8, 0), new Vector3(60, 2, 4), typeof(DeathNoBodyTrigger));
		});
		// Credits is the bare shared level, with its exit at x 10.
		Host.RegisterScene(3, "Credits", () => Level(10));
	}

	// Helpers -------------------------------------------------------------------------------------
	static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }

	/// <summary>
	/// The parent is set before the local position. The parent setter keeps the world position, so
	/// setting localPosition first would leave a different local offset once the parent was
	/// attached. A child starts on its parent's layer; callers that want another layer set it after
	/// this returns.
	/// </summary>
	static GameObject Obj(string name, Vector3 localPos, Transform parent = null) {
		GameObject go = new GameObject(name);
		if (parent) {
			go.transform.parent = parent;
			go.layer = parent.gameObject.layer;
		}
		go.transform.localPosition = localPos;
		return go;
	}

	/// <summary>
	/// Each renderer gets a new material of its own, named after the object, so no two objects
	/// share one.
	/// </summary>
	static T Visible<T>(GameObject go) where T : Renderer {
		T r = Add<T>(go);
		r.sharedMaterial = new Material(go.name);
		return r;
	}

	// A solid block on the Default layer, the one the knight stands on.
	static GameObject Box(string name, Vector3 pos, Vector3 size) {
		GameObject go = Obj(name, pos);
		Add<BoxCollider>(go).size = size;
		// The drawn mesh takes the collider's size, so what the knight stands on matches what is
		// shown.
		Visible<MeshRenderer>(go).meshSize = size;
		return go;
	}

	// A trigger volume, kept out of the knight's ground casts.
	static GameObject Trigger(string name, Vector3 pos, Vector3 size, Type script) {
		GameObject go = Obj(name, pos);
		go.layer = IgnoreRaycast;
		BoxCollider c = Add<BoxCollider>(go);
		c.size = size;
		c.isTrigger = true;
		// The script is attached by Type once the collider is a trigger. Callers that need the
		// script back fetch it with GetComponent, as Level does with LevelExit.
		go.AddComponent(script);
		return go;
	}

	static GameObject Effect(string name) {
		GameObject go = new GameObject(name);
		Add<ParticleSystem>(go);
		return go;
	}

	/// <summary>
	/// Every scene gets this same camera. Its LevelOpening looks for the knight half a second in;
	/// on the title, where nothing is tagged Player, it does nothing.
	/// </summary>
	static GameObject Camera(Vector3 pos) {
		GameObject cam = Obj("Main Camera", pos);
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		Add<CameraScrolling>(cam);
		Add<AudioListener>(cam);
		Add<LevelOpening>(cam);
		// A superSize of 1 keeps screenshots at the screen's own size.
		Add<TakeScreenshot>(cam).superSize = 1;
		return cam;
	}

	// The skinned parts a knight body wears, named for KnightSwapping's part names.
	static GameObject Parts(GameObject root) {
		// Each part is created as a child of root, so it takes root's layer at creation.
		foreach (string part in new[] { "KnightHead", "KnightArms", "KnightBody", "KnightLegs" })
			Visible<SkinnedMeshRenderer>(Obj(part, Vector3.zero, root.transform));
		return root;
	}

	/// <summary>
	/// A sword prefab whose box, 0.2 by 1.2 by 0.2, starts disabled.
	/// </summary>
	static GameObject Weapon(string name) {
		GameObject go = new GameObject(name);
		Visible<MeshRenderer>(go);
		BoxCollider c = Add<BoxCollider>(go);
		c.size = new Vector3(0.2f, 1.2f, 0.2f);
		c.enabled = false;
		return go;
	}

	/// <summary>
	/// The box is centred at y 0.5 with a height of 1, so it spans y 0 to 1 and rests on its
	/// origin. freezableBodies lists the corpse's own Rigidbody, and a KnightBiped child wears the
	/// same parts as the live knight.
	/// </summary>
	static GameObject Corpse() {
		GameObject go = new GameObject("Knight Corpse");
		Rigidbody rb = Add<Rigidbody>(go);
		BoxCollider c = Add<BoxCollider>(go);
		c.center = new Vector3(0, 0.5f, 0);
		c.size = new Vector3(1.6f, 1, 1);
		CorpseController cc = Add<CorpseController>(go);
		cc.freezableBodies = new[] { rb };
		Parts(Obj("KnightBiped", Vector3.zero, go.transform));
		Obj("ClingPoint", new Vector3(0, 1, 0), go.transform);
		// The part that joins an electric network once the body is electrocuted.
		Add<ElectricConductor>(Obj("Platform", new Vector3(0, 0.5f, 0), go.transform)).enabled = false;
		return go;
	}

	static GameObject Number() {
		GameObject go = new GameObject("Counter Number");
		Visible<MeshRenderer>(go);
		Add<CounterNumber>(go);
		return go;
	}

	/// <summary>
	/// Flames sit on FlameLayer, which Register makes ignore itself, so flames never collide with
	/// one another. deathEffect reads puff, so puff must already be built.
	/// </summary>
	static GameObject Projectile() {
		GameObject go = new GameObject("Flame");
		go.layer = FlameLayer;
		FlamethrowerProjectileController p = Add<FlamethrowerProjectileController>(go);
		go.rigidbody.useGravity = false;
		p.deathEffect = puff;
		return go;
	}

	// Title ---------------------------------------------------------------------------------------
	static void Title() {
		// The title uses the same camera position and GUI as the levels, on a floor 30 wide whose
		// top is at y 0.
		Camera(new Vector3(0, 3, -15));
		Gui();
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(30, 1, 4));

		IntroEventScript intro = Add<IntroEventScript>(Obj("Intro", Vector3.zero));
		// The two knights stand at x -3 and 3, and the body spawns 10 units above the point midway
		// between them.
		intro.knight1 = Obj("Knight 1", new Vector3(-3, 0, 0)).transform;
		intro.knight2 = Obj("Knight 2", new Vector3(3, 0, 0)).transform;
		Add<Animator>(intro.knight1.gameObject);
		Add<Animator>(intro.knight2.gameObject);
		intro.bodySpawn = Obj("Body Spawn", new Vector3(0, 10, 0)).transform;
		intro.bodyPrefab = corpse.transform;
		intro.dust = puff.transform;
		intro.dustTarget = Obj("Dust Target", Vector3.zero).transform;

		GameObject text = Banner("Title Text", new Vector3(0, 5, 0));
		Add<TextMesh>(text).text = "Title";
		intro.text = text.transform;

		GameObject thrower = Obj("Flamethrower", new Vector3(-8, 2, 0));
		// A yaw of 90 turns the thrower's forward axis from +z to +x, so from x -8 it faces the
		// knights.
		thrower.transform.rotation = Quaternion.Euler(0, 90, 0);
		FlamethrowerController flames = Add<FlamethrowerController>(thrower);
		flames.startAsStopped = true;
		flames.projectile = projectile.transform;
		flames.particlePlane = Obj("Particle Plane", Vector3.zero, thrower.transform);
		flames.objectsEnabledWhileFiring = new Transform[0];
		flames.objectsEnabledWhileIdle = new Transform[0];
		intro.flamethrower = thrower.transform;
	}

	// GUI: the start, pause, victory and options menus, each button named for its label ----------
	static GameObject Menu(string name, Transform parent, params object[] buttons) {
		// buttons alternates a label string and a script Type (or null) and is read in pairs, so
		// its length must be even.
		GameObject menu = Obj(name, Vector3.zero, parent);
		for (int i = 0; i < buttons.Length; i += 2)
			Button((string)buttons[i], menu.transform, (Type)buttons[i + 1]);
		// The menu is hidden before the scene's Awake pass, which skips inactive objects. Its
		// buttons therefore get no Awake or OnEnable until the menu is shown.
		menu.SetActive(false);
		return menu;
	}

	static GameObject Button(string name, Transform menu, Type script) {
		GameObject b = Obj(name, Vector3.zero, menu);
		// The label text equals the object's name, and Options relies on that name when it finds
		// its tabs.
		Add<UILabel>(b).text = name;
		Add<UIButtonKeys>(b);
		if (script != null)
			b.AddComponent(script);
		return b;
	}

	/// <summary>
	/// Each scene builds its own GUI root, and all four menus are handed to GUIController hidden.
	/// </summary>
	static void Gui() {
		GameObject root = Obj("GUI", Vector3.zero);
		GUIController gui = Add<GUIController>(root);
		gui.startMenuRaw = Menu("Start Menu", root.transform, "Play", typeof(GUINextLevel), "Options", typeof(GUIOptions), "Level Select", typeof(GUILevelSelect), "Quit", typeof(GUIQuit));
		gui.pauseMenuRaw = Menu("Pause Menu", root.transform, "Resume", typeof(GUIResume), "Restart", typeof(GUIRestartLevel), "Main Menu", typeof(GUIMainMenu), "Quit", typeof(GUIQuit));
		gui.victoryMenuRaw = Menu("Victory Menu", root.transform, "Next Level", typeof(GUINextLevel), "Restart", typeof(GUIRestartLevel), "Main Menu", typeof(GUIMainMenu));
		gui.optionsMenuRaw = Options(root.transform);
	}

	static GameObject Options(Transform parent) {
		GameObject options = Menu("Options Menu", parent, "Controls", typeof(GUIControls), "Video", typeof(GUIVideo), "Audio", typeof(GUIAudio), "Return", typeof(GUIReturn));
		GUIOptionsMenu tabs = Add<GUIOptionsMenu>(options);
		// Find matches the names Button gave from the labels. If a label above is renamed, Find
		// returns null and .gameObject throws.
		tabs.controlsObject = options.transform.Find("Controls").gameObject;
		tabs.videoObject = options.transform.Find("Video").gameObject;
		tabs.audioObject = options.transform.Find("Audio").gameObject;
		tabs.returnButton = options.transform.Find("Return").gameObject;
		foreach (GameObject tab in new[] { tabs.controlsObject, tabs.videoObject, tabs.audioObject })
			Add<UIImageButton>(tab);

		tabs.controlsMenu = Obj("Controls Menu", Vector3.zero, options.transform);
		// The controls tab is given the tab and return buttons, a Defaults button whose
		// GUIControlsReset keyList points at this menu, and the Input Set row prefab.
		GUIControlsCreation rows = Add<GUIControlsCreation>(tabs.controlsMenu);
		rows.controlsButton = tabs.controlsObject;
		rows.returnButton = tabs.returnButton;
		rows.defaultsButton = Button("Defaults", tabs.controlsMenu.transform, typeof(GUIControlsReset));
		((GUIControlsReset)rows.defaultsButton.GetComponent(typeof(GUIControlsReset))).keyList = tabs.controlsMenu.transform;
		rows.inputSet = inputSet;

		tabs.videoMenu = Obj("Video Menu", Vector3.zero, options.transform);
		// Button returns the object, and .gameObject leads back to it, so the popup list and its
		// settings script sit on the same button.
		Add<UIPopupList>(Button("Resolution", tabs.videoMenu.transform, null)).gameObject.AddComponent(typeof(GUIResolutions));
		Add<UIPopupList>(Button("Quality", tabs.videoMenu.transform, null)).gameObject.AddComponent(typeof(GUIQualitySettings));
		GameObject fullscreen = Button("Fullscreen", tabs.videoMenu.transform, null);
		Add<UICheckbox>(fullscreen);
		Add<GUIFullscreen>(fullscreen);
		// lastButton is the menu's final control: Fullscreen here, Volume in the audio menu.
		Add<GUIExternalNavigation>(tabs.videoMenu).lastButton = fullscreen;

		tabs.audioMenu = Obj("Audio Menu", Vector3.zero, options.transform);
		// The volume control's label is a sibling button created just after it in the audio menu.
		GameObject volume = Button("Volume", tabs.audioMenu.transform, typeof(GUIAudioControl));
		((GUIAudioControl)volume.GetComponent(typeof(GUIAudioControl))).label = Button("Volume Label", tabs.audioMenu.transform, null);
		Add<GUIExternalNavigation>(tabs.audioMenu).lastButton = volume;
		return options;
	}

	// One row of the controls list: the action's name and its two keys, each key a rebinding button.
	static GameObject InputSet() {
		GameObject row = new GameObject("Input Set");
		GUIInputSet set = Add<GUIInputSet>(row);
		set.label = Button("Label", row.transform, null);
		set.primary = Button("Primary", row.transform, typeof(GUISetKey));
		// Only the primary button gets primaryKey set; Secondary keeps the field's default.
		set.secondary = Button("Secondary", row.transform, typeof(GUISetKey));
		((GUISetKey)set.primary.GetComponent(typeof(GUISetKey))).primaryKey = true;
		return row;
	}

	// Levels ---------------------------------------------------------------------------------------
	static void Level(float exitX) {
		// Every level uses this same layout; only the exit's x changes.
		Camera(new Vector3(0, 3, -15));
		Gui();
		Add<LevelAttributes>(Obj("Level Attributes", Vector3.zero));
		// The ground is centred at x 5 and is 50 wide, so it spans x -20 to 30 with its top at y
		// 0.
		Box("Ground", new Vector3(5, -0.5f, 0), new Vector3(50, 1, 4));
		// The wall stands 3 past the exit. For exitX 20 it sits at 23 with its face at 22.5, so
		// the knight cannot run past the exit. The exit trigger covers x 19.5 to 20.5 and y 0 to
		// 2, and its counter floats at y 5 above it.
		Box("Wall", new Vector3(exitX + 3, 3, 0), new Vector3(1, 6, 4));
		((LevelExit)Trigger("Level Exit", new Vector3(exitX, 1, 0), new Vector3(1, 2, 4), typeof(LevelExit))
			.GetComponent(typeof(LevelExit))).counter = Counter(new Vector3(exitX, 5, 0));
		// The name text sits at y 6 with a strike child, and both carry ScrollItem.
		GameObject knightName = Obj("Knight Name", new Vector3(0, 6, 0));
		Add<TextMesh>(knightName);
		Visible<MeshRenderer>(knightName);
		Add<ScrollItem>(knightName);
		GameObject strike = Obj("Name Strike", Vector3.zero, knightName.transform);
		Visible<MeshRenderer>(strike);
		Add<ScrollItem>(strike);
		// The knight is built last, at the spawn point at the origin.
		Knight(Obj("Spawn Point", new Vector3(0, 0, 0)).transform);
	}

	static GameObject Knight(Transform spawn) {
		// The knight's layer is set before its parts are made, so they inherit it. The Player tag
		// is what LevelOpening and LevelExit look for.
		GameObject k = Obj("Knight", spawn.position);
		k.tag = "Player";
		k.layer = KnightLayer;
		Add<AudioSource>(k);
		Add<Animator>(k);
		KnightController control = Add<KnightController>(k);
		control.spawnPoint = spawn;
		control.spawnEffect = puff.transform;
		// Bit 0 is the Default layer, where every Box sits. Triggers on layer 2 and the knight's
		// own layer 8 are left out of the ground casts.
		control.groundedCastMask = 1 << 0;
		CapsuleCollider capsule = (CapsuleCollider)k.GetComponent(typeof(CapsuleCollider));
		capsule.center = new Vector3(0, 1, 0);

		GameObject biped = Parts(Obj("KnightBiped", Vector3.zero, k.transform));
		Obj("KnightWeaponDummy", new Vector3(0.5f, 1, 0), biped.transform);
		KnightAnimation anim = Add<KnightAnimation>(k);
		anim.leftFoot = Foot("LeftFoot", -0.2f, biped.transform);
		anim.rightFoot = Foot("RightFoot", 0.2f, biped.transform);
		// One puff prefab serves all five foot and movement effects.
		anim.kickoffParticle = anim.skidParticle = anim.footstepParticle = anim.jumpParticle = anim.landingParticle = puff.transform;

		KnightDeaths deaths = (KnightDeaths)k.GetComponent(typeof(KnightDeaths));
		deaths.body = corpse.transform;
		// Only the capsule is listed; the foot spheres are left out.
		deaths.activeColliders = new Collider[] { capsule };
		// A bump into a block's side stays under these; a squeeze by a crusher or a moving platform does not.
		KillKnightOnCrush crush = Add<KillKnightOnCrush>(k);
		crush.squashDeath = squash;
		crush.forceThreshold = 290;
		crush.instaKillThreshold = 600;
		Add<SetCharacterSkin>(k);
		return k;
	}

	static Transform Foot(string name, float x, Transform biped) {
		// The feet sit 0.2 either side of centre and 0.1 up. With a radius of 0.2 each trigger
		// sphere reaches from y -0.1 to 0.3, below the ground's top at y 0.
		GameObject foot = Obj(name, new Vector3(x, 0.1f, 0), biped);
		Add<KnightFootStep>(foot);
		SphereCollider sphere = (SphereCollider)foot.GetComponent(typeof(SphereCollider));
		sphere.radius = 0.2f;
		sphere.isTrigger = true;
		return foot.transform;
	}

	static void Spike(Vector3 pos) {
		// The spike is on layer 2, out of the ground casts. Its body is kinematic and its collider
		// is a trigger centred 0.5 up.
		GameObject spike = Obj("Retractable Spike", pos);
		spike.layer = IgnoreRaycast;
		Add<RetractableSpike>(spike);
		Add<Animator>(spike);
		spike.rigidbody.isKinematic = true;
		BoxCollider c = (BoxCollider)spike.collider;
		c.center = new Vector3(0, 0.5f, 0);
		c.isTrigger = true;
	}

	/// <summary>
	/// The block starts 1 below the rail. In Level2 the rail is at y 8, so the block sits at y 7
	/// with its bottom at 6.5, and crushDist is 7.
	/// </summary>
	static void Crusher(Vector3 pos) {
		GameObject rail = Obj("Linear Crusher", pos);
		Add<Rigidbody>(rail).isKinematic = true;
		LinearCrusherController crusher = Add<LinearCrusherController>(rail);
		GameObject block = Box("Crusher Block", pos + Vector3.down, new Vector3(2, 1, 2));
		block.tag = "Crusher";
		crusher.crusherObject = Add<Rigidbody>(block);
		crusher.crusherObject.useGravity = false;
		crusher.crusherObject.mass = 10;
		crusher.crushDist = pos.y - 1;
		crusher.maxAccel = 10;
		crusher.style = CrusherStyle.ContinuousInverted;
		crusher.impactEffect = puff.transform;
		// The kill edge is centred 0.6 below the block, so it spans 0.4 to 0.8 below the block's
		// centre and reaches 0.3 past the block's bottom. It starts on the block's Default layer
		// and is moved to layer 2.
		GameObject edge = Obj("Crusher Edge", Vector3.down * 0.6f, block.transform);
		edge.layer = IgnoreRaycast;
		BoxCollider c = Add<BoxCollider>(edge);
		c.size = new Vector3(2, 0.4f, 2);
		c.isTrigger = true;
		LinearCrusherCollisionController kill = Add<LinearCrusherCollisionController>(edge);
		kill.mainLinearCrusherController = crusher;
		kill.squashDeath = squash;
	}

	// The exit's death counter of three wheels, started when the knight reaches the exit -----------
	static GameObject Counter(Vector3 pos) {
		GameObject counter = Obj("Death Counter", pos);
		DeathCounterScript script = Add<DeathCounterScript>(counter);
		script.numberObject = numberPrefab;
		script.digitObjects = new DeathCounterWheelScript[3];
		// The wheels sit at local x 1, 0 and -1, so wheel 0 is the rightmost.
		for (int i = 0; i < script.digitObjects.Length; i++)
			script.digitObjects[i] = Add<DeathCounterWheelScript>(Obj("Wheel " + i, new Vector3(1 - i, 0, 0), counter.transform));
		// The three banners sit 2 below, 2 above and 4 above the counter.
		script.finishedObjects = new[] { Banner("Finished Banner", pos + new Vector3(0, -2, 0)) };
		script.parObjects = new[] { Banner("Par Banner", pos + new Vector3(0, 2, 0)) };
		script.overrunObjects = new[] { Banner("Overrun Banner", pos + new Vector3(0, 4, 0)) };
		return counter;
	}

	// A banner that grows on InputOn.
	static GameObject Banner(string name, Vector3 pos) {
		GameObject banner = Obj(name, pos);
		Visible<MeshRenderer>(banner);
		InterpolateScale grow = Add<InterpolateScale>(banner);
		// The linear curve grows the scale evenly from 0 to 1. Because startImmediately is off,
		// each banner waits to be told to grow.
		grow.interpolationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		grow.startImmediately = false;
		grow.scaleMagnitude = 1;
		return banner;
	}
}

// No game script brings the knight in at a level's start or completes a level: the scene files did
// that. These two stand in for that wiring, calling the game's own KnightController, MainController and
// the exit's DeathCounterScript.
public class LevelOpening : MonoBehaviour {
	/// <summary>
	/// The host runs an IEnumerator Start as a coroutine; the wait is 25 frames at a frameTime of
	/// 0.02. SendMessage requires a receiver, so a Player object without CameraFocused logs an
	/// error.
	/// </summary>
	IEnumerator Start() {
		yield return new WaitForSeconds(0.5f);
		GameObject knight = GameObject.FindWithTag("Player");
		if (knight)
			knight.SendMessage("CameraFocused");
	}
}

public class LevelExit : MonoBehaviour {
	public GameObject counter;
	/// <summary>
	/// This is set on the first Player entry, so the level completes only once however often the
	/// trigger is entered again.
	/// </summary>
	bool reached;

	/// <summary>
	/// The steps run in order: the completion coroutine is started on MainController's instance,
	/// then the victory menu is shown, then InputOn goes to the counter that Level linked to this
	/// exit.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (reached || !other.CompareTag("Player"))
			return;
		reached = true;
		MainController.GetInstance().StartCoroutine(MainController.LevelComplete());
		MainController.ShowVictoryMenu();
		counter.SendMessage("InputOn");
	}
}
