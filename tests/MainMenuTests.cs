/*
 * Walks the main menu by keyboard: DownArrow moves the highlight, Return opens the highlighted
 * screen, and two Backspace presses return to the menu with the highlight kept. RightArrow then
 * reaches Quit, and pressing Return there sets Application.quitting.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void CursorMovesOverTheButtonsAndEachOpensItsScreen()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				game.Press(KeyCode.DownArrow);
				Assert.Equal("Time Trials", game.Highlighted());
				game.Press(KeyCode.Return);
				Assert.True(game.Shows("Select Controls"));
				game.Press(KeyCode.Backspace, KeyCode.Backspace);
				Assert.Equal(GameController.GUIModes.MainMenu, GameController.GUIMode);
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				Assert.True(game.Shows("Select Number of Players"));
				game.Press(KeyCode.Backspace, KeyCode.Backspace);
				game.Press(KeyCode.DownArrow, KeyCode.Return);
				Assert.True(game.Shows("Options"));
				game.Press(KeyCode.Backspace, KeyCode.Backspace);
				Assert.Equal("Options", game.Highlighted());
				game.Press(KeyCode.RightArrow);
				Assert.Equal("Quit", game.Highlighted());
				// Checked false first, so that the later true can only come from the Return press.
				Assert.False(Application.quitting);
				game.Press(KeyCode.Return);
				Assert.True(Application.quitting);
			}
		});
	}
}
