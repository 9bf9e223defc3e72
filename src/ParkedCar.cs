/*
 * Swaps this placeholder for a random car model under the same parent, tints it from a random
 * point on the gradient, then deletes itself.
 */
using UnityEngine;
public class ParkedCar : MonoBehaviour {
	public GameObject[] models = new GameObject[3];
	public Gradient colors = new Gradient();
	void Start(){
		GameObject car = Instantiate(models[Random.Range(0, models.Length)], transform.position, transform.rotation) as GameObject;
		car.transform.parent = transform.parent;
		car.GetComponent<MeshRenderer>().materials[0].color = colors.Evaluate(Random.Range(0f, 1f));
		Destroy(gameObject);
	}
}
