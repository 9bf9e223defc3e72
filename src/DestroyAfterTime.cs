using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
	public float timeBeforeDestrucion = 1f;
	// Use this for initialization
	void Start () {
		// The value is in seconds and is read only once, in Start.
		Destroy(gameObject, timeBeforeDestrucion); // The object this script is attached to will be destroyed after X time.
	}
}
