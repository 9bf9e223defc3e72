// The host's part: starts the player at the title scene, takes the typed commands for the devices,
// runs frames and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	static int logShown;

	public static void Start()
	{
		Application.levelNames = Scenes.LevelNames;
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadFirstLevel(0);
	}

	/// <summary>Runs frames for the seconds of real time given (60 a second), or until the game quits.</summary>
	public static void Wait(float seconds)
	{
		for (int i = 0; i < Mathf.RoundToInt(seconds * 60) && !Application.quitting; i++) Engine.Frame();
	}

	/// <summary>Holds a key for one frame, then releases it for two, so the menus see the release.</summary>
	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Wait(1 / 60f);
		Input.SetKey(key, false);
		Wait(2 / 60f);
	}

	/// <summary>Carries out one command line; returns what it prints.</summary>
	public static string Command(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		switch (w[0])
		{
			case "press": Press(Key(w[1])); break;
			case "hold": Input.SetKey(Key(w[1]), true); break;
			case "release": Input.SetKey(Key(w[1]), false); break;
			case "joysticks": Input.SetJoysticks(int.Parse(w[1])); break;
			case "stick": Input.SetStick(int.Parse(w[1]), w[2].ToUpper() == "X" ? 0 : 1, float.Parse(w[3], CultureInfo.InvariantCulture)); break;
			case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "show": return Show();
			case "quit": Application.Quit(); break;
			default: return "unknown command: " + line + "\n";
		}
		return "";
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	/// <summary>The scene and the screen: texts in draw order (">" marks the highlighted button, "*" a selected option), textures, the cameras drawing and their screen areas, the sky, GUIText and TextMesh texts, sounds played and errors logged since the last show.</summary>
	public static string Show()
	{
		var s = new StringBuilder();
		s.AppendLine("== scene " + Application.loadedLevel + " (" + Application.loadedLevelName + ") at " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s");
		var drawn = GUI.drawn;
		for (int i = 0; i < drawn.Count; i++)
		{
			GUIDraw d = drawn[i];
			bool highlighted = d.text != null && i + 1 < drawn.Count && drawn[i + 1].text == "" && drawn[i + 1].background != null && drawn[i + 1].background.name == "border";
			if (!highlighted && string.IsNullOrEmpty(d.text) || d.rect.x >= Screen.width || d.rect.x + d.rect.width <= 0) continue;
			bool selected = d.backgroundColor.r > 0.9f && d.backgroundColor.g < 0.1f && d.backgroundColor.a > 0.5f;
			s.AppendLine((highlighted ? "> " : "  ") + (d.text == "" ? "[ ]" : d.text.Replace("\n", " / ")) + (selected ? " *" : ""));
		}
		GUIDraw fade = drawn.LastOrDefault(d => d.text == "" && d.rect.width >= Screen.width && d.rect.height >= Screen.height);
		if (fade != null && fade.backgroundColor.a > 0.005f) s.AppendLine("fade to black: " + fade.backgroundColor.a.ToString("F2", CultureInfo.InvariantCulture));
		s.AppendLine("textures: " + string.Join(", ", drawn.Where(d => d.texture != null && d.color.a > 0.005f).Select(d => d.texture.name)));
		s.AppendLine("cameras: " + string.Join(", ", Engine.All<Camera>().Where(c => c.enabled).Select(c => c.name + " " + c.rect.x + "," + c.rect.y + " " + c.rect.width + "x" + c.rect.height + (c.projectionMatrix.m00 < 0 ? " mirrored" : ""))));
		if (RenderSettings.skybox != null) s.AppendLine("sky: " + RenderSettings.skybox.name);
		s.AppendLine("texts: " + string.Join(" | ", Engine.All<GUIText>().Select(t => t.text).Concat(Engine.All<TextMesh>().Select(t => t.text)).Select(t => t.Replace("\n", " / "))));
		s.AppendLine("sounds: " + string.Join(", ", AudioSource.played));
		AudioSource.played.Clear();
		s.AppendLine("errors: " + (Engine.Log.Count - logShown));
		foreach (string e in Engine.Log.Skip(logShown)) s.AppendLine("  " + e.Split('\n')[0]);
		logShown = Engine.Log.Count;
		return s.ToString();
	}
}
