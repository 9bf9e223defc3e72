/*
 * Tints the particles and light with explColor at start, then fades the light over time.
 */
using UnityEngine;

public class explosionControl : MonoBehaviour {

	public float timeElapsed = 0;
	public Color explColor;
	public GameObject owner;
	// Use this for initialization
	void Start () {
		transform.position += new Vector3(0, 1, 0);
		GetComponent<ParticleSystem>().startColor = explColor;
		GetComponent<Light>().color = explColor;
		GetComponent<ParticleSystem>().Play();
	}
	
	// Update is called once per frame
	void Update () {
		timeElapsed += Time.deltaTime;
		// Intensity starts at 2.84, peaks at 3.96 at 0.4 s, and clamps to 0 from about 1.15 s.
		GetComponent<Light>().intensity =  Mathf.Max(0, (-7 * (timeElapsed * timeElapsed)) + (5.6f * timeElapsed) + 2.84f);
	}
}
