// Test helpers: a fresh start of the program for each test, and PlayerPrefs in a file of the test's own.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public readonly string PrefsFile;
	readonly bool ownPrefs;

	/// <summary>Starts the program as a player would (inside Fresh.Run); prefsFile carries PlayerPrefs over from an earlier start.</summary>
	public Game(string prefsFile = null)
	{
		ownPrefs = prefsFile == null;
		PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "kart-test-" + Guid.NewGuid() + ".prefs");
		PlayerPrefs.path = PrefsFile;
		Host.Start();
	}

	public void Wait(float seconds) { Host.Wait(seconds); }
	public void Press(params KeyCode[] keys) { foreach (KeyCode k in keys) Host.Press(k); }
	/// <summary>Confirms with Return, then lets the screen play for the seconds given.</summary>
	public void Next(float seconds) { Press(KeyCode.Return); Wait(seconds); }
	public void Do(params string[] commands) { foreach (string c in commands) Host.Command(c); }
	public string Screen() { return Host.Show(); }

	/// <summary>The highlighted button's text.</summary>
	public string Highlighted()
	{
		var d = GUI.drawn;
		for (int i = 0; i + 1 < d.Count; i++)
			if (!string.IsNullOrEmpty(d[i].text) && d[i + 1].text == "" && d[i + 1].background != null && d[i + 1].background.name == "border") return d[i].text;
		return null;
	}

	public string LastSound() { return AudioSource.played.LastOrDefault(); }

	public bool Shows(string text) { return GUI.drawn.Any(d => d.text == text); }

	/// <summary>From the main menu's first row: a mode's screens up to character select, for the players given in VS Race (keyboards first, then joysticks) or one player on the first keyboard.</summary>
	public void ToCharacterSelect(int mainMenuRow, int players = 1)
	{
		for (int i = 0; i < mainMenuRow; i++) Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		if (mainMenuRow == 2)
		{
			if (players == 2) Press(KeyCode.RightArrow);
			if (players > 2) Press(KeyCode.DownArrow);
			if (players == 4) Press(KeyCode.RightArrow);
			Press(KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
		}
		for (int i = 0; i < 6; i++) Press(KeyCode.DownArrow);
		Press(KeyCode.RightArrow, KeyCode.Return);
		Wait(0.3f);
	}

	public kartController Kart(int racer) { return GameController.racer[racer].car.GetComponent<kartController>(); }

	/// <summary>Runs frames until every racer with a kart has finished, or the time runs out.</summary>
	public void UntilAllFinished(float maxSeconds)
	{
		for (float t = 0; t < maxSeconds && GameController.racer.Any(r => r.car != null && !r.car.GetComponent<kartController>().finished); t += 0.5f) Wait(0.5f);
	}

	/// <summary>Puts a kart on the loop across a checkpoint, as if it had driven there, and lets the triggers see it.</summary>
	public void CrossCheckpoint(int racer, int order)
	{
		GameController.racer[racer].car.transform.position = Scenes.OnLoop(60 * order, Scenes.LoopRadius) + new Vector3(0, 1.2f, 0);
		Wait(0.1f);
	}

	/// <summary>
	/// A VS race on the first course for two players on the two keyboards and no CPUs, with the item
	/// mode given by its place in the race setup's row (4 Normal, 5 Boring, 6 Crazy), up to the start.
	/// </summary>
	public void ToTwoPlayerRace(int itemMode)
	{
		ToMainMenu();
		ToCharacterSelect(2, 2);
		Press(KeyCode.D, KeyCode.D, KeyCode.RightArrow, KeyCode.RightArrow);
		Press(KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow);
		for (int i = 0; i < itemMode; i++) Press(KeyCode.RightArrow);
		Press(KeyCode.Return, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return);
		Wait(2);
		Press(KeyCode.Return);
		Wait(7.6f);
	}

	/// <summary>
	/// A VS race on a course for the given number of players (keyboards first, then joysticks 1 and 2)
	/// with CPUs, the class at its place in the race setup's first row, up to the start; from the title,
	/// or from the main menu's first row.
	/// </summary>
	public void ToVsRace(int players, int raceClass, int courseRow = 0, string loadingKey = null, bool fromTitle = true)
	{
		Do("joysticks " + Mathf.Max(0, players - 2));
		if (fromTitle) ToMainMenu();
		ToCharacterSelect(2, players);
		Press(KeyCode.D, KeyCode.D);
		if (players > 1) Press(KeyCode.RightArrow, KeyCode.RightArrow);
		for (int j = 3; j <= players; j++) Press(KeyCode.Joystick1Button0 + 20 * (j - 3), KeyCode.Joystick1Button0 + 20 * (j - 3));
		Wait(0.3f);
		for (int i = 0; i < raceClass; i++) Press(KeyCode.RightArrow);
		Press(KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
		for (int i = 0; i < courseRow; i++) Press(KeyCode.DownArrow);
		if (loadingKey != null) Do("hold " + loadingKey);
		Press(KeyCode.Return);
		Wait(2);
		if (loadingKey != null) Do("release " + loadingKey);
		Press(KeyCode.Return);
		Wait(7.6f);
	}

	/// <summary>Drives a kart over every checkpoint in order for the laps given, from just behind the finish line.</summary>
	public void Laps(int racer, int laps)
	{
		for (int lap = 0; lap < laps; lap++)
			for (int cp = 0; cp < 6; cp++) CrossCheckpoint(racer, cp);
		CrossCheckpoint(racer, 0);
	}

	/// <summary>Puts a kart into the box of an item box creator (0 to 11) and lets the triggers see it.</summary>
	public void IntoItemBox(int racer, int creator)
	{
		GameController.racer[racer].car.transform.position = Engine.All<itemBoxCreator>().ElementAt(creator).transform.position + new Vector3(0, 1.2f, 0);
		Wait(0.1f);
	}

	/// <summary>A Grand Prix of the first cup at 100cc for one player on the first keyboard, from the title up to its first course.</summary>
	public void ToGrandPrix()
	{
		ToMainMenu();
		ToCharacterSelect(0);
		Press(KeyCode.D, KeyCode.D, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
	}

	/// <summary>Time Trials on the first course for one player on the first keyboard, up to the race's intro.</summary>
	public void ToTimeTrial()
	{
		ToMainMenu();
		ToCharacterSelect(1);
		Press(KeyCode.D, KeyCode.D, KeyCode.Return);
		Wait(2);
	}

	/// <summary>From the title to the main menu, as a player: wait out the intro, press START.</summary>
	public void ToMainMenu()
	{
		Wait(4.5f);
		Press(KeyCode.Return);
		Wait(2.5f);
	}

	public void Dispose()
	{
		Assert.Empty(Engine.Log);
		if (ownPrefs) File.Delete(PrefsFile);
	}
}

/// <summary>
/// Runs a test body (a lambda that captures nothing) with the game's, the example's and the engine's
/// assemblies loaded anew, so the scripts' static state is that of a new process.
/// </summary>
public static class Fresh
{
	public static void Run(Action body)
	{
		var context = new Loader();
		try
		{
			Assembly tests = context.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location);
			MethodBase method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
			method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType, true), null);
		}
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		finally { context.Unload(); }
	}

	class Loader : AssemblyLoadContext
	{
		public Loader() : base(true) { }
		protected override Assembly Load(AssemblyName name)
		{
			bool own = new[] { "tests", "example", "Assembly-CSharp", "UnityEngine" }.Contains(name.Name);
			return own ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}
}
