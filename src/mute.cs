/*
 * If muted at start, turns off the listener and every audio source. Afterwards it keeps the
 * listener off while muted and, with dynamicChange, turns it back on when unmuted.
 */
using UnityEngine;

public class mute : MonoBehaviour {
	public bool dynamicChange;
	// Use this for initialization
	void Start () {
		if(GameController.mute){
			GetComponent<AudioListener>().enabled = false;
			foreach(AudioSource aud in FindObjectsOfType(typeof(AudioSource))){
				aud.enabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(GameController.mute && GetComponent<AudioListener>().enabled){
			GetComponent<AudioListener>().enabled = false;
		}else{
			if(dynamicChange && !GameController.mute){
				GetComponent<AudioListener>().enabled = true;
			}
		}
	}
}
