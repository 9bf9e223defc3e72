/*
 * Checks the options menu. The first test changes settings, saves them to a prefs file in the temp
 * folder, and then starts a second Game on the same file to read them back. The second test checks
 * that Backspace leaves in two steps and that Credits and Erase Data respond.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	/// <summary>
	/// A fixed name, unlike GetTempFileName, lets both Fresh.Run blocks open the same file; it is
	/// deleted before the first run and after the second.
	/// </summary>
	const string Prefs = "kart-test-options.prefs";

	[Fact]
	public void ChoicesAreSavedAndFoundOnTheNextStart()
	{
		Fresh.Run(() =>
		{
			string prefs = Path.Combine(Path.GetTempPath(), Prefs);
			File.Delete(prefs);
			using (var game = new Game(prefs))
			{
				game.ToMainMenu();
				game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
				// The presses below are checked only through the read-back in the second block:
				// music off, metric on, image effects on, motion blur off, quality level 2, width
				// 1024 and full screen.
				Assert.True(game.Shows("Graphics Quality"));
				game.Press(KeyCode.RightArrow, KeyCode.Return);
				for (int i = 0; i < 5; i++) game.Press(KeyCode.RightArrow);
				game.Press(KeyCode.Return);
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				game.Press(KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.Return);
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				Assert.Equal(1024, Screen.width);
				game.Press(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
				Assert.True(Screen.fullScreen);
				game.Press(KeyCode.DownArrow, KeyCode.LeftArrow);
				Assert.Equal("Save", game.Highlighted());
				game.Press(KeyCode.Return);
				Assert.Equal(GameController.GUIModes.MainMenu, GameController.GUIMode);
			}
		});
		Fresh.Run(() =>
		{
			string prefs = Path.Combine(Path.GetTempPath(), Prefs);
			using (var game = new Game(prefs))
			{
				Assert.False(GameController.musicEnabled);
				Assert.True(GUIController.metric);
				Assert.True(imageEffectsManager.fx_image_enabled);
				Assert.False(imageEffectsManager.fx_motion_blur_enabled);
				Assert.Equal(2, QualitySettings.GetQualityLevel());
				Assert.Equal(1024, Screen.width);
				Assert.True(Screen.fullScreen);
			}
			File.Delete(prefs);
		});
	}

	[Fact]
	public void BackTakesTwoStepsAndCreditsAndEraseDataWork()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
				game.Press(KeyCode.RightArrow, KeyCode.Return, KeyCode.Backspace);
				Assert.Equal("Save", game.Highlighted());
				game.Press(KeyCode.Backspace);
				Assert.Equal(GameController.GUIModes.MainMenu, GameController.GUIMode);
				// Backing out without saving must leave the lowest bit of this stored integer
				// clear; the default of 1 makes a missing key fail the check.
				Assert.Equal(0, PlayerPrefs.GetInt("LK8OPtf", 1) & 1);
				game.Press(KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
				Assert.True(game.Shows("Credits"));
				game.Press(KeyCode.Backspace);
				Assert.Equal(GameController.GUIModes.OptionsMenu, GameController.GUIMode);
				game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.RightArrow);
				Assert.Equal("Erase Data", game.Highlighted());
				game.Press(KeyCode.Return);
				// Erase Data must turn music back on.
				Assert.True(GameController.musicEnabled);
			}
		});
	}
}
