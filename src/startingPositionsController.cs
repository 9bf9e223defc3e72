/*
 * Spawns one kart per participating racer on the starting grid and copies that racer's setup and
 * kart stats onto the kart's controller. InitCars works in two passes over a shared slot array:
 * the first decides which racer goes in each grid slot, and the second instantiates a kart at that
 * slot's StartingPositions object. Each spawned kart is linked back to its racer through
 * GameController.racer[...].car.
 */
using UnityEngine;

public class startingPositionsController : MonoBehaviour {

	public GameObject[] StartingPositions = new GameObject[8];
	public GameObject kartObj;
	
	public void InitCars () {
		// Each index is a grid slot holding a racer index; -1 marks an empty slot, which the
		// second loop skips.
		int[] positions = {-1,-1,-1,-1,-1,-1,-1,-1};

		for (int i=0; i<8; i++) {
			if (GameController.racer[i].participating==true) {
				if (GameController.racer[i].lastRacePosition != 0) {
					// A racer who finished last race in position 1 takes slot 0, position 2 takes
					// slot 1, and so on.
					positions[Mathf.RoundToInt(GameController.racer[i].lastRacePosition-1)] = i;
				} else {
					// With no previous result, racers fill the grid in reverse: with totalPlayers
					// 8, racer 0 goes to slot 7 and racer 7 to slot 0.
					positions[Mathf.RoundToInt(GameController.totalPlayers-1-i)] = i;
				}
			}
		}

		for (int i=0; i<8; ++i) {
			if (positions[i]!=-1) {
				GameObject car = Instantiate(kartObj,StartingPositions[i].transform.position,transform.rotation) as GameObject;
				car.GetComponent<kartController>().playerID = (byte)positions[i];
				car.GetComponent<kartController>().kartID = GameController.racer[positions[i]].kartID;
				car.GetComponent<kartController>().characterID = GameController.racer[positions[i]].characterID;
				car.GetComponent<kartController>().AIHandicap = GameController.racer[positions[i]].cpuBias + Random.Range(-0.01f,0.01f); // slightly randomize the handicap
				car.GetComponent<kartController>().AIControlled = GameController.racer[positions[i]].isAI;

				// Apply the stats
				float classFactor = GameController.GetClassSpeedFactor();
				car.GetComponent<kartController>().characterID = GameController.racer[positions[i]].characterID;
				car.GetComponent<kartController>().kartID = GameController.racer[positions[i]].kartID;
				car.GetComponent<kartController>().nominalMaxSpeed = GameController.racer[positions[i]].getKartStats()[0] * classFactor; // nominal speed
				car.GetComponent<kartController>().acceleration = GameController.racer[positions[i]].getKartStats()[1] + 1f; // acceleration
				// A mass stat of 4 gives a rigidbody mass of 1.
				car.GetComponent<kartController>().GetComponent<Rigidbody>().mass = GameController.racer[positions[i]].getKartStats()[2] * .25f; // mass
				car.GetComponent<kartController>().SetSuspensionSprings(); // update suspension springs
				// Maps the stat into handling: a stat of 3 gives (3+1)/2 = 2.
				car.GetComponent<kartController>().handling = (GameController.racer[positions[i]].getKartStats()[3] + 1f) / 2f; // handling

				// Shows the racer index as 1-based, so index 0 becomes "Player 1 (Kart)".
				car.name = "Player " + (positions[i] + 1).ToString() + " (Kart)";
				// Attach the car object to a specific racer object in the GameController
				GameController.racer[positions[i]].car = car;
			}
		}

	}

}
