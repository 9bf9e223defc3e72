/*
 * Holds one racer's picks, score and standing, and turns its character and kart ids into display
 * names and a four-value stats array using the static tables.
 */
using UnityEngine;

public class Racer {
	
	public byte characterID;
	public byte kartID;
	
	public bool isAI;
	
	public bool participating;
	
	public short points;
	public byte lastRacePosition;
	
	public byte controlScheme;
	public byte cpuDifficulty;
	public float cpuBias;
	
	public GameObject car;
	public byte place;
	
	public Racer ()
	{
		characterID = 0;
		kartID = 0;
		isAI = false;
		participating = true;
		points = 0;
		lastRacePosition = 0;
		controlScheme = 0;
		cpuDifficulty = 0;
		cpuBias = 1f;
		place = 0;
	}

	public static string[] charNames = new string[]{"Pellavan", "Nagol", "Waluigi", "Wario", "Jimmy", "Bike Obber", "Bob", "Speedy"};
	public static string[] kartNames = new string[]{"Standard Kart","Excavator", "Scogan Bus", "Cement Mixer", "Steamroller", "Shopping Cart"};

	/// <summary>
	/// Uses "Player N" (N = index + 1) when characterID has no name, and appends " (PN)" when
	/// another human racer shares the character. For example, if humans at indexes 0 and 2 both
	/// pick character 1, racer 2 gets " (P3)".
	/// </summary>
	public string getRacerName(Racer[] RacerList, int myPositionInList)
	{
		
		
		string returnString = "Player " + (myPositionInList + 1);
		
		// The clamp acts as a range check: the value is unchanged only if it already lies inside
		// the table.
		if (Mathf.Clamp(characterID, 0, charNames.Length - 1) == characterID)
		{
			returnString = charNames[characterID];
		}
		
		for (int i = 0; i < RacerList.Length; i++)
		{
			if (RacerList[i].characterID == characterID && i != myPositionInList && !RacerList[i].isAI)
			{
				returnString += " (P" + (myPositionInList + 1) + ")";
				break;
			}
		}
		return returnString;
	}
	
	public string getKartName()
	{
		string returnString = "Invisible Car";
		if (Mathf.Clamp(kartID, 0, kartNames.Length - 1) == kartID) {
			returnString = kartNames[kartID];
		}
		
		return returnString;
	}

	/// <summary>
	/// Returns {top speed, drift, weight, traction}; an unknown kart keeps 30, 2, 200 and 1. The
	/// character's weight is added, so kart 3 with character 2 gives 550 + 100 = 650.
	/// </summary>
	public float[] getKartStats()
	{
		// Nine entries, one more than the starting charNames, so character 8 also has a weight.
		float[] charWeightArray =  new float[]	{ 70,  75,  100, 150, 55,  80,  120,  35,   65  };
		float charWeight = 70;

		float[] kartWeightArray = new float[]	{ 275.0f, 425.0f, 325.0f, 550.0f, 475.0f, 150.0f };
		float kartWeight = 200f;

		float[] kartTractionArray=new float[]	{ 1f,		0.95f,	1.2f,	0.9f,	0.8f,	1.1f };
		float kartTraction=1f;

		float[] kartDriftArray =new float[]		{ 2.1f,		1.9f,	2.5f,	1.4f,	1.7f, 	3.4f };
		float kartDrift=2f;

		float[] kartTopSpeedArray = new float[]	{ 31.0f,    33.0f,  29.0f,  38.0f,  36.0f,  27.0f };
		float kartTopSpeed = 30f;

		if (Mathf.Clamp(kartID, 0, kartWeightArray.Length - 1) == kartID) {
			kartTopSpeed=kartTopSpeedArray[kartID];
			kartDrift=kartDriftArray[kartID];

			kartWeight=kartWeightArray[kartID];
			kartTraction=kartTractionArray[kartID];
		}
		
		if (Mathf.Clamp(characterID, 0, charWeightArray.Length - 1) == characterID) {
			charWeight = charWeightArray[characterID];
		}
		
		kartWeight += charWeight;
		
		return new float[4] {kartTopSpeed, kartDrift, kartWeight, kartTraction};
	}

	/// <summary>
	/// Unlike getRacerName, out-of-range ids clamp to the nearest entry, so charID 20 returns the
	/// last name.
	/// </summary>
	public static string getRacerNameUnbiased (int charID)
	{
		charID=Mathf.Clamp(charID, 0, charNames.Length-1);
		return charNames[charID];
	}
	public static string getKartNameUnbiased (int carID)
	{
		carID=Mathf.Clamp(carID, 0, kartNames.Length-1);
		return kartNames[carID];
	}
	/// <summary>
	/// Grows charNames to nine and fills the new last slot; repeat calls leave it at nine entries.
	/// </summary>
	public static void unlocLuc()
	{
		System.Array.Resize(ref charNames, 9);
		charNames[8]="Lucario";
	}
}
