/*
 * Checks lap counting, points and rank letters through Game helpers that cross checkpoints or
 * finish laps directly instead of driving. The first test seeds a temporary prefs file with a
 * record and checks that a slower run leaves it alone.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceRulesTests
{
	[Fact]
	public void LapsCountOverTheFinishLineBackwardsCrossingTakesOneAwayAndASlowerTimeKeepsTheBest()
	{
		Fresh.Run(() =>
		{
			string prefs = Path.GetTempFileName();
			// These lines are read back below as bestTimes[0,0] = 1 and bestTimes[0,1] = 0.5, so
			// the finished run is slower than both.
			File.WriteAllLines(prefs, new[] { "f\tLK8TTDt0bt\t1", "f\tLK8TTDt0bl\t0.5" });
			using (var game = new Game(prefs))
			{
				game.ToTimeTrial();
				game.Next(7.6f);
				kartController kart = game.Kart(0);
				// Crossing checkpoint 0 starts lap 1, checkpoints 1 to 5 leave the lap alone, and
				// 0 again makes it lap 2 with six passed. Crossing 5 after that counts as
				// backwards and takes one away, and crossing 0 again restores 6 without adding a
				// lap.
				game.CrossCheckpoint(0, 0);
				Assert.Equal(1, kart.highestLap);
				for (int cp = 1; cp <= 5; cp++) game.CrossCheckpoint(0, cp);
				Assert.Equal(1, kart.highestLap);
				game.CrossCheckpoint(0, 0);
				Assert.Equal(2, kart.highestLap);
				Assert.Equal(6, kart.checkpointsPassed);
				game.CrossCheckpoint(0, 5);
				Assert.Equal(5, kart.checkpointsPassed);
				game.CrossCheckpoint(0, 0);
				Assert.Equal(6, kart.checkpointsPassed);
				Assert.Equal(2, kart.highestLap);
				// Two more rounds of 1 to 5 and then 0 (cp % 6 turns 6 into 0) finish the race.
				for (int lap = 0; lap < 2; lap++)
					for (int cp = 1; cp <= 6; cp++) game.CrossCheckpoint(0, cp % 6);
				Assert.True(kart.finished);
				game.Wait(3.5f);
				game.Next(1.5f);
				Assert.True(game.Shows("Results"));
				Assert.False(game.Shows("NEW BEST!"));
				Assert.Equal(1f, GameController.bestTimes[0, 0]);
				Assert.Equal(0.5f, GameController.bestTimes[0, 1]);
			}
			File.Delete(prefs);
		});
	}

	[Fact]
	public void TwoRacersScoreTenAndFive()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToTwoPlayerRace(4);
				Assert.False(GameController.cpusEnabled);
				Assert.Equal(2, GameController.totalPlayers);
				game.Laps(0, 3);
				Assert.True(game.Kart(0).finished && game.Kart(1).finished);
				game.Wait(3.5f);
				game.Next(2.5f);
				Assert.True(game.Shows("+ 10") && game.Shows("+ 5"));
				Assert.Equal(new short[] { 10, 5 }, new[] { GameController.racer[0].points, GameController.racer[1].points });
			}
		});
	}

	[Fact]
	public void TheRankLetterFollowsTheFourRacePlaces()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToMainMenu();
				GameController.GUIMode = GameController.GUIModes.TrophyScreen;
				GameController.MasterGC.GoToScene(2);
				game.Wait(5);
				// Each case pairs four race places with the rank texture the trophy screen must
				// draw, from four firsts giving S down to a set that includes a seventh giving F.
				var cases = new[] { (new[] { 1, 1, 1, 1 }, "rank S"), (new[] { 1, 2, 2, 1 }, "rank A"), (new[] { 2, 2, 2, 1 }, "rank B"), (new[] { 3, 3, 3, 3 }, "rank C"), (new[] { 6, 6, 6, 6 }, "rank E"), (new[] { 6, 6, 6, 7 }, "rank F") };
				foreach (var (places, letter) in cases)
				{
					GameController.grandPrixResults = places;
					game.Wait(0.05f);
					Assert.Contains(GUI.drawn, d => d.texture != null && d.texture.name == letter);
				}
			}
		});
	}
}
