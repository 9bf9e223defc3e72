/*
 * Starts the game from a seeded prefs file and checks startup. The stored values must be loaded
 * before any wait, and the title screen must show START and a version line. Only after the intro
 * does Next reach level 1, the main menu, with Grand Prix highlighted and the confirm sound
 * played.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TitleLoadsPrefsShowsSplashAndVersionAndStartOpensTheMainMenuOnlyAfterTheIntro()
	{
		Fresh.Run(() =>
		{
			string prefs = Path.GetTempFileName();
			File.WriteAllLines(prefs, new[] { "f\tLK8TTDt0bt\t75.5", "i\tLK8OPtf\t12" });
			using (var game = new Game(prefs))
			{
				Assert.Equal(75.5f, GameController.bestTimes[0, 0]);
				Assert.False(GameController.musicEnabled);
				Assert.True(GUIController.metric);
				Assert.True(GameController.racer[1].isAI && !GameController.racer[0].isAI);
				game.Wait(1);
				game.Next(3.5f);
				Assert.Equal(0, Application.loadedLevel);
				Assert.True(game.Shows("START"));
				Assert.StartsWith("V 1.0 (2015-6-1)", Engine.All<GUIText>().Single().text);
				Assert.All(Engine.All<TextMesh>(), t => Assert.NotEmpty(t.text));
				game.Next(1.5f);
				Assert.Equal(1, Application.loadedLevel);
				Assert.Equal("Grand Prix", game.Highlighted());
				Assert.Contains("sounds: confirm", game.Screen());
			}
		});
	}
}
