// The host's part: the game's scenes, built in code because the engine's scene files are not
// written. Art and sound are blank placeholders named after their role.
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
	/// <summary>
	/// Indices 0 to 3 are the named scenes and 4 to 19 the courses, so level 4 is "Course 1" and
	/// level 19 is "Course 16".
	/// </summary>
	public static readonly string[] LevelNames = new[] { "Title", "Main Menu", "Results", "Empty" }
		.Concat(Enumerable.Range(1, 16).Select(i => "Course " + i)).ToArray();

	/// <summary>
	/// Levels 1 and 3 build nothing here, and every level from 4 up builds a course; no upper bound
	/// is checked.
	/// </summary>
	public static void Build(int level)
	{
		if (level == 0) Title();
		if (level == 2) Results();
		if (level >= 4) Course(level);
	}

	static Texture2D Tex(string name) { return new Texture2D(1, 1) { name = name }; }
	static Texture2D[] Texs(params string[] names) { return names.Select(Tex).ToArray(); }
	/// <summary>
	/// One sample, one channel, at 44100 Hz, not streamed.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 1, 1, 44100, false); }
	static Material Mat(string name) { return new Material { name = name }; }

	static GameObject Obj(string name, Transform parent = null, string tag = "Untagged")
	{
		var g = new GameObject(name) { tag = tag };
		if (parent != null) g.transform.parent = parent;
		return g;
	}

	/// <summary>Scene 0: the master object that lives through every scene, the splash text and the version label.</summary>
	static void Title()
	{
		GameObject master = Obj("GameController", null, "GameController");
		master.AddComponent<AudioSource>().clip = Clip("menu music");
		master.GetComponent<AudioSource>().loop = true;
		master.AddComponent<GameController>();
		GUIController gui = master.AddComponent<GUIController>();
		gui.font = new[] { new Font { name = "title font" }, new Font { name = "number font" } };
		gui.mainTextures = Texs("panel", "border");
		gui.gameLogo = Tex("game logo");
		gui.logo9064 = Tex("studio logo");
		gui.placeTextures = Texs("1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "8th");
		gui.rankLetters = Texs("rank S", "rank A", "rank B", "rank C", "rank D", "rank E", "rank F");
		// Index 0 is "GO", indices 1 to 3 hold the matching count number, and index 4 is "FINISH".
		gui.countdownFinishTextures = Texs("GO", "1", "2", "3", "FINISH");
		gui.cupLogos = Texs("cup logo 1", "cup logo 2", "cup logo 3", "cup logo 4");
		gui.courseLogos = Tex("course logos");
		gui.pTokens = Texs("P1 token", "P2 token", "P3 token", "P4 token");
		gui.itemImages = Texs("no item", "banana", "triple banana 1", "triple banana 2", "triple banana 3", "green shell",
			"triple green 1", "triple green 2", "triple green 3", "red shell", "triple red 1", "triple red 2", "triple red 3",
			"fake item box", "bomb", "mushroom 1", "mushroom 2", "mushroom 3", "golden mushroom", "blue shell", "star",
			"lightning", "bullet bill", "many blue shells");
		MenuSounds sounds = master.AddComponent<MenuSounds>();
		sounds.changeSound = Clip("change");
		sounds.confirmSound = Clip("confirm");
		sounds.invalidSound = Clip("invalid");
		sounds.cancelSound = Clip("cancel");
		// Reads back the clip set on the AudioSource above, so the looping source and menuMusic
		// share one clip; this must stay after that assignment.
		sounds.menuMusic = master.GetComponent<AudioSource>().clip;
		sounds.elevatorMusic = Clip("elevator music");
		master.AddComponent<LKInput>();
		master.AddComponent<FPS>();

		GameObject splash = Obj("Splash Text");
		splash.AddComponent<TextMesh>();
		splashText text = splash.AddComponent<splashText>();
		// The shadow text is a child of the splash object, so it follows it.
		text.shadow = Obj("Splash Shadow", splash.transform).AddComponent<TextMesh>();
		text.splashes = new[] { "Now with wheels!", "Mind the bananas!", "Four cups, one open!", "Drift to boost!", "Also try the mirror class!" };

		GameObject version = Obj("Version");
		version.AddComponent<GUIText>();
		VersionNo v = version.AddComponent<VersionNo>();
		v.version = "1.0";
		v.year = 2015;
		v.month = 6;
		v.day = 1;
		v.master = true;
	}

	/// <summary>Scene 2: the trophy with its materials and skyboxes.</summary>
	static void Results()
	{
		GameObject cup = Obj("Trophy");
		cup.transform.position = new Vector3(0, 10, 0);
		cup.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("trophy") };
		trophy t = cup.AddComponent<trophy>();
		t.gold = Mat("gold");
		t.silver = Mat("silver");
		t.bronze = Mat("bronze");
		t.happySkybox = Mat("happy sky");
		t.sadSkybox = Mat("sad sky");
	}

	/// <summary>Radius of the loop every course drives round, clockwise from above, starting at the bottom heading -x.</summary>
	public const float LoopRadius = 60;

	/// <summary>A point of the loop at an angle (degrees) and radius, and the rotation that faces along the loop there (a kart's forward is its local -x).</summary>
	public static Vector3 OnLoop(float degrees, float radius) { float a = degrees * Mathf.Deg2Rad; return new Vector3(-radius * Mathf.Sin(a), 0, -radius * Mathf.Cos(a)); }
	/// <summary>
	/// Angles grow in the direction of travel: at angle d a kart's local -x turns to (-cos d, 0,
	/// sin d), the loop's tangent there, which at 0 is -x at (0, 0, -60).
	/// </summary>
	static Quaternion Along(float degrees) { return Quaternion.Euler(0, degrees, 0); }

	/// <summary>
	/// The parent is set before the position and rotation, so the given values are world values
	/// whatever the parent's transform.
	/// </summary>
	static GameObject Placed(string name, Vector3 position, Quaternion rotation, string tag = "Untagged", Transform parent = null)
	{
		GameObject g = Obj(name, parent, tag);
		g.transform.position = position;
		g.transform.rotation = rotation;
		return g;
	}

	static BoxCollider Box(GameObject g, Vector3 size, bool trigger)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	static GameObject Effect(string name, Transform holder, float lifetime)
	{
		GameObject g = Obj(name, holder);
		g.AddComponent<ParticleSystem>();
		// A lifetime of zero or less adds no timer, so such an effect is never timed out here.
		if (lifetime > 0) g.AddComponent<DestroyAfterTime>().timeBeforeDestrucion = lifetime;
		return g;
	}

	/// <summary>Scenes 4 to 19: one plain loop on a ground box, shared by every course.</summary>
	static void Course(int level)
	{
		GameObject prefabs = Obj("Prefabs");
		// Deactivated before anything is parented under it, so every template below starts
		// inactive in the hierarchy and is missed by lookups that only see active objects.
		prefabs.SetActive(false);
		Transform holder = prefabs.transform;

		Obj("Sun").AddComponent<Light>();
		GameObject ground = Placed("Ground", new Vector3(0, -0.5f, 0), Quaternion.identity);
		// Centred at -0.5 with height 1, so the ground's top face is at y 0.
		Box(ground, new Vector3(400, 1, 400), false);
		ground.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("grass"), Mat("road"), Mat("kerb"), Mat("lines") };

		GameObject cam = Placed("Track Camera", new Vector3(0, 15, -95), Quaternion.identity, "TrackCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<Animator>();
		cam.AddComponent<DepthOfField>();
		TrackCameraBehavior track = cam.AddComponent<TrackCameraBehavior>();
		// level - 3 is the course number, so level 4 plays "track music 1".
		track.trackMusic = Clip("track music " + (level - 3));
		track.beforeCountdown = Clip("before countdown");
		track.countdown = Clip("countdown");
		track.raceFinishMusicWin = Clip("race won");
		track.raceFinishMusicLoss = Clip("race lost");

		// Checkpoints: long boxes across the road from near the middle to well outside, so that
		// any round the middle crosses them; name order is order, 0 is the finish line.
		for (int i = 0; i < 6; i++)
		{
			// Centred at radius 65 and 90 long along the radius, each box spans radius 20 to 110,
			// one every 60 degrees.
			GameObject cp = Placed("Checkpoint " + i, OnLoop(60 * i, 65), Along(60 * i), "Checkpoint");
			Box(cp, new Vector3(2, 8, 90), true);
			cp.AddComponent<checkPointController>().order = (byte)i;
		}
		for (int i = 0; i < 12; i++)
		{
			// Twelve waypoints, one every 30 degrees on the loop itself, numbered in the direction
			// of travel.
			GameObject wp = Placed("Waypoint " + i, OnLoop(30 * i, LoopRadius), Along(30 * i), "AI Waypoint");
			Box(wp, new Vector3(20, 8, 20), true);
			wp.AddComponent<AIwaypointController>().order = (byte)i;
		}
		GameObject zone = Placed("Drift Zone", OnLoop(150, LoopRadius), Along(150), "AI Drift Zone");
		Box(zone, new Vector3(40, 6, 20), true);
		driftZone drift = zone.AddComponent<driftZone>();
		drift.direction = driftZone.DriftDir.Right;
		drift.severity = driftZone.DriftSev.Wide;

		// Raised 0.04 with a height of 0.1, the pad spans y -0.01 to 0.09, just above the ground's
		// top at 0.
		GameObject pad = Placed("Boost Pad", OnLoop(90, LoopRadius) + new Vector3(0, 0.04f, 0), Along(90));
		Box(pad, new Vector3(6, 0.1f, 8), false).material = new PhysicMaterial("boostPad");
		pad.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("pad frame"), Mat("boost arrows") };
		pad.AddComponent<boostTextureScroll>();

		GameObject sign = Placed("Sign", OnLoop(200, 95) + new Vector3(0, 5, 0), Quaternion.identity);
		sign.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("sign") };
		sign.AddComponent<rotate>().rotateRate = new Vector3(0, 45, 0);

		GameObject parking = Obj("Parking");
		// Outside the loop at radius 100, under Parking, which level 5 lists in Hide.
		ParkedCar parked = Placed("Parked Car", OnLoop(270, 100), Along(0), "Untagged", parking.transform).AddComponent<ParkedCar>();
		parked.models = new[] { "hatchback", "van", "pickup" }.Select(n =>
		{
			// The car models are templates under the inactive holder, not placed on the course.
			GameObject car = Obj(n, holder);
			car.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat(n + " paint") };
			return car;
		}).ToArray();
		parked.colors.colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(new Color(0.2f, 0.3f, 1), 1) };

		// Level 7 is "Course 4" and level 5 below is "Course 2"; the other courses get neither
		// extra.
		if (level == 7)
		{
			GameObject thunder = Obj("Thunder");
			thunder.AddComponent<Light>().enabled = false;
			thunder.AddComponent<AudioSource>();
			thunder.AddComponent<rainThunder>().thunderSound = Clip("thunder");
		}
		if (level == 5)
		{
			rainbowRoundabout rainbow = Obj("Rainbow").AddComponent<rainbowRoundabout>();
			rainbow.rainbowMaterial = Mat("rainbow");
			rainbow.rainbowMaterialPhysics = new PhysicMaterial("rainbow");
			rainbow.invisibleMaterial = Mat("invisible");
			rainbow.newSunColor = new Color(1, 0.5f, 1);
			rainbow.newFogColor = new Color(0.1f, 0, 0.2f);
			rainbow.newSkybox = Mat("space sky");
			rainbow.rainbowMusic = Clip("rainbow music");
			rainbow.Rainbowify = new[] { ground, pad, sign };
			rainbow.Hide = new[] { sign, parking };
		}

		// This one template goes to the kart and, through its items, to the bomb and the shell.
		GameObject explosion = Obj("Explosion", holder, "Explosion");
		explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<Light>();
		Box(explosion, new Vector3(12, 8, 12), true);
		explosion.AddComponent<explosionControl>();
		explosion.AddComponent<DestroyAfterTime>().timeBeforeDestrucion = 2;

		GameObject box = Obj("Item Box", holder, "Item Box");
		Box(box, new Vector3(2, 2, 2), true);
		itemBox item = box.AddComponent<itemBox>();
		item.destructionParticles = Effect("Item Box Pieces", holder, 1);
		item.objectsToRotate = new[] { Obj("Box Shell", box.transform), Obj("Question Mark", box.transform) };
		// Four angles, 45, 135, 225 and 315 degrees, each with three creators across the road at
		// radius 54, 60 and 66: twelve in all, sharing the one inactive Item Box template.
		for (int i = 0; i < 4; i++)
			for (int j = -1; j <= 1; j++)
				Placed("Item Box Creator", OnLoop(45 + 90 * i, LoopRadius + 6 * j), Along(45 + 90 * i)).AddComponent<itemBoxCreator>().itemBoxObj = box;

		GameObject starts = Placed("Starting Positions", OnLoop(0, LoopRadius), Quaternion.identity, "Starts");
		startingPositionsController grid = starts.AddComponent<startingPositionsController>();
		// Spot i sits at x = 5 + 3.5i, behind the line at x 0 since karts head -x, alternating
		// sides: even i at z -63, odd i at -57. Spot 1 is at (5, 1.5, -63), Spot 8 at (29.5, 1.5,
		// -57).
		grid.StartingPositions = Enumerable.Range(0, 8).Select(i => Placed("Spot " + (i + 1), new Vector3(5 + 3.5f * i, 1.5f, -LoopRadius + (i % 2 == 0 ? -3 : 3)), Quaternion.identity, "Untagged", starts.transform)).ToArray();
		grid.kartObj = Kart(holder, explosion);
	}

	/// <summary>The kart prefab: body, camera, wheels and wheel colliders, model, effects, characters, sounds and items.</summary>
	static GameObject Kart(Transform holder, GameObject explosion)
	{
		GameObject kart = Obj("Kart", holder, "Kart");
		kart.AddComponent<Rigidbody>().mass = 86;
		// Longest along x, the axis the kart drives along.
		Box(kart, new Vector3(4, 1, 2), false);
		AudioSource engine = kart.AddComponent<AudioSource>();
		engine.clip = Clip("engine");
		engine.loop = true;
		kartController k = kart.AddComponent<kartController>();

		GameObject cam = Obj("Kart Camera", kart.transform, "Kart Camera");
		// Local +x is behind the kart, since its forward is local -x, so the camera sits 9 back
		// and 4 up.
		cam.transform.localPosition = new Vector3(9, 4, 0);
		cam.AddComponent<Camera>();
		cam.AddComponent<cameraBehavior>().lookAt = kart;
		imageEffectsManager effects = cam.AddComponent<imageEffectsManager>();
		effects.ImageEffects = new MonoBehaviour[] { cam.AddComponent<DepthOfField>() };
		effects.MotionBlur = new MonoBehaviour[] { cam.AddComponent<MotionBlur>() };
		k.myCamera = cam;

		GameObject model = Obj("Kart Model", kart.transform);
		model.AddComponent<MeshFilter>();
		model.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("kart paint") };
		k.kartModelGameObjectVisual = model;
		// One mesh per entry of Racer.kartNames, in that order.
		k.kartModels = Racer.kartNames.Select(n => new Mesh { name = n }).ToArray();
		for (int i = 0; i < 4; i++)
		{
			GameObject wheel = Obj("Wheel " + i, kart.transform);
			wheel.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("tyre") };
			// Assumes Wheels and WheelColliders already have at least four slots; this fills them
			// and does not size them.
			k.Wheels[i] = wheel;
			k.WheelColliders[i] = Obj("Wheel Collider " + i, kart.transform).AddComponent<WheelCollider>();
		}

		k.collisionSparkObj = Effect("Collision Sparks", holder, 1);
		k.driftSparkObj = Effect("Drift Sparks", holder, 0);
		k.exhaustParticleEffectPrefab = Effect("Exhaust Smoke", holder, 0);
		// The smoke's subemitter is its own ParticleSystem, the one Effect added.
		k.exhaustParticleEffectPrefab.AddComponent<exhaustSmokeEffect>().subemitter = k.exhaustParticleEffectPrefab.GetComponent<ParticleSystem>();
		// One more character than Racer.charNames holds, appended last.
		k.characterPrefabs = Racer.charNames.Concat(new[] { "Lucario" }).Select(n =>
		{
			GameObject character = Obj(n, holder);
			character.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat(n) };
			character.AddComponent<Animator>();
			return character;
		}).ToArray();
		k.impactSounds = new[] { Clip("bump 1"), Clip("bump 2"), Clip("crash 1"), Clip("crash 2") };
		k.lapCompleteSound = Clip("lap");
		k.finalLapSound = Clip("final lap");
		k.victorySound = Clip("victory");
		k.defeatSound = Clip("defeat");
		k.itemPrefabs = Items(holder, explosion);
		return kart;
	}

	/// <summary>The ten item prefabs in the order kartController indexes them.</summary>
	static GameObject[] Items(Transform holder, GameObject explosion)
	{
		GameObject Item(string name, bool held)
		{
			GameObject g = Obj(name, holder, "Items");
			g.AddComponent<Rigidbody>();
			Box(g, new Vector3(1, 1, 1), false);
			if (held) g.AddComponent<itemHolding>();
			return g;
		}
		GameObject banana = Item("item_bananaPrefab", true);
		GameObject bill = Item("item_bulletBill", true);
		// The bullet alone among the items has no gravity.
		bill.GetComponent<Rigidbody>().useGravity = false;
		bill.AddComponent<bulletBill>();
		GameObject bomb = Item("item_bombPrefab", true);
		bomb.AddComponent<bombControl>().explosionPrefab = explosion;
		GameObject fake = Item("item_fakeItemBox", true);
		// Mushroom and star get no itemHolding.
		GameObject mushroom = Item("item_mushroomPrefab", false);
		GameObject shellItem = Item("item_shellPrefab", true);
		shellItem.AddComponent<TrailRenderer>();
		shell s = shellItem.AddComponent<shell>();
		s.visualShell = Obj("Shell Model", shellItem.transform);
		s.visualShell.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("shell") };
		s.visualBlueShellDetail = Obj("Blue Shell Wings", shellItem.transform);
		s.visualBlueShellDetail.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("wings") };
		// Materials in the order green, red, blue.
		s.shellColors = new[] { Mat("green shell"), Mat("red shell"), Mat("blue shell") };
		s.shellDestructionParticles = Effect("Shell Pieces", holder, 1);
		s.shellDestructionParticles.AddComponent<ParticleSystemRenderer>();
		s.explosionPrefab = explosion;
		GameObject star = Item("item_starPrefab", false);
		// The last three are bare effects rather than items: the sparkle is removed after 6.5, the
		// cloud and the bolt after 1.
		return new[] { banana, bill, bomb, fake, mushroom, shellItem, star, Effect("Star Sparkle", holder, 6.5f), Effect("Lightning Cloud", holder, 1), Effect("Lightning Bolt", holder, 1) };
	}
}
