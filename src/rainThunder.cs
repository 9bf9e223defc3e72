/*
 * Thunder plays first after 11 seconds and then every 7 to 20 seconds, each time lighting the
 * light for the next 7 frames.
 */
using UnityEngine;

public class rainThunder : MonoBehaviour {
	float timeToNextThunder = 11;
	int lightFrames = 0;
	public AudioClip thunderSound;
	// Update is called once per frame
	void Update () {
		timeToNextThunder -= Time.deltaTime;
		lightFrames -= 1;
		lightFrames = Mathf.Max(lightFrames, 0);
		if(lightFrames > 0){
			GetComponent<Light>().enabled = true;
		}else{
			GetComponent<Light>().enabled = false;
		}
		if(timeToNextThunder <= 0){
			GetComponent<AudioSource>().PlayOneShot(thunderSound);
			timeToNextThunder = Random.Range(7f, 20f);
			lightFrames = 8;
			// Red and blue vary between 0.8 and 1 while green stays at full.
			GetComponent<Light>().color = new Color(Random.Range(0.8f, 1f), 1f , Random.Range(0.8f, 1f));
		}
	}
}
