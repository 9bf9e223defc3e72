/*
 * Keeps a camera's image-effect and motion-blur components in step with the static toggles. Each
 * manager re-applies them on start and on level load, and UpdateAll pushes a change to all
 * managers.
 */
using UnityEngine;

public class imageEffectsManager : MonoBehaviour {
	public static bool fx_image_enabled = false;
	public static bool fx_motion_blur_enabled = false;
	public MonoBehaviour[] ImageEffects;
	public MonoBehaviour[] MotionBlur;
	public void OnLevelWasLoaded(){
		InstanceUpdate();
	}	
	public void Start () {
		InstanceUpdate();
	}
	public void InstanceUpdate () {
		for(int i = 0; i < ImageEffects.Length; i++){
			ImageEffects[i].enabled = GetComponent<Camera>().enabled ? fx_image_enabled : false;
		}
		for(int i = 0; i < MotionBlur.Length; i++){
			// Motion blur also needs exactly one human player.
			MotionBlur[i].enabled = GetComponent<Camera>().enabled && GameController.humanPlayers == 1? fx_motion_blur_enabled : false;
		}
	}
	public static void UpdateAll() {
		foreach (var go in FindObjectsOfType<imageEffectsManager>()){
			go.InstanceUpdate();
		}
	}
}
