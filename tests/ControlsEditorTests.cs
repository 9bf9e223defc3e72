/*
 * Checks the options menu's controls editor. Captured keys and joystick buttons land in LKInput,
 * survive a second fresh start through a shared prefs file, and drive the menus, and a reset row
 * brings back the defaults.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ControlsEditorTests
{
	const string Prefs = "kart-test-controls.prefs";

	static void OpenEditor(Game game)
	{
		game.ToMainMenu();
		// Three rows down is the options menu; two more open the editor, whose cursor starts on
		// Save.
		game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal("Save", game.Highlighted());
	}

	[Fact]
	public void RebindingIsKeptAcrossAStartAndDrivesTheMenuAndResetRestoresDefaults()
	{
		Fresh.Run(() =>
		{
			string prefs = Path.Combine(Path.GetTempPath(), Prefs);
			// Clears a file left by an earlier run, so the first start has the default bindings.
			File.Delete(prefs);
			using (var game = new Game(prefs))
			{
				OpenEditor(game);
				for (int i = 0; i < 6; i++) game.Press(KeyCode.UpArrow);
				Assert.Equal("Right", game.Highlighted());
				// Return starts a capture, and K becomes the binding.
				game.Press(KeyCode.Return, KeyCode.K);
				Assert.Equal(KeyCode.K, LKInput.Keyboard1.right);
				game.Press(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
				Assert.Equal("invalid", game.LastSound());
				game.Do("joysticks 1");
				for (int i = 0; i < 3; i++) game.Press(KeyCode.UpArrow);
				game.Press(KeyCode.Return, KeyCode.Joystick1Button7);
				Assert.Equal(KeyCode.Joystick1Button7, LKInput.Joystick1.accelerate);
				for (int i = 0; i < 9; i++) game.Press(KeyCode.DownArrow);
				game.Press(KeyCode.Return);
				Assert.Equal(GameController.GUIModes.OptionsMenu, GameController.GUIMode);
			}
		});
		Fresh.Run(() =>
		{
			string prefs = Path.Combine(Path.GetTempPath(), Prefs);
			// A prefs path passed in is not deleted on Dispose, so this start reads the first
			// start's bindings, and the file is removed by hand below.
			using (var game = new Game(prefs))
			{
				Assert.Equal(KeyCode.K, LKInput.Keyboard1.right);
				Assert.Equal(KeyCode.Joystick1Button7, LKInput.Joystick1.accelerate);
				game.ToMainMenu();
				game.ToCharacterSelect(0);
				game.Press(KeyCode.K);
				Assert.True(game.Shows("Standard Kart"));
				game.Press(KeyCode.A, KeyCode.A, KeyCode.A);
				OpenEditorFromControlSetup(game);
				// The row below Save resets the bindings to D and button 0.
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				Assert.Equal(KeyCode.D, LKInput.Keyboard1.right);
				Assert.Equal(KeyCode.Joystick1Button0, LKInput.Joystick1.accelerate);
			}
			File.Delete(prefs);
		});
	}

	static void OpenEditorFromControlSetup(Game game)
	{
		game.Press(KeyCode.Backspace, KeyCode.Backspace, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		game.Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
	}

	[Fact]
	public void TheKeyThatEndsACaptureDoesNotAlsoNavigate()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				OpenEditor(game);
				for (int i = 0; i < 7; i++) game.Press(KeyCode.UpArrow);
				// DownArrow ends the capture as Left's new key without moving the highlight; only
				// the next press moves to Right.
				game.Press(KeyCode.Return, KeyCode.DownArrow);
				Assert.Equal(KeyCode.DownArrow, LKInput.Keyboard1.left);
				Assert.Equal("Left", game.Highlighted());
				game.Press(KeyCode.DownArrow);
				Assert.Equal("Right", game.Highlighted());
			}
		});
	}
}
