// The host's part: the scenes of shared/scenes.md, built in code with the stand-in's API. Art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builders for the three scenes, run by Engine when a scene loads. Each one creates objects, adds
/// components and sets their fields by hand where the editor would serialize them.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Only stores the builders; none runs until Engine.Begin or a scene load asks for its name.
	/// </summary>
	public static void Register() {
		Engine.AddScene("title", Title);
		Engine.AddScene("demoMain", DemoMain);
		Engine.AddScene("sceneGameOver", GameOver);
	}

	/// <summary>
	/// Components listed here are passed to the GameObject constructor. Parenting happens before
	/// localPosition is set, so the position is relative to the parent, and the local rotation is
	/// reset to identity.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3), params Type[] components) {
		GameObject go = new GameObject(name, components);
		if (parent != null) { go.transform.parent = parent; }
		go.transform.localPosition = position;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}
	// Assets are loaded once: every scene that names a clip gets the same one.
	static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	static AudioClip Clip(string name, float seconds = 0.5f) {
		// The clip is mono at 44100 Hz, so its length in samples is seconds times 44100: 0.5 s
		// gives 22050, and the 0.05 s blip gives 2205. Clips are keyed by name only, so a later
		// call with a different length gets the first clip unchanged.
		if (!clips.ContainsKey(name)) { clips[name] = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
		return clips[name];
	}
	/// <summary>
	/// The result keeps the order of the names, so element i is the clip for the i-th name.
	/// </summary>
	static AudioClip[] Clips(params string[] names) { return Array.ConvertAll(names, n => Clip(n)); }

	/// <summary>
	/// Each call makes a new root named "BGM". loopPoint is stored as given, in samples, so Title's
	/// 44100 * 5 lies five seconds into its 20 s clip.
	/// </summary>
	static void Music(string bgm, float seconds, int loopPoint) {
		MusicInit mi = Make("BGM").AddComponent<MusicInit>();
		mi.bgm = Clip(bgm, seconds);
		mi.loopPoint = loopPoint;
	}
	static void MainCamera(Transform parent = null, Vector3 position = default(Vector3)) {
		// The "MainCamera" tag is what Unity's Camera.main looks up.
		Make("Main Camera", parent, position, typeof(Camera)).tag = "MainCamera";
	}

	// Persistent managers: each its own root, kept across loads by DontDestroyOnLoad.
	static void Persistent() {
		// The mixer is built with four named parameters for the music, effects, pause and voice
		// volumes.
		Make("GameManager").AddComponent<GameManager>().mixer = new AudioMixer("bgmVol", "sfxVol", "pauseVol", "voxVol");
		Make("Fader").AddComponent<Fader>().fadeTexture = new Texture2D(1, 1);
		Make("SceneHandler").AddComponent<SceneHandler>();
		Make("Music", null, default(Vector3), typeof(AudioSource)).AddComponent<Music>();
		Make("CameraRez").AddComponent<CameraRez>();
		Make("FPS", null, default(Vector3), typeof(GUIText)).AddComponent<FPS>();
	}

	static void Title() {
		// Only Title calls Persistent, so demoMain and sceneGameOver have these managers only if
		// they were carried over from an earlier title load.
		Persistent();
		MainCamera();
		Transform canvas = Make("Canvas", null, default(Vector3), typeof(RectTransform)).transform;
		Image controls = Make("Controls", canvas, default(Vector3), typeof(RectTransform)).AddComponent<Image>();
		// The controls image starts fully transparent.
		controls.color = Color.clear;
		GameObject title = Make("Title", null, default(Vector3), typeof(InputController), typeof(AudioSource));
		TitleDemo demo = title.AddComponent<TitleDemo>();
		demo.controls = controls;
		// TitleDemo receives its four effects in this order.
		demo.sfx = Clips("title select", "controls show", "controls hide", "title start");
		demo.mat = new[] { new Material() };
		Music("title", 20f, 44100 * 5);
	}

	/// <summary>
	/// setup runs right after AddComponent, while the builder is still running. LoadNow activates
	/// the scene's objects only after the whole builder returns.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> setup = null) where T : Component {
		T c = go.AddComponent<T>();
		if (setup != null) { setup(c); }
		return c;
	}
	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false) {
		return Add<BoxCollider>(go, b => { b.center = center; b.size = size; b.isTrigger = trigger; });
	}
	static SphereCollider Sphere(GameObject go, float radius, Vector3 center = default(Vector3)) {
		// Spheres made here are always triggers, while Box makes solid colliders unless trigger is
		// set.
		return Add<SphereCollider>(go, s => { s.radius = radius; s.center = center; s.isTrigger = true; });
	}
	/// <summary>
	/// Without a wall argument, the wall side defaults to SameAsSurface.
	/// </summary>
	static TerrainType Terrain(GameObject go, TerrainType.Surface type, TerrainType.Surface wall = TerrainType.Surface.SameAsSurface) {
		return Add<TerrainType>(go, t => { t.myType = type; t.myWall = wall; });
	}
	/// <summary>
	/// Makes a 1x1 blank texture with its pivot at the centre; each call creates a new texture.
	/// </summary>
	static Sprite Blank() { return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)); }
	static Sprite[] Blanks(int n) { Sprite[] s = new Sprite[n]; for (int i = 0; i < n; i++) { s[i] = Blank(); } return s; }
	static ObjectPool Pool(GameObject go, GameObject prefab, int count, bool expandable = false) {
		// The pool list starts as count null entries, so count 4 gives [null, null, null, null].
		// prefab and expandable are set alongside it.
		return Add<ObjectPool>(go, p => { p.prefab = prefab; p.pool = new List<GameObject>(new GameObject[count]); p.expandable = expandable; });
	}
	/// <summary>
	/// Each tuple becomes one animation event at its time, calling the named function with the int
	/// as its parameter.
	/// </summary>
	static AnimationClip AnimClip(string name, float length, params (float time, string function, int arg)[] events) {
		AnimationClip clip = new AnimationClip { name = name, length = length };
		foreach (var e in events) { clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.function, intParameter = e.arg }); }
		return clip;
	}
	/// <summary>
	/// The RectTransform is given at construction, so the UI component goes on an object that
	/// already has one.
	/// </summary>
	static T Ui<T>(string name, Transform parent) where T : Component {
		return Make(name, parent, default(Vector3), typeof(RectTransform)).AddComponent<T>();
	}

	/// <summary>
	/// Order matters: the canvas UI comes first because PlayerRig needs the pause menu and
	/// CameraRig the text box. The camera rig must exist before playerDir is looked up by its
	/// child's name. Unlike Title, this builder makes no persistent managers.
	/// </summary>
	static void DemoMain() {
		GameObject canvas = Make("Canvas", null, default(Vector3), typeof(RectTransform));
		Hud(canvas.transform);
		TextBox textBox = TextBoxUi(canvas.transform);
		GameObject pauseMenu = PauseMenuUi(canvas.transform);
		Player player = PlayerRig(pauseMenu);
		player.playerCam = CameraRig(textBox);
		player.playerDir = player.playerCam.transform.Find("Player Direction");
		Pools();
		World();
		Enemies();
		Music("stage", 30f, 44100 * 8);
	}

	static Player PlayerRig(GameObject pauseMenu) {
		GameObject p = Make("Player", null, Vector3.zero, typeof(InputController), typeof(AudioSource));
		p.tag = "Player";
		// Putting the centre at half the height, 2.5 of 5, places the capsule's bottom at the
		// player's origin.
		Add<CharacterController>(p, c => { c.center = new Vector3(0, 2.5f, 0); c.height = 5; c.radius = 1; });
		FacialExpression face = Add<FacialExpression>(p, f => { f.matMouth = new Material { name = "mouth" }; f.matEyes = new Material { name = "eyes" }; });
		Player player = p.AddComponent<Player>();

		// The cane sits 2 units ahead at height 2.5, and its trigger capsule starts disabled.
		GameObject cane = Make("Cane", p.transform, new Vector3(0, 2.5f, 2));
		cane.AddComponent<AudioSource>().clip = Clip("cane hit");
		CapsuleCollider caneCollider = Add<CapsuleCollider>(cane, c => { c.radius = 1; c.height = 3; c.isTrigger = true; c.enabled = false; });
		// Six hit sounds in the same surface order as sfxFootstep below: normal, grass, sand,
		// water, metal, wood. hits starts as an empty list.
		PlayerCane playerCane = Add<PlayerCane>(cane, c => { c.sfxHit = Clips("hit normal", "hit grass", "hit sand", "hit water", "hit metal", "hit wood"); c.hits = new List<int>(); });
		// Built inside Engine.Prefab, so the particle template belongs to no scene and never runs.
		// The pool on the cane starts with two and may grow.
		Pool(cane, Engine.Prefab(() => {
			GameObject particle = new GameObject("Particle");
			particle.AddComponent<Particle>();
			Make("Dust", particle.transform, default(Vector3), typeof(ParticleSystem));
			Make("Spark", particle.transform, default(Vector3), typeof(ParticleSystem));
			return particle;
		}), 2, true);

		GameObject model = Make("Model", p.transform, default(Vector3), typeof(AudioSource));
		model.AddComponent<AudioSource>().clip = Clip("swing whoosh");
		Animator animator = model.AddComponent<Animator>();
		for (int n = 1; n <= 3; n++) {
			// Three attack clips of 0.5 s each. Each calls ColliderCtrl with its attack number at
			// 0.1 s and with 0 at 0.35 s, so attack2 sends 2 and then 0.
			animator.AddState(AnimClip("attack" + n, 0.5f, (0.1f, "ColliderCtrl", n), (0.35f, "ColliderCtrl", 0)), 1, "attack", n);
		}
		MeshRenderer body = model.AddComponent<MeshRenderer>();
		GameObject[] swings = new GameObject[3];
		// Swing1 to Swing3 start inactive.
		for (int i = 0; i < 3; i++) {
			swings[i] = Make("Swing" + (i + 1), model.transform);
			swings[i].SetActive(false);
		}
		// PlayerCaneCollider sits on Model, the same object as the Animator, and is wired to the
		// cane's collider, the PlayerCane, the three swing objects and the face.
		player.playerCaneCollider = Add<PlayerCaneCollider>(model, c => {
			c.sfxCaneSwing = Clips("swing1", "swing2", "swing3"); c.caneCollider = caneCollider; c.playerCane = playerCane;
			c.caneSwingPar = swings; c.face = face;
		});

		Make("Head", p.transform, new Vector3(0, 5, 0)).AddComponent<PlayerHead>();
		// Head is found again by name to give it a 0.5 trigger sphere.
		Sphere(p.transform.Find("Head").gameObject, 0.5f);
		GameObject foot = Make("Foot", p.transform, Vector3.zero, typeof(AudioSource));
		Sphere(foot, 0.5f);
		Add<FootstepSound>(foot, f => { f.player = player; f.playerTrans = p.transform; });
		Make("LookPoint", p.transform, new Vector3(0, 4, 2));
		// The chained assignment puts cane, foot and head on Ignore Raycast, the built-in layer
		// that raycasts skip by default.
		cane.layer = foot.layer = p.transform.Find("Head").gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

		player.sfx = Clips("jump", "hurt", "knocked down", "hit the ground");
		// Six step sounds, in the same surface order as the cane's hit sounds.
		player.sfxFootstep = Clips("step normal", "step grass", "step sand", "step water", "step metal", "step wood");
		// Only the body renderer is listed.
		player.rend = new Renderer[] { body };
		player.caneCollider = caneCollider;
		player.bodyMat = new Material { name = "body" };
		player.pauseMenu = pauseMenu;
		return player;
	}

	static PlayerCamera CameraRig(TextBox textBox) {
		// The rig stands 7 units up with its own InputController. DemoMain finds "Player
		// Direction" under it by name, so that child's name must not change.
		GameObject rig = Make("Camera", null, new Vector3(0, 7, 0), typeof(InputController));
		PlayerCamera cam = Add<PlayerCamera>(rig, c => c.textBox = new[] { textBox });
		Make("Player Direction", rig.transform);
		// Two side points, 2 units to the left and right of the rig.
		Make("WallCastL", rig.transform, new Vector3(-2, 0, 0));
		Make("WallCastR", rig.transform, new Vector3(2, 0, 0));
		MainCamera(rig.transform, new Vector3(0, 0, -13));
		// The camera sits 13 units behind the rig and is pitched 5 degrees about x, tilting its
		// view slightly down.
		rig.transform.Find("Main Camera").localRotation = Quaternion.Euler(5, 0, 0);
		return cam;
	}

	static void Hud(Transform canvas) {
		// The three AudioSources come from the constructor and are filled by index with the
		// spotted, energy pickup and zenny pickup clips.
		GameObject bar = Make("EnergyBar", canvas, default(Vector3), typeof(RectTransform), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
		AudioSource[] sounds = bar.GetComponents<AudioSource>();
		sounds[0].clip = Clip("spotted"); sounds[1].clip = Clip("energy pickup"); sounds[2].clip = Clip("zenny pickup");
		bar.AddComponent<HUDEnergy>();
		foreach (string part in new[] { "EnergyBack", "Energy", "BarTop" }) { Make(part, bar.transform, default(Vector3), typeof(RectTransform)); }
		// The Spotted indicator starts transparent.
		Ui<Image>("Spotted", bar.transform).color = Color.clear;
	}

	static TextBox TextBoxUi(Transform canvas) {
		GameObject box = Make("TextBox", canvas, default(Vector3), typeof(RectTransform), typeof(InputController));
		box.AddComponent<AudioSource>().clip = Clip("blip", 0.05f);
		// Alpha 0 hides the box at load. The TextBox component is added last, after its Text child
		// exists.
		box.AddComponent<CanvasGroup>().alpha = 0;
		Ui<Text>("Text", box.transform);
		return box.AddComponent<TextBox>();
	}

	static GameObject PauseMenuUi(Transform canvas) {
		GameObject menu = Make("PauseMenu", canvas, default(Vector3), typeof(RectTransform), typeof(InputController));
		// PauseMenu's tabs and tabContents must already hold at least five slots each; this
		// builder only fills them.
		PauseMenu pm = menu.AddComponent<PauseMenu>();
		Transform t = menu.transform;
		pm.aS = menu.AddComponent<AudioSource>();
		pm.sfx = Clips("menu move", "menu on", "menu off");
		pm.bgScroll = Ui<RawImage>("Background", t);
		pm.energyBack = Make("EnergyBack", t, default(Vector3), typeof(RectTransform)).transform as RectTransform;
		pm.energyFront = Make("Energy", t, default(Vector3), typeof(RectTransform)).transform as RectTransform;
		pm.ebTop = Make("BarTop", t, default(Vector3), typeof(RectTransform)).transform as RectTransform;
		pm.labelTime = Ui<Text>("Time", t);
		pm.labelZenny = Ui<Text>("Zenny", t);
		pm.info = Ui<Text>("Info", t);
		// Five tabs, each an Image with a Title image under it.
		for (int i = 0; i < 5; i++) {
			pm.tabs[i] = Ui<Image>("Tab" + i, t);
			Ui<Image>("Title", pm.tabs[i].transform);
		}
		pm.tabTitleSprites = Blanks(10);
		// Content names match the tabs by index. Index 4, Options, receives the settings texts and
		// the three volume sliders below.
		string[] contents = { "Equip", "Key", "Normal", "Map", "Options" };
		for (int i = 0; i < 5; i++) {
			pm.tabContents[i] = Make(contents[i], t, default(Vector3), typeof(RectTransform));
			// Every tab's content starts hidden.
			pm.tabContents[i].SetActive(false);
		}
		Transform options = pm.tabContents[4].transform;
		pm.cameraText = Ui<Text>("Camera", options);
		pm.mouseText = Ui<Text>("Mouse", options);
		pm.screenText = Ui<Text>("Screen", options);
		pm.resolutionText = Ui<Text>("Resolution", options);
		pm.qualityText = Ui<Text>("Quality", options);
		foreach (string slider in new[] { "VolBarBGM", "VolBarSFX", "VolBarVOX" }) { Ui<Slider>(slider, options); }
		// The menu is deactivated before LoadNow activates the scene, so none of its components
		// are woken at load.
		menu.SetActive(false);
		return menu;
	}

	static void Pools() {
		// Small explosions: a pool of four that does not grow.
		Pool(Make("Pool - Explosions"), Engine.Prefab(() => {
			GameObject e = new GameObject("Explosion");
			Sphere(e, 0.5f);
			foreach (string part in new[] { "explosionCore", "explosionSparks", "explosionHaze" }) { Make(part, e.transform).AddComponent<SpriteRenderer>(); }
			// Four blank spark sprites.
			Add<Explosion>(e, x => x.sparkSprite = Blanks(4));
			return e;
		}), 4);
		// Big explosions: a pool of two, each with the explosion clip.
		Pool(Make("Pool - Explosions Big"), Engine.Prefab(() => {
			GameObject e = new GameObject("ExplosionBig");
			e.AddComponent<AudioSource>().clip = Clip("explosion");
			e.AddComponent<ExplosionBig>();
			return e;
		}), 2);
		Pool(Make("Pool - Pickups"), Engine.Prefab(() => {
			GameObject p = new GameObject("Pickup");
			p.AddComponent<Rigidbody>();
			// The collect clip fires AnimationEnd at its last instant, 0.5 s.
			p.AddComponent<Animator>().AddState(AnimClip("collect", 0.5f, (0.5f, "AnimationEnd", 0)), 0);
			MeshRenderer[] energy = new MeshRenderer[2], zenny = new MeshRenderer[5];
			// Two energy and five zenny renderers, all hidden at start.
			for (int i = 0; i < 2; i++) { energy[i] = Make("energy" + i, p.transform).AddComponent<MeshRenderer>(); energy[i].enabled = false; }
			for (int i = 0; i < 5; i++) { zenny[i] = Make("zenny" + i, p.transform).AddComponent<MeshRenderer>(); zenny[i].enabled = false; }
			Add<Pickup>(p, x => { x.energyRend = energy; x.zennyRend = zenny; });
			// A unit-size trigger box on the child named pickups.
			Box(Make("pickups", p.transform), Vector3.zero, Vector3.one, true);
			// Six pickups, and the pool may grow.
			return p;
		}), 6, true);
	}

	/// <summary>
	/// Makes a root on the Interactable layer, turned by turn degrees about y, with a solid box
	/// whose centre is 2 units up. For a 4-high box, such as the villager's, that spans y 0 to 4.
	/// </summary>
	static GameObject Interactable(string name, Vector3 position, Vector3 size, float turn = 0) {
		GameObject go = Make(name, null, position);
		go.transform.rotation = Quaternion.Euler(0, turn, 0);
		go.layer = LayerMask.NameToLayer("Interactable");
		Box(go, new Vector3(0, 2, 0), size);
		return go;
	}

	static void World() {
		GameObject floor = Make("Floor");
		// A centre of -1 and a height of 2 put the floor's top at y 0, over 400 by 400.
		Box(floor, new Vector3(0, -1, 0), new Vector3(400, 2, 400));
		Terrain(floor, TerrainType.Surface.Grass);
		floor.AddComponent<MeshRenderer>();
		GameObject sand = Make("Sand", null, new Vector3(0, 0, 20));
		// The sand is 0.2 thick with its top also at y 0, covering z 15 to 25.
		Box(sand, new Vector3(0, -0.1f, 0), new Vector3(10, 0.2f, 10));
		Terrain(sand, TerrainType.Surface.Sand);
		GameObject rock = Make("Rock", null, new Vector3(3.5f, 0, 0));
		// The rock spans y 0 to 4 at x 3.5, beside the player's start.
		Box(rock, new Vector3(0, 2, 0), new Vector3(2, 4, 2));
		Terrain(rock, TerrainType.Surface.Normal);
		GameObject wall = Make("Wall", null, new Vector3(0, 5, -7));
		// The wall is on the WallCast layer, 7 units behind the start; its surface is Normal and
		// its wall side Metal.
		wall.layer = LayerMask.NameToLayer("WallCast");
		Box(wall, Vector3.zero, new Vector3(10, 10, 1));
		wall.AddComponent<WallCast>();
		wall.AddComponent<MeshRenderer>();
		Terrain(wall, TerrainType.Surface.Normal, TerrainType.Surface.Metal);
		// The beam spans y 4.5 to 6.5.
		GameObject beam = Make("Beam", null, new Vector3(0, 5.5f, 8));
		Box(beam, Vector3.zero, new Vector3(4, 2, 2));
		Terrain(beam, TerrainType.Surface.Wood);
		GameObject push = Make("PushBlock", null, new Vector3(0, 0, 12));
		// The push block's box is a trigger spanning y 0 to 6.
		Box(push, new Vector3(0, 3, 0), new Vector3(4, 6, 2), true);
		push.AddComponent<PushPlayerOff>();

		// The villager stands 3.5 units ahead and is turned 180 degrees to face back toward the
		// start.
		GameObject villager = Interactable("Villager", new Vector3(0, 0, 3.5f), new Vector3(2, 4, 2), 180);
		villager.AddComponent<Talkable>().dialogue = new TextAsset("Welcome to the |ruins|. Mind the `fire`!");
		// FocusPoint is 3 units above the villager.
		Make("FocusPoint", villager.transform, new Vector3(0, 3, 0));
		GameObject quick = Interactable("QUICKTEST", new Vector3(0, 0, -3.5f), new Vector3(2, 4, 2));
		quick.AddComponent<AudioSource>().clip = Clip("chime");
		quick.AddComponent<QUICKTEST>();
		// The ruin door has an AudioSource without a clip and two door leaves as children.
		GameObject ruin = Interactable("DoorRuin", new Vector3(8, 0, 0), new Vector3(1, 6, 4));
		ruin.AddComponent<AudioSource>();
		Make("Door0", ruin.transform);
		Make("Door1", ruin.transform);
		Add<DoorRuin>(ruin, d => {
			d.sfxOpen = Clips("open start", "open loop", "open stop"); d.sfxShut = Clips("shut start", "shut loop", "shut stop");
			d.openDistance = 1.5f; d.doorSpeed = 1; d.closeAtDistance = 20;
		});
		// DoorA and DoorB each name the other's ID as their target, both within demoMain.
		Add<DoorScene>(Interactable("DoorA", new Vector3(-12, 0, 0), new Vector3(1, 6, 4)), d => { d.myID = 1; d.goToID = 2; d.goToScene = "demoMain"; });
		Add<DoorScene>(Interactable("DoorB", new Vector3(0, 0, -40), new Vector3(4, 6, 1), 180), d => { d.myID = 2; d.goToID = 1; d.goToScene = "demoMain"; });

		// The Rigidbody is given at construction, and the 2 by 4 by 2 box is raised to stand on
		// the floor.
		GameObject dummy = Make("Dummy", null, new Vector3(-3.5f, 0, 0), typeof(Rigidbody));
		Box(dummy, new Vector3(0, 2, 0), new Vector3(2, 4, 2));
		dummy.AddComponent<PunchingDummy>();

		GameObject elevator = Make("Elevator", null, new Vector3(-20, 0, 20));
		elevator.AddComponent<Elevator>();
		// A box collider left at its default size.
		elevator.AddComponent<BoxCollider>();
		GameObject sturm = Make("Sturm", null, new Vector3(20, 0, -20));
		sturm.AddComponent<SturmRun>();
		GameObject water = Make("Water", null, new Vector3(-20, 0, -20));
		water.AddComponent<WaterDemo>().matWater = new Material { name = "water" };
		Terrain(water, TerrainType.Surface.Water);
		// The skybox material is set globally, and SkyboxRotate goes on its own root.
		RenderSettings.skybox = new Material();
		Make("Skybox").AddComponent<SkyboxRotate>();
		// The orbit test targets Sturm's transform.
		Make("Orbit", null, new Vector3(20, 5, -30)).AddComponent<SlerpTest>().target = sturm.transform;
	}

	/// <summary>
	/// Builds the shared enemy body: a radius-2 trigger sphere at bodyCenter, Model and
	/// ExplosionPoint children, and a radar with a radius-25 trigger and expandedRadius 35. A Drops
	/// child holds the zenny and energy drop arrays. Callers then add the enemy's own component,
	/// extra children and pool.
	/// </summary>
	static GameObject Enemy(string name, Vector3 position, float turn, Vector3 bodyCenter, int[] zenny, int[] energy) {
		GameObject go = Make(name, null, position, typeof(AudioSource));
		go.transform.rotation = Quaternion.Euler(0, turn, 0);
		Sphere(go, 2, bodyCenter);
		Make("Model", go.transform);
		Make("ExplosionPoint", go.transform, new Vector3(0, 3, 0));
		GameObject radar = Make("Radar", go.transform);
		Sphere(radar, 25);
		radar.AddComponent<EnemyRadar>().expandedRadius = 35;
		Add<PickupSpawn>(Make("Drops", go.transform), d => { d.dropsZenny = zenny; d.dropsEnergy = energy; });
		return go;
	}

	static void Enemies() {
		GameObject amistal = Enemy("Amistal", new Vector3(0, 0, 60), 180, new Vector3(0, 3, 0), new[] { 0, 1 }, new[] { 0 });
		amistal.GetComponent<AudioSource>().clip = Clip("spawn");
		// Amistal has 30 hp and stands 60 units ahead, facing the start. The spawn clip goes on
		// the AudioSource Enemy gave it.
		Add<Amistal>(amistal, a => { a.hp = 30; a.explosionSettings = new ExplosionSettings(); });
		// Spawn goals sit 4 units to either side and 6 up.
		Make("SpawnGoalR", amistal.transform, new Vector3(4, 6, 0));
		Make("SpawnGoalL", amistal.transform, new Vector3(-4, 6, 0));
		// The spawn template has 1 hp, speed 10 and explosion attack 20. Three are pooled on the
		// Amistal, and the pool does not grow.
		Pool(amistal, Engine.Prefab(() => {
			GameObject s = new GameObject("AmistalSpawn");
			Add<AmistalSpawn>(s, a => { a.hp = 1; a.speed = 10; a.explosionSettings = new ExplosionSettings { attack = 20 }; });
			Sphere(s, 1);
			Make("Model", s.transform);
			Make("ExplosionPoint", s.transform);
			Make("CharCtrl", s.transform).AddComponent<CharacterController>();
			return s;
		}), 3);

		GameObject oru = Enemy("Orudakoitan", new Vector3(30, 0, 50), 225, new Vector3(0, 2, 0), new[] { 2 }, new[] { 1 });
		// Head and base parts go under the Model child that Enemy created.
		Make("orudakoitanHead", oru.transform.Find("Model"));
		Make("orudakoitanBase", oru.transform.Find("Model"));
		// A linear curve from 0 at time 0 to 1 at time 1.
		Add<Orudakoitan>(oru, o => { o.hp = 10; o.headCurve = AnimationCurve.Linear(0, 0, 1, 1); o.explosionSettings = new ExplosionSettings(); });
		// Three fireballs are pooled, and the pool does not grow.
		Pool(oru, Engine.Prefab(() => {
			GameObject f = new GameObject("EnemyFireball");
			f.AddComponent<EnemyFireball>();
			Sphere(f, 0.5f);
			return f;
		}), 3);
	}

	/// <summary>
	/// The game-over scene has only a camera and its music.
	/// </summary>
	static void GameOver() {
		MainCamera();
		Music("gameover", 10f, -1);
	}
}
