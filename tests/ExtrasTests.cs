/*
 * Drives whole runs of the game through Game's presses and waits to check extras: a hidden
 * character unlocked on the title, pausing, mirror class, split-screen layouts, the FPS counter,
 * the rainbow roundabout, moving course pieces and the Grand Prix ending. Each test starts the
 * program anew in Fresh.Run, and Game's Dispose also fails it if the engine logged anything.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class ExtrasTests
{
	[Fact]
	public void HoldingInsertAndLWhilePressingKeypadNineOnTheTitleAddsTheNinthCharacter()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.Wait(4.5f);
				// Keypad9 is pressed only while Insert and L are both held; the ninth name then
				// shows on character select.
				game.Do("hold Insert", "hold L", "press Keypad9", "release L", "release Insert");
				Assert.Equal(9, Racer.charNames.Length);
				game.Next(2.5f);
				game.ToCharacterSelect(0);
				Assert.True(game.Shows("Lucario"));
			}
		});
	}

	[Fact]
	public void PauseStopsGameTimeResumesAndQuitsToTheMenu()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToVsRace(1, 1);
				game.Press(KeyCode.Escape);
				Assert.True(GameController.paused);
				Assert.Equal(0, Time.timeScale);
				Assert.Equal("Resume", game.Highlighted());
				float raceTime = game.Kart(0).time;
				game.Wait(1);
				// With timeScale at 0, the kart's race clock must not move over a second of
				// frames.
				Assert.Equal(raceTime, game.Kart(0).time);
				game.Press(KeyCode.Backspace);
				Assert.False(GameController.paused);
				game.Wait(0.5f);
				Assert.True(game.Kart(0).time > raceTime);
				game.Press(KeyCode.Escape, KeyCode.DownArrow);
				Assert.Equal("Quit To Menu", game.Highlighted());
				game.Next(2.5f);
				Assert.Equal(1, Application.loadedLevel);
				Assert.Equal(GameController.GUIModes.MainMenu, GameController.GUIMode);
				Assert.Equal(1, Time.timeScale);
			}
		});
	}

	[Fact]
	public void MirrorClassFlipsTheCamerasAndTheSteering()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToVsRace(1, 3);
				// A negative m00 in the projection matrix mirrors the kart camera left to right.
				Assert.True(game.Kart(0).myCamera.GetComponent<Camera>().projectionMatrix.m00 < 0);
				Assert.True(GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<TrackCameraBehavior>().mirrored);
				// Holding D, the default right key, for a second must leave the yaw between 200
				// and 359.
				game.Do("hold W", "hold D", "wait 1");
				float yaw = game.Kart(0).transform.eulerAngles.y;
				Assert.InRange(yaw, 200, 359);
			}
		});
	}

	[Fact]
	public void FourPlayersGetAQuarterOfTheScreenEachAHudEachAndASharedClock()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				// Motion blur is switched on first, so the last check shows that a four-player
				// race leaves it off.
				imageEffectsManager.fx_motion_blur_enabled = true;
				game.ToVsRace(4, 1);
				Rect[] areas = Enumerable.Range(0, 4).Select(p => game.Kart(p).myCamera.GetComponent<Camera>().rect).ToArray();
				// These are viewport rects in Unity's terms, where y 0.5 is the upper half:
				// players 1 and 2 share the top, and players 3 and 4 share the bottom.
				Assert.Equal(new[] { new Rect(0, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.5f, 0.5f), new Rect(0, 0, 0.5f, 0.5f), new Rect(0.5f, 0, 0.5f, 0.5f) }, areas);
				Assert.Equal(4, GUI.drawn.Count(d => d.text == "LAP"));
				Assert.Equal(1, GUI.drawn.Count(d => d.text == "TIME"));
				Assert.Equal(4, GUI.drawn.Count(d => d.texture != null && d.texture.name.EndsWith("th")));
				Assert.False(game.Kart(0).myCamera.GetComponent<MotionBlur>().enabled);
			}
		});
	}

	[Fact]
	public void TwoAndThreePlayersSplitTheScreenAsTheirCamerasSay()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToVsRace(2, 1);
				Assert.Equal(new Rect(0, 0.5f, 1, 0.5f), game.Kart(0).myCamera.GetComponent<Camera>().rect);
				Assert.Equal(new Rect(0, 0, 1, 0.5f), game.Kart(1).myCamera.GetComponent<Camera>().rect);
				Assert.False(game.Kart(2).myCamera.GetComponent<Camera>().enabled);
			}
		});
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToVsRace(3, 1);
				Assert.Equal(new Rect(0, 0.5f, 1, 0.5f), game.Kart(0).myCamera.GetComponent<Camera>().rect);
				Assert.Equal(new Rect(0, 0, 0.5f, 0.5f), game.Kart(1).myCamera.GetComponent<Camera>().rect);
				Assert.Equal(new Rect(0.5f, 0, 0.5f, 0.5f), game.Kart(2).myCamera.GetComponent<Camera>().rect);
				Assert.Equal(3, GUI.drawn.Count(d => d.text == "LAP"));
			}
		});
	}

	[Fact]
	public void TheFpsCounterSlidesInWhenTurnedOnAndOutWhenOff()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
				// The RightArrow presses and Return turn the counter on, and the wait lets it
				// slide into view.
				for (int i = 0; i < 8; i++) game.Press(KeyCode.RightArrow);
				game.Next(1.5f);
				// Picks the counter by "FPS " followed by a digit, so other labels starting with
				// FPS are not matched.
				GUIDraw counter = GUI.drawn.Single(d => d.text != null && d.text.StartsWith("FPS ") && char.IsDigit(d.text[4]));
				Assert.InRange(counter.rect.x, 0, Screen.width - 1);
				Assert.Equal("FPS 60.0", counter.text);
				game.Press(KeyCode.RightArrow, KeyCode.Return);
				game.Wait(1.5f);
				// Once the counter is off, it slides to Screen.width or beyond, past the right
				// edge.
				Assert.True(GUI.drawn.Single(d => d.text != null && d.text.StartsWith("FPS ") && char.IsDigit(d.text[4])).rect.x >= Screen.width);
			}
		});
	}

	[Fact]
	public void HoldingRWhileTheRoundaboutLoadsTurnsItRainbow()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				// Course row 1, with R held from the loading Return until two seconds later, when
				// ToVsRace releases it.
				game.ToVsRace(1, 1, 1, "R");
				Assert.Equal(5, Application.loadedLevel);
				Assert.Equal("Rainbow Roundabout", GameController.trackName);
				Assert.Equal("Super Duper Cup", GameController.cupName);
				// Ground's four material slots and the Boost Pad's two carry rainbow and invisible
				// materials, and the sign and parking are gone.
				Assert.Equal(new[] { "rainbow", "rainbow", "invisible", "invisible" }, GameObject.Find("Ground").GetComponent<Renderer>().materials.Select(m => m.name));
				Assert.Equal(new[] { "rainbow", "invisible" }, GameObject.Find("Boost Pad").GetComponent<Renderer>().materials.Select(m => m.name));
				Assert.Equal("rainbow", GameObject.Find("Ground").GetComponent<Collider>().material.name);
				Assert.Null(GameObject.Find("Sign"));
				Assert.Null(GameObject.Find("Parking"));
				Assert.Equal(new Color(1, 0.5f, 1), GameObject.Find("Sun").GetComponent<Light>().color);
				Assert.Equal("space sky", RenderSettings.skybox.name);
				game.Wait(1);
				Assert.Contains("rainbow music", AudioSource.played);
			}
		});
	}

	[Fact]
	public void TheRoundaboutStaysPlainInTimeTrials()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				game.ToCharacterSelect(1);
				game.Press(KeyCode.D, KeyCode.D, KeyCode.DownArrow);
				// R is held through loading here as well, but in Time Trials the course keeps its
				// plain name and its sign.
				game.Do("hold R");
				game.Next(2);
				Assert.Equal(5, Application.loadedLevel);
				Assert.Equal("Roundabout", GameController.trackName);
				Assert.NotNull(GameObject.Find("Sign"));
			}
		});
	}

	[Fact]
	public void CoursePiecesBoostScrollRotateParkTintSmokeAndTheSettingsReachTheRace()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
				game.Press(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
				game.Press(KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
				game.Press(KeyCode.Backspace, KeyCode.Backspace);
				Assert.True(GameController.mute && imageEffectsManager.fx_image_enabled && imageEffectsManager.fx_motion_blur_enabled);
				// The options row is three below the first, so three ups bring the cursor back to
				// where ToVsRace's path begins when fromTitle is false.
				game.Press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow);
				game.ToVsRace(1, 1, fromTitle: false);
				// Cleared after loading, so the last check shows that no sound plays during the
				// race while muted.
				AudioSource.played.Clear();
				Assert.False(GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<AudioListener>().enabled);
				GameObject cam = game.Kart(0).myCamera;
				Assert.True(cam.GetComponent<DepthOfField>().enabled && cam.GetComponent<MotionBlur>().enabled);
				Assert.False(game.Kart(1).myCamera.GetComponent<DepthOfField>().enabled);

				GameObject parked = Engine.All<Transform>().Single(t => t.parent == GameObject.Find("Parking").transform).gameObject;
				Assert.Contains(parked.name, new[] { "hatchback(Clone)", "van(Clone)", "pickup(Clone)" });
				Color tint = parked.GetComponent<MeshRenderer>().materials[0].color;
				// The parked car's own material copy is tinted with little green and much red plus
				// blue.
				Assert.True(tint.g < 0.31f && tint.r + tint.b > 0.9f);

				Material arrows = GameObject.Find("Boost Pad").GetComponent<Renderer>().materials[1];
				Vector2 offset = arrows.GetTextureOffset("_MainTex");
				float sign = GameObject.Find("Sign").transform.eulerAngles.y;
				game.Kart(0).transform.position = GameObject.Find("Boost Pad").transform.position + new Vector3(0, 1.2f, 0);
				game.Wait(0.1f);
				Assert.True(game.Kart(0).BoostSeconds > 0.8f);
				game.Wait(0.1f);
				// Once the boost starts, the exhaust's sub-emitter runs at 25, above
				// ParticleSystem's default of 10.
				Assert.Equal(25, game.Kart(0).gameObject.GetComponentsInChildren<exhaustSmokeEffect>()[0].subemitter.emissionRate);
				Assert.NotEqual(offset.y, arrows.GetTextureOffset("_MainTex").y);
				// Adding 360 before the modulo keeps a turn past zero in range: a sign at 355
				// turned to 3 gives (3 - 355 + 360) % 360 = 8 degrees.
				Assert.InRange((GameObject.Find("Sign").transform.eulerAngles.y - sign + 360) % 360, 5, 15);
				Assert.Empty(AudioSource.played);
			}
		});
	}

	[Fact]
	public void WinningEveryRaceOfTheCupGivesTheGoldTrophyAndTheTopRank()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToGrandPrix();
				for (int race = 1; race <= 4; race++)
				{
					// Each race runs the intro, then Return and the wait up to the start, all laps
					// for player 1, the finish, three result screens, and Return to go on.
					game.Wait(2);
					game.Next(7.6f);
					game.Laps(0, GameController.numberOfLaps);
					game.Wait(3.5f);
					game.Next(2.5f);
					game.Next(2.5f);
					game.Next(0.5f);
					game.Press(KeyCode.Return);
				}
				game.Wait(5);
				// With first place in all four races, the ending shows the gold trophy, the happy
				// sky and rank S.
				Assert.Equal(new[] { 1, 1, 1, 1 }, GameController.grandPrixResults);
				Assert.True(game.Shows("Congratuations!"));
				Assert.Equal("gold", GameObject.Find("Trophy").GetComponent<Renderer>().material.name);
				Assert.Equal("happy sky", RenderSettings.skybox.name);
				Assert.Contains(GUI.drawn, d => d.texture != null && d.texture.name == "rank S");
			}
		});
	}
}
