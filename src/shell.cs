/*
 * Drives a thrown shell of one of three kinds. Green takes a random 8 to 13 counted hits. Red and
 * blue follow AI waypoints toward a target kart chosen by race place, then home in on it once in
 * range. itemHolding pins the shell until it is thrown. SetTarget picks the target and first
 * heading, OnTriggerStay advances waypoints, Update switches to the kart once close, and
 * collisions wear down health or destroy the shell.
 */
using UnityEngine;

[RequireComponent(typeof(itemHolding))]
public class shell : MonoBehaviour {
	public ShellTypes type;
	public GameObject shellDestructionParticles;
	public GameObject visualShell;
	public GameObject visualBlueShellDetail;
	public Material[] shellColors = new Material[3];
	public GameObject explosionPrefab;
	public GameObject target;
	/// <summary>
	/// Set once within lock-on range and never cleared in this class; from then on, waypoint
	/// triggers stop changing the heading.
	/// </summary>
	bool closeToTarget;
	/// <summary>
	/// Stays null until SetTarget or a waypoint sets it; a red shell only steers once it has a
	/// value.
	/// </summary>
	Vector3? headingTo = null;
	byte currentWaypointPath;
	public GameObject nextWaypoint;
	public int health = 1;
	/// <summary>
	/// Counted down to 0 in Update. While above 0.05, red shells don't steer and waypoints don't
	/// set a heading; until it reaches 0, hits on the owner don't count.
	/// </summary>
	public float trackDelay = 0;
	public enum ShellTypes{
		Green, Red, Blue
	}
	// Use this for initialization
	void Start () {
		switch(type){
			case ShellTypes.Green:
				visualShell.GetComponent<Renderer>().material = shellColors[0];
				visualBlueShellDetail.GetComponent<Renderer>().enabled = false;
				health = Random.Range(8, 14);
				if(GetComponent<TrailRenderer>() != null){
					Destroy(GetComponent<TrailRenderer>());
				}
				break;
			case ShellTypes.Red:
				visualShell.GetComponent<Renderer>().material = shellColors[1];
				visualBlueShellDetail.GetComponent<Renderer>().enabled = false;
				health = 1;
				if(GetComponent<TrailRenderer>() != null){
					Destroy(GetComponent<TrailRenderer>());
				}
				break;
			case ShellTypes.Blue:
				visualShell.GetComponent<Renderer>().material = shellColors[2];
				visualBlueShellDetail.GetComponent<Renderer>().enabled = true;
				health = 1;
				break;
		}
		if(!visualBlueShellDetail.GetComponent<Renderer>().enabled){
			Destroy(visualBlueShellDetail);
		}
	}
	void FixedUpdate(){
		if(!GetComponent<itemHolding>().inPlace){
			if(type == ShellTypes.Red){
				if(nextWaypoint != null || closeToTarget){
					if(trackDelay <= 0.05f && target != null){
						if(headingTo.HasValue){
							// Red speed is at least 80, or 50 times the class factor (factor 2
							// gives 100), held until within 1 unit of the heading.
							GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(headingTo.Value - transform.position, 1) * Mathf.Max(80f, GameController.GetClassSpeedFactor() * 50);
						}
					}
				}
			}
			if(type == ShellTypes.Blue){
				GetComponent<Rigidbody>().useGravity = false;
				if(nextWaypoint != null || (closeToTarget && target != null)){
					// Blue ignores gravity and flies at least 160, or 90 times the class factor.
					GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(headingTo.Value - transform.position, 1) * Mathf.Max(160f, GameController.GetClassSpeedFactor() * 90);
				}
				if(closeToTarget){
					// Only the lower bound binds here, so blue can't descend more than 1.5 faster
					// than the target kart.
					GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, Mathf.Clamp(GetComponent<Rigidbody>().velocity.y, target.GetComponent<Rigidbody>().velocity.y - 1.5f, GetComponent<Rigidbody>().velocity.y + 3f), GetComponent<Rigidbody>().velocity.z);
				}
			}else{
				// Green and red shells may fall but never rise under their own velocity.
				GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, Mathf.Clamp(GetComponent<Rigidbody>().velocity.y, float.NegativeInfinity, 0), GetComponent<Rigidbody>().velocity.z);
			}
		}
	}
	// Update is called once per frame
	void Update () {
		trackDelay = Mathf.Max(0, trackDelay - Time.deltaTime);
		if(target != null){
			// Blue locks on within 45 units and red within 30; after that the heading follows the
			// kart every frame.
			if((Vector3.Distance(transform.position, target.transform.position) <= 45f && type == ShellTypes.Blue) || (Vector3.Distance(transform.position, target.transform.position) <= 30f && type == ShellTypes.Red)){
				closeToTarget = true;
				headingTo = target.transform.position;
			}
		}
	}
	public void SetTarget(int hplace){
		// Place 0 means last place; with 8 players it targets the kart in 8th.
		if(hplace == 0){
			hplace = GameController.totalPlayers;
		}
		target = null;
		for(int i = 0; i < GameController.totalPlayers; i++){
			// The owner is skipped, so the target stays null if the owner holds that place; if
			// several karts match, the last in racer order wins.
			if(GameController.racer[i].car.GetComponent<kartController>().place == hplace && GameController.racer[i].car != gameObject.GetComponent<itemHolding>().owner){
				target = GameController.racer[i].car;
			}
		}
		if(nextWaypoint != null){
			headingTo = nextWaypoint.transform.position;
		}
		if(type == ShellTypes.Blue && nextWaypoint != null){
			headingTo = nextWaypoint.transform.position + new Vector3 (0, 8, 0);
		}
	}
	void OnCollisionEnter(Collision col){
		if(col.contacts.Length < 1){
			return;
		}
		Vector3 position = col.contacts[0].point;
		
		// Contacts more than 0.2 below the shell's centre, such as the ground, don't wear it down.
		if(position.y - transform.position.y > -0.2f){
			if(col.gameObject != GetComponent<itemHolding>().owner || trackDelay == 0f){
				if(!(type == ShellTypes.Blue && target != null && headingTo.HasValue)){
					if(!GetComponent<itemHolding>().inPlace){
						health -= 1;
					}
					// A green shell with health 8 is destroyed on its 8th counted hit, provided
					// trackDelay is at most 0.02.
					if(health <= 0f && trackDelay <= 0.02f){
						DestroyWithParticles();
					}
				}
			}
		}
		// A banana destroys both itself and the shell, whether or not the hit counted.
		if(col.gameObject.name == "item_bananaPrefab(Clone)" || col.gameObject.name == "item_bananaPrefab"){
			DestroyWithParticles();
			Destroy(col.gameObject);
		}
	}
	void OnTriggerEnter(Collider col){
		// When two shells meet, the other leaves debris particles and this one vanishes without
		// any.
		if(col.GetComponent<shell>()){
			col.GetComponent<shell>().DestroyWithParticles();
			Destroy(gameObject);
		}else if(col.gameObject.name == "item_bananaPrefab(Clone)" || col.gameObject.name == "item_bananaPrefab"){
			DestroyWithParticles();
			Destroy(col.gameObject);
		}
	}
	void OnTriggerStay(Collider col){
		if(col.tag == "AI Waypoint"){
			AIwaypointController Wpc = col.GetComponent<AIwaypointController>();
			// The next order wraps to 0 past numberOfWaypoints.
			byte nextOrder = (byte)(Wpc.order + 1);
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
				if(currentWaypointPath == 0 && target != null){
					// At a fork, the shell first takes the target kart's branch, so it follows the
					// same route.
					currentWaypointPath = target.GetComponent<kartController>().currentWaypointPath;
				}
				// Without a target, or when the target kart's own branch is 0, a random branch
				// from 1 to the branch count is chosen and kept until the track narrows to a
				// single waypoint.
				if(currentWaypointPath == 0){
					currentWaypointPath = (byte)Random.Range(1, possibleWayponts.Length+1);
				}
				foreach(GameObject w in possibleWayponts){
					if(w.GetComponent<AIwaypointController>().trackID == currentWaypointPath){
						nextWaypoint = w;
					}
				}
			}
			// Blue shells aim 8 units above each waypoint.
			if(possibleWayponts.Length >= 1 && trackDelay <= 0.05f && !closeToTarget){
				headingTo = nextWaypoint.transform.position;
				if(type == ShellTypes.Blue){
					headingTo = nextWaypoint.transform.position + new Vector3 (0, 8, 0);
				}
			}
		}
	}
	public void DestroyWithParticles(){
		GameObject effect = Instantiate(shellDestructionParticles, transform.position, transform.rotation) as GameObject;
		effect.GetComponent<ParticleSystemRenderer>().material = visualShell.GetComponent<Renderer>().material;
		Destroy(gameObject);
	}
	public void Explode(){
		GameObject effect = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;
		// Gives a light blue blast credited to the owner.
		effect.GetComponent<explosionControl>().explColor = new Color(0, 0.7f, 1);
		effect.GetComponent<explosionControl>().owner = GetComponent<itemHolding>().owner;
		Destroy(gameObject);
	}
}
