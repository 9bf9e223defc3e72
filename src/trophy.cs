/*
 * Each frame, eases the trophy toward (0,-7,0) and picks the skybox and trophy material from the
 * static place value. Places 1–3 show the gold, silver or bronze trophy under the happy skybox.
 * Place 0 hides the trophy under the happy skybox, and any other value hides it under the sad one.
 */
using UnityEngine;

public class trophy : MonoBehaviour {

	public Material happySkybox, sadSkybox;
	/// <summary>
	/// Static, so every trophy instance reads the same value.
	/// </summary>
	public static byte place = 0;
	public Material gold,silver,bronze;
	// Update is called once per frame
	void Update () {
		// Moves a deltaTime-scaled fraction of the remaining distance each frame, so the motion
		// slows as it nears the target.
		transform.position = Vector3.Lerp(transform.position,new Vector3(0,-7,0),Time.deltaTime*2);
		if (place == 1) {
			RenderSettings.skybox = happySkybox;
			GetComponent<Renderer>().material = gold;
			GetComponent<Renderer>().enabled = true;
		}  else if (place == 2) {
			RenderSettings.skybox = happySkybox;
			GetComponent<Renderer>().material = silver;
			GetComponent<Renderer>().enabled = true;
		}  else if (place == 3) {
			RenderSettings.skybox = happySkybox;
			GetComponent<Renderer>().material = bronze;
			GetComponent<Renderer>().enabled = true;
		}  else if (place == 0) {
			RenderSettings.skybox = happySkybox;
			GetComponent<Renderer>().enabled = false;
		} else {
			RenderSettings.skybox = sadSkybox;
			GetComponent<Renderer>().enabled = false;
		}
	}
}
