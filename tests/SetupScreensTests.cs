/*
 * Checks the setup screens reached from the main menu: the player count limited by connected
 * joysticks, control schemes, character and kart choice, the race setup rows, cup select and
 * course select. Joystick counts are changed mid-test with Do("joysticks n"). A refused choice
 * shows up as the invalid sound from LastSound while the GUI mode stays put.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SetupScreensTests
{
	[Fact]
	public void PlayerCountIsCappedByTheJoysticksConnected()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				// With no joystick the count stops at 2; one joystick allows 3, a further
				// RightArrow still leaves 3, and two joysticks allow 4.
				game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				Assert.Equal(2, GameController.humanPlayers);
				game.Do("joysticks 1");
				game.Press(KeyCode.Return);
				Assert.Equal(3, GameController.humanPlayers);
				game.Press(KeyCode.RightArrow, KeyCode.Return);
				Assert.Equal(3, GameController.humanPlayers);
				game.Do("joysticks 2");
				game.Press(KeyCode.Return);
				Assert.Equal(4, GameController.humanPlayers);
			}
		});
	}

	[Fact]
	public void TakingAnotherPlayersSchemeSwapsAndASharedSchemeBlocksNext()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				game.Do("joysticks 1");
				game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
				game.Press(KeyCode.RightArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
				Assert.True(game.Shows("Select Controls"));
				// Player 1 taking scheme 1, which player 2 held, swaps them, so player 2 ends up
				// on 0.
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				Assert.Equal(1, GameController.racer[0].controlScheme);
				Assert.Equal(0, GameController.racer[1].controlScheme);
				game.Press(KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
				Assert.Equal(2, GameController.racer[1].controlScheme);
				// With no joysticks left, moving on must be refused with the invalid sound and
				// stay on ControlSetup; LeftArrow and Return then lead to SelectPlayers.
				game.Do("joysticks 0");
				game.Press(KeyCode.Backspace, KeyCode.RightArrow, KeyCode.Return);
				Assert.Equal("invalid", game.LastSound());
				Assert.Equal(GameController.GUIModes.ControlSetup, GameController.GUIMode);
				game.Press(KeyCode.LeftArrow, KeyCode.Return);
				Assert.Equal(GameController.GUIModes.SelectPlayers, GameController.GUIMode);
			}
		});
	}

	[Fact]
	public void EachPlayerChoosesCharacterThenKartAndCanBackOut()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				game.ToCharacterSelect(2, 2);
				game.Press(KeyCode.S);
				game.Wait(0.05f);
				// Both players must be shown on the same character, each labelled with its player
				// number.
				Assert.True(game.Shows("Nagol (P1)") && game.Shows("Nagol (P2)"));
				game.Press(KeyCode.D);
				// After D the kart stats labels appear; S then D must leave racer[0] on kartID 1
				// and show OK!.
				Assert.True(game.Shows("Speed:\nAcceleration:\nWeight:\nHandling:"));
				game.Press(KeyCode.S, KeyCode.D);
				Assert.Equal(1, GameController.racer[0].kartID);
				Assert.True(game.Shows("OK!"));
				// Two LeftArrow presses back out to ControlSetup.
				game.Press(KeyCode.LeftArrow, KeyCode.LeftArrow);
				Assert.Equal(GameController.GUIModes.ControlSetup, GameController.GUIMode);
			}
		});
	}

	[Fact]
	public void RaceSetupSetsClassCpusRacesItemsAndOnlyChooseOrder()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				game.ToCharacterSelect(2);
				game.Press(KeyCode.D, KeyCode.D);
				Assert.True(game.Shows("Race Setup"));
				// Two RightArrow presses on the class row give CC150.
				game.Press(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
				Assert.Equal(GameController.Classes.CC150, GameController.RaceClass);
				// Four LeftArrow presses and Return on this row must be refused, leaving CPUs
				// enabled.
				game.Press(KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.Return);
				Assert.Equal("invalid", game.LastSound());
				Assert.True(GameController.cpusEnabled);
				// These presses must leave cpuDifficulty at 0 and numberOfRaces at 1.
				game.Press(KeyCode.RightArrow, KeyCode.Return, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
				Assert.Equal(0, GameController.cpuDifficulty);
				Assert.Equal(1, GameController.numberOfRaces);
				// Return on the next row is refused, and RightArrow with Return then sets
				// ItemModes.None.
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				Assert.Equal("invalid", game.LastSound());
				game.Press(KeyCode.RightArrow, KeyCode.Return);
				Assert.Equal(GameController.ItemModes.None, GameController.ItemMode);
				game.Press(KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
				Assert.True(game.Shows("Select Course"));
				// With CPUs enabled, the field is filled to 8 racers.
				Assert.Equal(8, GameController.totalPlayers);
			}
		});
	}

	[Fact]
	public void CupSelectOpensOnlyTheFirstCupAndStartsItsFirstCourse()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				// After 150cc is picked, DownArrow and Return on a cup that is not open must play
				// the invalid sound.
				game.ToCharacterSelect(0);
				game.Press(KeyCode.D, KeyCode.D);
				game.Press(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
				Assert.Equal(GameController.Classes.CC150, GameController.RaceClass);
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				Assert.Equal("invalid", game.LastSound());
				// Choosing the first cup must show Loading... within 0.92 s with sceneChangingTo
				// 4, the level the Grand Prix test loads first.
				game.Press(KeyCode.LeftArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
				game.Wait(0.92f);
				Assert.True(game.Shows("Loading..."));
				Assert.Equal(4, GameController.sceneChangingTo);
			}
		});
	}

	[Fact]
	public void CourseSelectShowsBestTimesRefusesClosedCoursesAndStartsOpenOnes()
	{
		Fresh.Run(() =>
		{
			string prefs = Path.GetTempFileName();
			// Seeds a best time of 83.25 and a best lap of 27.5, which course select must format
			// as 1:23.250 and 0:27.500; the first course shown has no record and reads 0:00.000.
			File.WriteAllLines(prefs, new[] { "f\tLK8TTDt12bt\t83.25", "f\tLK8TTDt12bl\t27.5" });
			using (var game = new Game(prefs))
			{
				game.ToMainMenu();
				game.ToCharacterSelect(1);
				game.Press(KeyCode.D, KeyCode.D);
				Assert.True(game.Shows("BEST TIME | 0:00.000"));
				// Return on a closed course must play the invalid sound and start no scene change.
				game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
				Assert.Equal("invalid", game.LastSound());
				Assert.False(GameController.changingScenes);
				game.Press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow);
				Assert.True(game.Shows("BEST TIME | 1:23.250") && game.Shows("0:27.500 | BEST LAP"));
				game.Press(KeyCode.Return);
				// Return on an open course must start loading level 16.
				Assert.Equal(16, GameController.sceneChangingTo);
				Assert.True(GameController.changingScenes);
			}
			File.Delete(prefs);
		});
	}
}
