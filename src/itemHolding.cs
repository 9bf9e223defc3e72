/*
 * Holds an item's owner and whether it is held. Held items get zero velocity, and shells and
 * bananas become triggers while held. A rotateID of 0 or more keeps the item orbiting its parent
 * every frame.
 */
using UnityEngine;

public class itemHolding : MonoBehaviour {
	public GameObject owner;
	public bool inPlace = true;
	public int rotateID = -1;
	public float rotateRadius = 4, rotateHeight = 1;
	void Start () {
		if(rotateID >= 0){
			// IDs are spaced about 120 degrees apart at radius rotateRadius/2 + 2, turning at 4
			// radians per second; the default radius of 4 gives 4 units.
			transform.localPosition = new Vector3(Mathf.Cos(Time.fixedTime * 4 + (rotateID * Mathf.PI * 0.667f)) * ((rotateRadius/2) + 2), -(rotateHeight * 0.4f), Mathf.Sin(Time.fixedTime * 4 + (rotateID * Mathf.PI * 0.667f)) * ((rotateRadius/2) + 2));
			inPlace = true;
		}
	}
	void FixedUpdate () {
		if(inPlace){
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		if(GetComponent<shell>() != null || gameObject.name == "item_bananaPrefab(Clone)" || gameObject.name == "item_bananaPrefab"){
			GetComponent<Collider>().isTrigger = inPlace;
		}
	}
	void Update () {
		if(rotateID >= 0){
			transform.localPosition = new Vector3(Mathf.Cos(Time.fixedTime * 4 + (rotateID * Mathf.PI * 0.667f)) * ((rotateRadius/2) + 2), -(rotateHeight * 0.4f), Mathf.Sin(Time.fixedTime * 4 + (rotateID * Mathf.PI * 0.667f)) * ((rotateRadius/2) + 2));
			inPlace = true;
		}
		if(transform.position.y < -100){
			Destroy(gameObject);
		}
	}
}
