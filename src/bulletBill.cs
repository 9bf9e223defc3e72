/*
 * Flies a projectile along the AI waypoint chain for about six seconds. Each waypoint trigger
 * picks the next waypoint, FixedUpdate pushes velocity toward a point 3 units above it, and Update
 * eases the rotation toward that heading.
 */
using UnityEngine;

public class bulletBill : MonoBehaviour {

	Quaternion goalAngle;
	public GameObject target;
	Vector3 headingTo;
	byte currentWaypointPath;
	public GameObject nextWaypoint;
	float timeRemaining = 6.1f;
	float speed = 1;
	// Use this for initialization
	void Start () {
		goalAngle = transform.rotation;
		// Class speed factor 0 gives a speed of 1; factor 1.5 gives 2.
		speed = (GameController.GetClassSpeedFactor() + 1.5f) / 1.5f;
	}
	void FixedUpdate () {
		if(nextWaypoint != null){
			// ClampMagnitude caps the direction at length 1, so the bill keeps a speed of 42 times
			// speed until it is within one unit of the point.
			GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(headingTo - transform.position, 1) * 42f * speed;
			goalAngle.SetLookRotation(headingTo - transform.position, transform.up);
			goalAngle.eulerAngles += new Vector3 (0, 90, 0);
		}
	}
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.Lerp(transform.rotation, goalAngle, Time.deltaTime * 2);
		timeRemaining -= Time.deltaTime;
		if(timeRemaining <= 0){
			Destroy(gameObject);
		}
	}
	void OnTriggerEnter (Collider col) {
		if(col.tag == "AI Waypoint"){
			AIwaypointController wpc = col.GetComponent<AIwaypointController>();
			byte nextOrder = (byte)(wpc.order + 1);
			
			// Past the last order the chain wraps back to waypoint 0.
			if(nextOrder > GameController.numberOfWaypoints){
				nextOrder = 0;
			}
			GameObject[] waypoints = GameObject.FindGameObjectsWithTag("AI Waypoint");
			GameObject[] possibleWayponts = new GameObject[0];
			foreach(GameObject w in waypoints){
				if(w.GetComponent<AIwaypointController>().order == nextOrder){
					System.Array.Resize<GameObject>(ref possibleWayponts, possibleWayponts.Length + 1);
					possibleWayponts[possibleWayponts.Length - 1] = w.gameObject;
				}
			}
			if(possibleWayponts.Length == 1){
				nextWaypoint = possibleWayponts[0];
				currentWaypointPath = 0;
			}else{
				// At a fork a branch from 1 to the branch count is picked once and matched against
				// trackID. It is kept until a single-waypoint stretch resets it to 0.
				if(currentWaypointPath == 0){
					currentWaypointPath = (byte)Random.Range(1, possibleWayponts.Length+1);
				}
				foreach(GameObject w in possibleWayponts){
					if(w.GetComponent<AIwaypointController>().trackID == currentWaypointPath){
						nextWaypoint = w;
					}
				}
			}
			headingTo = nextWaypoint.transform.position + new Vector3 (0, 3, 0);
		}
	}
}
