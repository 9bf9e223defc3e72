/*
 * When the static flag is set outside time trials, Awake restyles the loaded track. Listed objects
 * get the rainbow physics material and mostly invisible materials, other listed objects are
 * hidden, and the sun, music, skybox and fog change. Enable and Disable only set the flag, so it
 * affects objects whose Awake runs afterwards.
 */
using UnityEngine;

public class rainbowRoundabout : MonoBehaviour {
	public Material rainbowMaterial;
	public PhysicMaterial rainbowMaterialPhysics;
	public Material invisibleMaterial;
	public Color newSunColor;
	public Color newFogColor;
	public Material newSkybox;
	public AudioClip rainbowMusic;
	public GameObject[] Rainbowify;
	public GameObject[] Hide;
	static bool activated;
	void Awake(){
		if(activated && GameController.GameMode != GameController.GameModes.TimeTrials){
			if(Application.loadedLevel == 5){
				GameController.trackName = "Rainbow Roundabout";
				GameController.cupName = "Super Duper Cup";
			}
			for (int i = 0; i < Rainbowify.Length; i++) {
				if(Rainbowify[i].GetComponent<Collider>() != null){
					Rainbowify[i].GetComponent<Collider>().material = rainbowMaterialPhysics;
				}
				if(Rainbowify[i].GetComponent<Renderer>() != null){
					Material[] mats = new Material[Rainbowify[i].GetComponent<Renderer>().materials.Length];
					for (int m = 0; m < Rainbowify[i].GetComponent<Renderer>().materials.Length; m++) {
						mats[m] = invisibleMaterial;
						// Every slot defaults to invisible. Slot 0 turns rainbow with 2 or more
						// materials, and slot 1 with 4 or more, so 4 materials give rainbow,
						// rainbow, invisible, invisible, and a single material goes fully
						// invisible.
						if((Rainbowify[i].GetComponent<Renderer>().materials.Length > 1 && m == 0) || (Rainbowify[i].GetComponent<Renderer>().materials.Length > 3 && m == 1)){
							mats[m] = rainbowMaterial;
						}
					}
					Rainbowify[i].GetComponent<Renderer>().materials = mats;
				}
			}
			for (int i = 0; i < Hide.Length; i++) {
				Hide[i].SetActive(false);
			}
			GameObject.Find("Sun").GetComponent<Light>().color = newSunColor;
			GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<TrackCameraBehavior>().trackMusic = rainbowMusic;
			GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<TrackCameraBehavior>().musicVolume = 0.8f;
			RenderSettings.skybox = newSkybox;
			RenderSettings.fogColor = newFogColor;
		}
	}
	public static void Enable(){
		activated = true;
	}
	
	public static void Disable(){
		activated = false;
	}
}
