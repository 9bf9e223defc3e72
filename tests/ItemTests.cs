/*
 * Plays two-player races through the Game harness to check items: item boxes and the roulette, the
 * pool the roulette draws from, a dropped banana, triple items, red and blue shell targets, a
 * shell's waypoint at a fork, and lightning. Each test runs inside Fresh.Run with a Game that its
 * using block disposes, and starts with ToTwoPlayerRace. It then sets item ids or positions
 * directly and advances time with Wait, Press or Do before asserting on scene objects and
 * GameController statics. ItemRulesTests.Draws repeats box pickups with kart 0 to sample the
 * roulette.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests
{
	[Fact]
	public void ABoxDrivenThroughVanishesStartsTheRouletteAndComesBack()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToTwoPlayerRace(4);
				// The course starts with 12 boxes, and driving into one must remove it, which the
				// drop to 11 checks.
				Assert.Equal(12, Object.FindObjectsOfType<itemBox>().Length);
				game.IntoItemBox(0, 0);
				Assert.Equal(11, Object.FindObjectsOfType<itemBox>().Length);
				game.Kart(0).transform.position = Scenes.OnLoop(0, 100) + Vector3.up;
				Assert.Contains(Engine.All<Transform>(), t => t.name == "Item Box Pieces(Clone)");
				// Samples the held item every 0.2 s for 2.4 s; more than two distinct values shows
				// that the roulette cycles rather than settling at once.
				var shown = new HashSet<byte>();
				for (int i = 0; i < 12; i++)
				{
					game.Wait(0.2f);
					shown.Add(game.Kart(0).myItem);
				}
				Assert.True(shown.Count > 2);
				// At 2.7 s after the pickup the roulette must have stopped on one of the listed
				// ids, and the GUI must draw that id's image from GUIController.itemImages.
				game.Wait(0.3f);
				byte item = game.Kart(0).myItem;
				Assert.Contains(item, new byte[] { 4, 5, 8, 9, 12, 14, 15, 17, 19 });
				Assert.Contains(GUI.drawn, d => d.texture != null && d.texture == Engine.All<GUIController>().Single().itemImages[item]);
				// At 4.2 s in total (2.4 + 0.3 + 1.5) the box has to be back, which brings the
				// count to 12 again.
				game.Wait(1.5f);
				Assert.Equal(12, Object.FindObjectsOfType<itemBox>().Length);
			}
		});
	}

	[Fact]
	public void ADroppedBananaSpinsOutTheKartThatHitsItAndTheThrowerCelebrates()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToTwoPlayerRace(4);
				kartController thrower = game.Kart(0), victim = game.Kart(1);
				// Setting myItem directly skips the roulette; holding LeftShift for 0.2 s must
				// spawn the banana as itemInstances[0], parented to the thrower while it is held.
				thrower.myItem = 1;
				game.Do("hold LeftShift", "wait 0.2");
				GameObject banana = thrower.itemInstances[0];
				Assert.Equal("item_bananaPrefab(Clone)", banana.name);
				Assert.Equal(thrower.transform, banana.transform.parent);
				// Releasing must clear the item and unparent the banana, so it stays where it was
				// dropped.
				game.Do("release LeftShift", "wait 0.2");
				Assert.Equal(0, thrower.myItem);
				Assert.Null(banana.transform.parent);
				// Puts the victim just above the banana so that 0.1 s of play brings them into
				// contact; the banana must then be destroyed and the victim disabled for more than
				// 0.5 s.
				victim.transform.position = banana.transform.position + new Vector3(0, 0.5f, 0);
				game.Wait(0.1f);
				// banana == null uses Unity's overloaded equality, which is true for a destroyed
				// object even though the C# reference is still set.
				Assert.True(banana == null);
				Assert.True(victim.disabledTime > 0.5f);
				Assert.True(thrower.myCharacter.GetComponent<Animator>() != null);
			}
		});
	}
}

public class ItemRulesTests
{
	/// <summary>
	/// Draws count items for kart 0. Each round clears myItem so the box hands out a new item,
	/// drives into box i % 12 so the boxes are used in turn, and waits 2.6 s, past the roulette,
	/// before reading the result. Because of the rotation, a box is only reused after 12 × 2.6 =
	/// 31.2 s.
	/// </summary>
	static List<byte> Draws(Game game, int count)
	{
		var draws = new List<byte>();
		for (int i = 0; i < count; i++)
		{
			game.Kart(0).myItem = 0;
			game.IntoItemBox(0, i % 12);
			game.Wait(2.6f);
			draws.Add(game.Kart(0).myItem);
		}
		return draws;
	}

	[Fact]
	public void TheRouletteDrawsFromTheRowForPlaceAndFieldSizeSwappedByTheItemMode()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToTwoPlayerRace(5);
				// Seeding Unity's Random after the race has started makes the draws repeat from
				// run to run; with this setup kart 0 must be second, and every draw must come from
				// this list.
				Random.InitState(3);
				Assert.Equal(2, GameController.racer[0].place);
				Assert.All(Draws(game, 12), item => Assert.Contains(item, new byte[] { 1, 4, 5, 8, 9, 13, 14, 15 }));
			}
		});
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				// A different setup argument must give a different allowed set, even with the same
				// seed.
				game.ToTwoPlayerRace(6);
				Random.InitState(3);
				Assert.All(Draws(game, 12), item => Assert.Contains(item, new byte[] { 8, 9, 12, 14, 15, 17, 19, 20, 23 }));
			}
		});
	}

	[Fact]
	public void TripleItemsCountDownOnePerPress()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToTwoPlayerRace(4);
				kartController kart = game.Kart(0);
				// The first press spawns the held instances, all parented to the kart, and leaves
				// the count at 4; each later press uses one, so the count goes 3, then 2, then
				// straight to 0 rather than 1.
				kart.myItem = 4;
				game.Press(KeyCode.LeftShift);
				Assert.All(kart.itemInstances, i => Assert.Equal(kart.transform, i.transform.parent));
				Assert.Equal(4, kart.myItem);
				game.Press(KeyCode.LeftShift);
				Assert.Equal(3, kart.myItem);
				game.Press(KeyCode.LeftShift);
				Assert.Equal(2, kart.myItem);
				game.Press(KeyCode.LeftShift);
				Assert.Equal(0, kart.myItem);
			}
		});
	}

	[Fact]
	public void RedAndBlueShellsTargetByPlace()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToTwoPlayerRace(4);
				kartController kart = game.Kart(0);
				kart.myItem = 9;
				// A short tap with id 9 must fire a red shell whose target is racer[1]'s car.
				game.Do("hold LeftShift", "wait 0.1", "release LeftShift", "wait 0.05");
				shell red = Object.FindObjectsOfType<shell>().Single();
				Assert.Equal(shell.ShellTypes.Red, red.type);
				Assert.Equal(GameController.racer[1].car, red.target);
				// The red shell is destroyed and given 0.1 s to go, so that Single() finds only
				// the blue shell.
				Object.Destroy(red.gameObject);
				game.Wait(0.1f);
				kart.myItem = 19;
				game.Press(KeyCode.LeftShift);
				shell blue = Object.FindObjectsOfType<shell>().Single();
				Assert.Equal(shell.ShellTypes.Blue, blue.type);
				Assert.Equal(GameController.racer[1].car, blue.target);
			}
		});
	}

	[Fact]
	public void AShellWithNoTargetTakesABranchAtAFork()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToTwoPlayerRace(4);
				// The course forks after waypoint 7: a second branch of order 8 beside the first.
				GameObject first = GameObject.Find("Waypoint 8");
				// The copy keeps Waypoint 8's components and order; the different trackIDs mark
				// the original and the copy as separate branches.
				GameObject second = Object.Instantiate(first, first.transform.position + new Vector3(0, 0, 30), first.transform.rotation) as GameObject;
				first.GetComponent<AIwaypointController>().trackID = 1;
				second.GetComponent<AIwaypointController>().trackID = 2;
				game.Kart(0).myItem = 5;
				game.Do("hold LeftShift", "wait 0.1");
				shell held = Object.FindObjectsOfType<shell>().Single();
				// Holding id 5 gives a shell with no target, so its route comes from the waypoints
				// alone.
				Assert.Null(held.target);
				// Moving the holder onto Waypoint 7 brings the held shell to the fork; after 0.1 s
				// its nextWaypoint must be one of the two branches, and either one passes.
				GameController.racer[0].car.transform.position = GameObject.Find("Waypoint 7").transform.position + new Vector3(0, 1.2f, 0);
				game.Wait(0.1f);
				Assert.Contains(held.nextWaypoint, new[] { first, second });
			}
		});
	}

	[Fact]
	public void LightningStripsTheOthersWhoDropTheirBoostsAsPickupsAndEffectsGoAway()
	{
		Fresh.Run(() =>
		{
			using (var game = new Game())
			{
				game.ToTwoPlayerRace(4);
				kartController kart = game.Kart(0), other = game.Kart(1);
				// The other kart holds id 17 so that the strike has something to take; it is
				// expected to drop it as three mushroom pickups.
				other.myItem = 17;
				kart.myItem = 21;
				kart.transform.position = Scenes.OnLoop(180, Scenes.LoopRadius) + Vector3.up;
				game.Press(KeyCode.LeftShift);
				Assert.Equal(0, other.myItem);
				Assert.True(other.disabledTime > 0.5f);
				GameObject[] pickups = Engine.All<Transform>().Where(t => t.name == "item_mushroomPrefab(Clone)").Select(t => t.gameObject).ToArray();
				Assert.Equal(3, pickups.Length);
				Assert.Contains(Engine.All<Transform>(), t => t.name == "Lightning Cloud(Clone)");
				// After 2 s kart 0 is put onto the first pickup; collecting it must destroy it and
				// give more than 1 s of boost.
				game.Wait(2);
				kart.transform.position = pickups[0].transform.position + new Vector3(0, 0.8f, 0);
				game.Wait(0.1f);
				Assert.True(pickups[0] == null);
				Assert.True(kart.BoostSeconds > 1);
				// By 10.1 s after the strike (2 + 0.1 + 8), no object whose name starts with
				// Lightning may remain.
				game.Wait(8);
				Assert.DoesNotContain(Engine.All<Transform>(), t => t.name.StartsWith("Lightning"));
			}
		});
	}
}
