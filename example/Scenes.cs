// The host's part: the game's scenes, built in code because the engine's scene files are not
// written. Art and sound are blank placeholders named after their role.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	public static readonly string[] LevelNames = new[] { "Title", "Main Menu", "Results", "Empty" }
		.Concat(Enumerable.Range(1, 16).Select(i => "Course " + i)).ToArray();

	public static void Build(int level)
	{
		if (level == 0) Title();
		if (level == 2) Results();
	}

	static Texture2D Tex(string name) { return new Texture2D(1, 1) { name = name }; }
	static Texture2D[] Texs(params string[] names) { return names.Select(Tex).ToArray(); }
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
		sounds.menuMusic = master.GetComponent<AudioSource>().clip;
		sounds.elevatorMusic = Clip("elevator music");
		master.AddComponent<LKInput>();
		master.AddComponent<FPS>();

		GameObject splash = Obj("Splash Text");
		splash.AddComponent<TextMesh>();
		splashText text = splash.AddComponent<splashText>();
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
}
