/*
 * Emits 25 smoke particles per second while activated, and none otherwise.
 */
using UnityEngine;

public class exhaustSmokeEffect : MonoBehaviour {
	public bool activated;
	public ParticleSystem subemitter;
	void Update () {
		if(activated){
			subemitter.emissionRate = 25;
		}else{
			subemitter.emissionRate = 0;
		}
	}
}
