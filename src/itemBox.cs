/*
 * Spins two child objects at random rates fixed at start, and can leave a particle effect when it
 * is removed.
 */
using UnityEngine;

public class itemBox : MonoBehaviour {
	public GameObject destructionParticles;
	Vector3[] randomRotation = new Vector3[2];
	public GameObject[] objectsToRotate = new GameObject[2];
	// Use this for initialization
	void Start () {
		randomRotation[0] = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		// The second child turns only about the vertical axis, at up to 100 degrees per second.
		// The first tumbles on all three axes.
		randomRotation[1] = new Vector3(0, Random.Range(-1f, 1f), 0);
	}
	
	// Update is called once per frame
	void Update () {
		objectsToRotate[0].transform.Rotate(randomRotation[0] * 100 * Time.deltaTime);
		objectsToRotate[1].transform.Rotate(randomRotation[1] * 100 * Time.deltaTime);
	}
	public void DestroyWithParticles(){
		Instantiate(destructionParticles, transform.position, transform.rotation);
		Destroy(gameObject);
	}
}
