/*
 * Plays whole modes end to end: a time trial driven with a simulated joystick whose best times
 * must survive a restart, a four-course Grand Prix run to the trophy screen, and a two-race VS
 * race quit between races. Progress is checked through loaded level indices, GUI text via Shows,
 * GameController statics and the names of played sounds.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// A fixed file name lets the second Fresh.Run read what the first one saved; the file is
	/// deleted before the first run and after the second.
	/// </summary>
	const string Prefs = "kart-test-timetrial.prefs";

	[Fact]
	public void TimeTrialIsDrivenRoundWithAJoystickAndItsBestTimesAreKeptAcrossStarts()
	{
		Fresh.Run(() =>
		{
			string prefs = Path.Combine(Path.GetTempPath(), Prefs);
			File.Delete(prefs);
			using (var game = new Game(prefs))
			{
				game.Do("joysticks 1");
				game.ToMainMenu();
				game.Press(KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
				for (int i = 0; i < 4; i++) game.Press(KeyCode.DownArrow);
				game.Press(KeyCode.RightArrow, KeyCode.Return);
				game.Wait(0.3f);
				game.Press(KeyCode.Joystick1Button0, KeyCode.Joystick1Button0);
				game.Wait(0.3f);
				game.Next(2);
				Assert.True(game.Shows("Edwin's Farm") && game.Shows("Time Trials") && game.Shows("150cc"));
				Assert.Equal(17, game.Kart(0).myItem);
				game.Next(7.6f);
				// Holding button 0 and setting stick 1's X axis to 0.4 for 8 s must complete lap
				// 1; 9 more seconds, then releasing, must finish the race.
				game.Do("hold Joystick1Button0", "wait 0.8", "stick 1 X 0.4", "wait 8");
				Assert.Equal(2, game.Kart(0).highestLap);
				Assert.True(game.Shows("mph") && game.Shows("2/3"));
				game.Wait(9);
				game.Do("release Joystick1Button0");
				Assert.True(game.Kart(0).finished);
				Assert.Contains("final lap", AudioSource.played);
				game.Wait(3);
				game.Next(1.5f);
				Assert.True(game.Shows("NEW BEST!"));
				Assert.Equal(game.Kart(0).time, GameController.bestTimes[0, 0]);
				// The first run sets the record, so the best time equals the kart's time, and the
				// best lap must be positive and under half of that time.
				Assert.True(GameController.bestTimes[0, 1] > 0 && GameController.bestTimes[0, 1] < GameController.bestTimes[0, 0] / 2);
				game.Wait(1);
				game.Next(2.5f);
				Assert.True(game.Shows("BEST LAP"));
				game.Next(0.5f);
				game.Next(2.5f);
				Assert.Equal(1, Application.loadedLevel);
				Assert.True(game.Shows("Select Course"));
				game.Do("quit");
			}
		});
		Fresh.Run(() =>
		{
			string prefs = Path.Combine(Path.GetTempPath(), Prefs);
			using (var game = new Game(prefs))
			{
				// A new Game on the same file must load a best time above 10 s, and course select
				// must show it formatted by GUIController.formatTime.
				Assert.True(GameController.bestTimes[0, 0] > 10);
				game.ToMainMenu();
				game.ToCharacterSelect(1);
				game.Press(KeyCode.D, KeyCode.D);
				Assert.True(game.Shows("BEST TIME | " + GUIController.formatTime(GameController.bestTimes[0, 0])));
			}
			File.Delete(prefs);
		});
	}

	[Fact]
	public void GrandPrixRunsTheCupsFourCoursesAndEndsWithTheTrophy()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToGrandPrix();
				for (int race = 1; race <= 4; race++)
				{
					game.Wait(2);
					// The cup's courses load as levels 4 to 7 in order (3 + race).
					Assert.Equal(3 + race, Application.loadedLevel);
					game.Wait(20);
					// Between Escape and Backspace the places are checked: 1 to 8 must each appear
					// once, and sorting the racers by descending rawPosition must list places 1 to
					// 8 in order.
					game.Press(KeyCode.Escape);
					int[] places = GameController.racer.Select(r => (int)r.place).OrderBy(p => p).ToArray();
					Assert.Equal(Enumerable.Range(1, 8), places);
					var byProgress = GameController.racer.OrderByDescending(r => r.car.GetComponent<kartController>().rawPosition).Select(r => (int)r.place);
					Assert.Equal(Enumerable.Range(1, 8), byProgress);
					game.Press(KeyCode.Backspace);
					// Waits until every racer has finished; the results must then show the 10, 8
					// and 0 awards.
					game.UntilAllFinished(300);
					if (race == 4) Assert.Contains("thunder", AudioSource.played);
					game.Wait(3.5f);
					game.Next(2.5f);
					Assert.True(game.Shows("Race Results") && game.Shows("+ 10") && game.Shows("+ 8") && game.Shows("+ 0"));
					game.Next(2.5f);
					Assert.True(game.Shows("Standings (Race " + race + " / 4)"));
					Assert.Equal(GameController.racer[0].lastRacePosition, GameController.grandPrixResults[race - 1]);
					game.Next(0.5f);
					game.Press(KeyCode.Return);
				}
				game.Wait(5);
				Assert.Equal(2, Application.loadedLevel);
				// Each race hands out 10+8+6+4+3+2+1 = 34 points, with nothing for eighth, so four
				// races total 136.
				Assert.Equal(4 * (10 + 8 + 6 + 4 + 3 + 2 + 1), GameController.racer.Sum(r => r.points));
				Assert.True(game.Shows("Try Again!"));
				Assert.Equal("sad sky", RenderSettings.skybox.name);
				Assert.False(GameObject.Find("Trophy").GetComponent<Renderer>().enabled);
				Assert.Contains(GUI.drawn, d => d.texture != null && d.texture.name.StartsWith("rank "));
				game.Next(2.5f);
				Assert.Equal(GameController.GUIModes.MainMenu, GameController.GUIMode);
				Assert.Equal(1, Application.loadedLevel);
			}
		});
	}

	[Fact]
	public void VsRaceShowsTheChosenNumberOfRacesAndQuitBetweenRacesReturnsToTheMenu()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				game.ToCharacterSelect(2);
				game.Press(KeyCode.D, KeyCode.D, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
				// After these presses numberOfRaces must be 2, the count that the standings title
				// later shows.
				Assert.Equal(2, GameController.numberOfRaces);
				game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return);
				game.Wait(2);
				Assert.Equal(4, Application.loadedLevel);
				Assert.True(game.Shows("VS Race"));
				game.UntilAllFinished(300);
				game.Wait(3.5f);
				game.Next(2.5f);
				game.Next(2.5f);
				Assert.True(game.Shows("Standings (Race 1 / 2)"));
				game.Next(0.5f);
				Assert.True(game.Shows("Next Race") && game.Shows("Quit"));
				// Return on Next Race reopens Select Course, and two Backspace presses return to
				// NextRaceScreen; DownArrow and Return then pick Quit, which must load level 1 in
				// main-menu mode.
				game.Press(KeyCode.Return);
				Assert.True(game.Shows("Select Course"));
				game.Press(KeyCode.Backspace, KeyCode.Backspace);
				Assert.Equal(GameController.GUIModes.NextRaceScreen, GameController.GUIMode);
				game.Wait(0.3f);
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				game.Wait(2.5f);
				Assert.Equal(1, Application.loadedLevel);
				Assert.Equal(GameController.GUIModes.MainMenu, GameController.GUIMode);
			}
		});
	}
}
