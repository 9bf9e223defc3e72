/*
 * Drives one racer, human or computer, through a race. Start lays out the kart body, wheels,
 * effects, split-screen camera and input scheme from kartID, characterID, playerID and
 * GameController settings. Update then turns player input or waypoint-following AI into throttle
 * and steering values, and FixedUpdate hands those to four WheelColliders as motor torque and
 * steer angle. Update also runs the hop-and-drift boost, the countdown start boost, boost pads,
 * the item roulette and each item's press, hold and release handling. Trigger and collision
 * callbacks count checkpoints and laps, pick the next AI waypoint and apply hits, with other
 * racers reached through GameController.racer. Hits go through Impact, which sets disabledTime and
 * disabledType; Update counts that timer down while FixedUpdate plays the matching spin, roll or
 * recovery glide.
 */
using UnityEngine;

public class kartController : MonoBehaviour 
{	
	/// <summary>
	/// Seconds of boost left. While it is above zero, Update raises the speed cap and pushes the
	/// throttle, and each frame subtracts Time.deltaTime down to zero. Drift release, boost pads
	/// and the start boost set it outright; power-up items add to it.
	/// </summary>
	public float BoostSeconds=0;
	
	public AudioClip[] impactSounds = new AudioClip[3];
	
	public AudioClip lapCompleteSound;
	public AudioClip finalLapSound;
	public AudioClip victorySound;
	public AudioClip defeatSound;
	
	public byte playerID=0;
	public GameObject myCharacter;
	/// <summary>
	/// Picks the mesh as kartID%6 and, for values 1 to 5, a body and wheel layout in Start; any
	/// other value keeps the default layout.
	/// </summary>
	public byte kartID=0;	
	/// <summary>
	/// Collider size chosen in Start, kept so that items can be placed relative to the kart's
	/// length, height and width (x, y, z).
	/// </summary>
	private Vector3 kartDimensions;
	
	public byte characterID=0;
	public bool activated=false;	
	public bool racing=false;	
	public bool finished=false;	
	public bool AIControlled=false;
	/// <summary>
	/// While AIControlled, scales realMaxSpeed and, when above 1, the throttle gain, and picks the
	/// AI start boost. Each AI waypoint crossing nudges it by up to ±0.002, capped by difficulty.
	/// </summary>
	public float AIHandicap=1;
	/// <summary>
	/// Forces input reading, timing, engine audio and wheel torque on whatever the race state, and
	/// skips the random first heading and the countdown boost build-up.
	/// </summary>
	public bool manualOverride=false;
	
	public float time=0;
	/// <summary>
	/// Index into checkPointController.checkpointObjects of the checkpoint being approached: one
	/// past the highest order passed this lap, wrapping at the checkpoint count.
	/// </summary>
	public sbyte checkpointNext=0;
	/// <summary>
	/// Order of the last checkpoint trigger entered, -1 for none; the checkpoint handler compares
	/// each new order against it to tell forward crossings from backward ones.
	/// </summary>
	[SerializeField]
	private sbyte checkpointPassedLast=-1;
	/// <summary>
	/// Highest order passed since the finish line; crossing the finish line resets it to the finish
	/// line's order.
	/// </summary>
	private sbyte checkpointPassedHighest=-1;
	/// <summary>
	/// Net count of forward checkpoint passes. It starts at -1 so that the first finish-line
	/// crossing makes it 0; laps and rawPosition are derived from it.
	/// </summary>
	public int checkpointsPassed=-1;
	public GameObject nextWaypoint;
	private GameObject lastWaypoint;
	private Vector3 headingTo;
	/// <summary>
	/// Progress score: checkpoints passed plus the fraction of the way to the next one, or 99999
	/// minus race time once finished, so a larger value means further ahead.
	/// </summary>
	public float rawPosition=0;
	
	private bool audioActive=true;
	/// <summary>
	/// Target yaw in degrees for the visual model: 90 at rest, shifted 20 either way while drifting
	/// or hopping.
	/// </summary>
	private float rotateOffsetGoal=90;
	
	/// <summary>
	/// Recomputed from checkpointsPassed at each checkpoint, so it can drop when driving backwards;
	/// highestLap only grows.
	/// </summary>
	private byte currentLap=0;	
	public byte highestLap=0;
	public byte place=0;
	
	/// <summary>
	/// Branch chosen where several AI waypoints share an order. 0 means none chosen yet; otherwise
	/// it matches a waypoint's trackID.
	/// </summary>
	public byte currentWaypointPath=0;
	
	/// <summary>
	/// Throttle and steering that FixedUpdate applies to the wheels. Update first fills them with
	/// raw input or AI output, then turns moveForward into a speed-limited drive value and
	/// moveRight into steering that depends on speed and drift.
	/// </summary>
	private float moveForward = 0;
	private float moveRight = 0;
	
	/// <summary>
	/// Smoothed throttle and AI steering, lerped toward their goals so that AI input ramps rather
	/// than jumps.
	/// </summary>
	private float dummyForward = 0;
	private float dummyRight = 0;
	
	private float throttleGoal=1;
	private float steeringGoal=0;
	/// <summary>
	/// Direction of the current AI drift zone, used as the steering sign when the zone is tight.
	/// </summary>
	private sbyte zoneDriftDir=0;
	private bool AIinzoneA=false;
	private bool AIdriftTight=false;
	
	public LKInput.ControlType InputMethod;
	public bool lookBehindButton = false;
	/// <summary>
	/// Raw drift/hop button state this frame. Update derives Hold, Press and Release from it by
	/// edge detection; Press and Release each stay true for a single frame.
	/// </summary>
	private bool jumpButton= false;	
	private bool jumpButtonHold= false;	
	private bool jumpButtonPress= false;	
	private bool jumpButtonRelease= false;	
	/// <summary>
	/// Set by a grounded hop and cleared only when a drift starts; a drift can begin only while it
	/// is set.
	/// </summary>
	private bool jumped=false;
	private bool drifting=false;	
	/// <summary>
	/// Grows during a drift by Time.deltaTime times steering squared. Passing 0.8 raises
	/// driftBoostType to 1, and passing 1.6 raises it to 2.
	/// </summary>
	private float driftScore=0;
	/// <summary>
	/// 0, 1 or 2. Picks the spark colour and rate, and sets the boost on release to
	/// driftBoostType*0.85 seconds.
	/// </summary>
	private byte driftBoostType=0;
	public GameObject myCamera;
	/// <summary>
	/// Seconds of throttle held during the countdown, or a value drawn for AI, judged once the
	/// track camera's timePassed reaches 15.
	/// </summary>
	private float initialBoost;
	/// <summary>
	/// +1 or -1 for the side of the current drift, 0 when not drifting; the AI rays also compare
	/// against it.
	/// </summary>
	public sbyte driftInside;
	
	public GameObject collisionSparkObj;
	
	public GameObject driftSparkObj;
	/// <summary>
	/// Two particle emitters under wheels 2 and 3, driven each frame by sparkRate and sparkColor.
	/// </summary>
	private GameObject[] driftSparkObjs=new GameObject[2];
	private float sparkRate=50;
	private Color sparkColor=new Color(0.2f,0.2f,0.2f);
	
	public GameObject exhaustParticleEffectPrefab;

	/// <summary>
	/// Two exhaust effects, switched on while BoostSeconds is above 0.01.
	/// </summary>
	private GameObject[] exhaustParticleEffect=new GameObject[2];
	private Vector3 exhaustParticleEffectLocation;
	
	/// <summary>
	/// True when wheel 2 or 3 touched the ground this Update; hops, drift starts and sparks depend
	/// on it.
	/// </summary>
	private bool onGround=true;
	
	/// <summary>
	/// Visual wheels, matched by index to WheelColliders. Indices 0 and 1 steer and share one
	/// offset, 2 and 3 share the other, and odd indices sit on the mirrored side.
	/// </summary>
	public GameObject[] Wheels = new GameObject[4];
	public WheelCollider[] WheelColliders = new WheelCollider[4];
	/// <summary>
	/// Signed speed along the kart, derived in FixedUpdate from wheel collider 0's rpm.
	/// </summary>
	public float horizVelocity=0;
	public float wheelRotation=0;
	/// <summary>
	/// Visual steer angle target for wheels 0 and 1; wheelRotation eases toward it in Update.
	/// </summary>
	private float wheelRotationGoal=0;
	private float wheelRotationDifference=0;
	public float nominalMaxSpeed = 30;
	public float acceleration= 2;
	/// <summary>
	/// Top speed used by the throttle formula, rebuilt each Update from nominalMaxSpeed with boost,
	/// AI handicap and lightning applied.
	/// </summary>
	private float realMaxSpeed= 30;
	public float handling= 1;
	
	public GameObject[] characterPrefabs = new GameObject[9];
	
	public GameObject kartModelGameObjectVisual;
	public Mesh[] kartModels = new Mesh[6];
	
	//Items
	public float disabledTime=0;
	/// <summary>
	/// Seconds spent upside down; 2 s starts a recovery.
	/// </summary>
	private float stuckTime=0;
	/// <summary>
	/// 0 for none; 1 for the recovery glide to the last waypoint (stuck, stationary, fallen or out
	/// of bounds); 2, 3 and 4 for the three Impact reactions animated in FixedUpdate. Cleared when
	/// disabledTime reaches zero.
	/// </summary>
	private byte disabledType=0;
	private float stationaryTime=0;
	
	/// <summary>
	/// Time per lap, indexed by highestLap.
	/// </summary>
	public float[] lapTime = new float[10];
	
	/// <summary>
	/// True during the roulette started by an item box; myItem shows random values until itemTimer
	/// runs out.
	/// </summary>
	private bool choosingItem=false;
	/// <summary>
	/// Held item id, 0 for none. For orbiting groups the id also encodes how many are left: ids 2
	/// to 4, 6 to 8 and 10 to 12 are one to three above the bases 1, 5 and 9.
	/// </summary>
	public byte myItem=0;
	/// <summary>
	/// Roulette countdown, set to 2.5 s when an item box is taken.
	/// </summary>
	private float itemTimer=0;
	/// <summary>
	/// Running time of items 18 and 22; when it reaches zero while equipped, the item is removed.
	/// </summary>
	private float itemUseTimer=0;
	private float starTimer=0;
	/// <summary>
	/// While positive, realMaxSpeed is halved; set by another racer's item 21.
	/// </summary>
	private float lightningLeft=0;
	private bool invincible=false;
	public GameObject[] itemPrefabs = new GameObject[10];
	/// <summary>
	/// Spawned item objects. Slot 0 holds a single held item, and slots 0 to 2 hold the orbiting
	/// trio. A slot counts as held only while its object is still parented to this kart.
	/// </summary>
	public GameObject[] itemInstances=new GameObject[3];
	private bool itemButton=false;	
	private bool itemButtonHold=false;	
	private bool itemButtonPress=false;	
	private bool itemButtonRelease=false;
	/// <summary>
	/// Chooses the throw side. Above the threshold, items go toward -transform.right; below the
	/// negative threshold, toward +transform.right.
	/// </summary>
	private float itemDirectionAxis;
	/// <summary>
	/// Set once an item is out and in use. Orbiting groups need it so that each press fires one
	/// orbiter, and items 18 and 22 use it as their active flag.
	/// </summary>
	private bool itemEquipped=false;
	
	/// <summary>
	/// Runs once. Wheel and collider layout come before the spark and exhaust spawns so those start
	/// at the final wheel positions. The reparenting under kartModelGameObjectVisual comes last so
	/// that the model's yaw turns every visual with it.
	/// </summary>
	void Start()
	{
		// Volume shrinks with split-screen players: sqrt(1/players)*0.5 is 0.5 for one player and
		// 0.25 for four. Max keeps a zero count from dividing by zero.
		GetComponent<AudioSource>().volume=Mathf.Sqrt(1.0f/Mathf.Max(GameController.humanPlayers,1))*0.5f;
		
		// Draw distance drops as the screen is shared: 1500/1+500 = 2000 for one player,
		// 1500/4+500 = 875 for four.
		myCamera.GetComponent<Camera>().farClipPlane=(1500f)/GameController.humanPlayers+500;
			
		// Both waypoints start at the finish line; lastWaypoint is also where the recovery glide
		// returns to.
		nextWaypoint=AIwaypointController.finishLine;	
		lastWaypoint=AIwaypointController.finishLine;
		
		// A random x/z jitter of up to 2 units on the first aim point spreads karts apart off the
		// grid.
		if(!manualOverride)
			headingTo=nextWaypoint.transform.position+new Vector3(Random.Range(-2f,2f),0,Random.Range(-2f,2f));
		
		// Starts at the difference between the two checkpoint counts, which is 0 when they agree.
		checkpointPassedLast=(sbyte)(GameController.numberOfCheckpoints-checkPointController.numberOfCheckpoints);
		
		realMaxSpeed=nominalMaxSpeed;
		
		//generate proper rotation for spark to spawn 
		Quaternion rotateOffset=driftSparkObj.transform.rotation;
		// The spark rotation is the prefab's Euler angles plus the kart's, component by component.
		rotateOffset.eulerAngles=new Vector3(rotateOffset.eulerAngles.x+transform.rotation.eulerAngles.x,rotateOffset.eulerAngles.y+transform.rotation.eulerAngles.y,rotateOffset.eulerAngles.z+transform.rotation.eulerAngles.z);
		
		Vector3 charaterLocation;
		Vector3 characterOffset;
		Vector3 wheelOffsetF;
		Vector3 wheelOffsetB;
		Vector3 wheelScaleF;
		Vector3 wheelScaleB;
		Vector3 kartSize;

		// Kart type affects body and wheel locations and scale		
		
		charaterLocation=new Vector3(2.0f,-0.3f,0.475f);
		
		// These defaults serve kartID 0 and any id outside 1 to 5.
		characterOffset=new Vector3(0.4f,-0.3f,0);
		wheelOffsetB=new Vector3(-1.1f,-0.5f,0.9f);
		wheelScaleF=new Vector3(1f,1f,1);
		wheelOffsetF=new Vector3(1.3f,-0.4f,0.95f);
		
		wheelScaleB=new Vector3(2f,1.2f,1.2f);
		kartSize=new Vector3(4f,1f,2f);
		
		// Modulo 6 keeps any kartID inside the six-entry mesh array.
		kartModelGameObjectVisual.GetComponent<MeshFilter>().mesh=kartModels[kartID%6];
		
		// Each case overrides offsets, scales, collider size and box-collider centre. Cases 1 and
		// 4 also hide one pair of wheel renderers.
		switch(kartID)
		{
			
		case 1:
			wheelOffsetB=new Vector3(-0.7f,-0.74f,0.65f);
			wheelScaleF=new Vector3(0.81f,0.9f,0.9f);
			wheelOffsetF=new Vector3(1.4f,-0.72f,0.75f);
			
			Wheels[2].GetComponent<Renderer>().enabled=false;
			Wheels[3].GetComponent<Renderer>().enabled=false;
			
			wheelScaleB=new Vector3(1f,0.9f,0.9f);
			
			charaterLocation=new Vector3(1.95f,-0.1f,0.63f);
			
			characterOffset=new Vector3(0.3f,-0.2f,-0.4f);
			
			kartSize=new Vector3(3.35f,1.2f,2.2f);
			
			GetComponent<BoxCollider>().center=new Vector3(0.2f,0,0);
			break;
			
			
		case 2:
			wheelOffsetB=new Vector3(-1.1f,-0.5f,1);
			wheelScaleF=new Vector3(1,1.2f,1.2f);
			wheelOffsetF=new Vector3(1.3f,-0.5f,1);
			
			wheelScaleB=new Vector3(1.4f,1.2f,1.2f);
			
			charaterLocation=new Vector3(2.05f,-0.685f,0.75f);
			
			characterOffset=new Vector3(-0.5f,-0.2f,0);
			
			kartSize=new Vector3(4f,1.2f,2f);
			
			GetComponent<BoxCollider>().center=new Vector3(0.0f,0,0);
			break;
			
		case 3:
			wheelOffsetB=new Vector3(-1.1f,-0.5f,0.8f);
			wheelScaleF=new Vector3(1,1.2f,1.2f);
			wheelOffsetF=new Vector3(1.3f,-0.5f,0.8f);
			
			wheelScaleB=new Vector3(1,1.2f,1.2f);
			
			charaterLocation=new Vector3(2.05f,-0.685f,0.55f);
			
			characterOffset=new Vector3(-0.5f,-0.2f,0);
			
			kartSize=new Vector3(4f,1.2f,2f);
			
			GetComponent<BoxCollider>().center=new Vector3(0.0f,0,0);
			break;
			
		case 4:
			wheelOffsetB=new Vector3(-1.4f,-0.25f,1.2f);
			wheelScaleF=new Vector3(1.6f,1.9f,1.9f);
			wheelOffsetF=new Vector3(1.3f,-0.5f,0.9f);
			
			wheelScaleB=new Vector3(1.6f,1.6f,1.6f);
			
			Wheels[0].GetComponent<Renderer>().enabled=false;
			Wheels[1].GetComponent<Renderer>().enabled=false;	
			
			charaterLocation=new Vector3(0.38f,0.9f,0.95f);
			
			characterOffset=new Vector3(0.5f,-0.15f,0);
			
			kartSize=new Vector3(4.3f,1.3f,2.5f);
			
			GetComponent<BoxCollider>().center=new Vector3(0.0f,0,0);
			break;
			
		case 5:
			wheelOffsetB=new Vector3(-0.46f,-0.75f,0.5f);
			wheelScaleF=new Vector3(0.55f,0.75f,0.75f);
			wheelOffsetF=new Vector3(0.69f,-0.75f,0.5f);
			
			wheelScaleB=new Vector3(0.55f,0.75f,0.75f);
			
			charaterLocation=new Vector3(1f,-0.15f,0.35f);
			
			characterOffset=new Vector3(0.7f,0,0);
			
			kartSize=new Vector3(2.1f,1.1f,1.2f);
			
			GetComponent<BoxCollider>().center=new Vector3(0.15f,-0.1f,0);
			break;
		}
		
		Wheels[0].transform.localPosition=wheelOffsetB;
		// Odd-indexed wheels take the same offset with z negated, which puts them on the opposite
		// side.
		Wheels[1].transform.localPosition=Vector3.Scale(wheelOffsetB,new Vector3(1,1,-1)); // mirror!
		Wheels[2].transform.localPosition=wheelOffsetF;
		Wheels[3].transform.localPosition=Vector3.Scale(wheelOffsetF,new Vector3(1,1,-1)); // mirror!
		
		// Wheels 0 and 1 (at wheelOffsetB) take wheelScaleF, and 2 and 3 take wheelScaleB; the
		// collider radii below follow the same pairing.
		Wheels[0].transform.localScale=wheelScaleF;
		Wheels[1].transform.localScale=wheelScaleF;
		Wheels[2].transform.localScale=wheelScaleB;
		Wheels[3].transform.localScale=wheelScaleB;
		
		WheelColliders[0].transform.localPosition=wheelOffsetB;
		WheelColliders[1].transform.localPosition=Vector3.Scale(wheelOffsetB,new Vector3(1,1,-1));
		WheelColliders[2].transform.localPosition=wheelOffsetF;
		WheelColliders[3].transform.localPosition=Vector3.Scale(wheelOffsetF,new Vector3(1,1,-1));
		
		// Each radius is multiplied by its wheel's y scale, so a scale of 1.2 makes it 20 percent
		// larger.
		WheelColliders[0].radius*=wheelScaleF.y;
		WheelColliders[1].radius*=wheelScaleF.y;
		WheelColliders[2].radius*=wheelScaleB.y;
		WheelColliders[3].radius*=wheelScaleB.y;
		
		GetComponent<BoxCollider>().size=kartSize;
		// Puts the centre of mass 95 percent of the body height below the origin, (0,-0.95,0) for
		// the default height of 1, which resists rolling over.
		GetComponent<Rigidbody>().centerOfMass= new Vector3(0,-kartSize.y*0.95f,0);


		// Each spark emitter starts at the bottom of its wheel (centre minus radius). It is
		// parented to the collider while placed, then moved under the visual model at the end of
		// Start.
		driftSparkObjs[0]=Instantiate(driftSparkObj,Wheels[2].gameObject.transform.position-new Vector3(0,WheelColliders[2].radius,0),rotateOffset) as GameObject;
		driftSparkObjs[0].transform.parent=WheelColliders[2].transform;
		
		driftSparkObjs[1]=Instantiate(driftSparkObj,Wheels[3].gameObject.transform.position-new Vector3(0,WheelColliders[3].radius,0),rotateOffset) as GameObject;
		driftSparkObjs[1].transform.parent=WheelColliders[3].transform;
		
		
		Quaternion rotateOffsetB=transform.rotation;
		// rotateOffset is reused for the exhaust: x comes from the kart, y is the kart's yaw plus
		// 90, and z is the spark rotation's z plus 180.
		rotateOffset.eulerAngles=new Vector3(rotateOffsetB.eulerAngles.x,transform.rotation.eulerAngles.y+90,rotateOffset.eulerAngles.z+180);
		
		exhaustParticleEffect[0]=Instantiate(exhaustParticleEffectPrefab,transform.position,rotateOffset) as GameObject;
		exhaustParticleEffect[0].transform.parent=transform;

		
		// The exhausts use charaterLocation, while the character itself uses characterOffset; the
		// second exhaust is mirrored in z.
		exhaustParticleEffect[0].transform.localPosition=charaterLocation;
		
		exhaustParticleEffect[1]=Instantiate(exhaustParticleEffectPrefab,transform.position,rotateOffset) as GameObject;
		exhaustParticleEffect[1].transform.parent=transform;
		exhaustParticleEffect[1].transform.localPosition=new Vector3(charaterLocation.x,charaterLocation.y,-charaterLocation.z);
		
		//Stuff that sets them apart
		kartDimensions=kartSize;
		
		// AI karts get no camera, and audioActive false silences their engine, lap and finish
		// sounds.
		if (AIControlled) //If A.I.
		{
			myCamera.GetComponent<Camera>().enabled=false;
			audioActive=false;	
		}
		

		if (!AIControlled) //If human
		{
			//Set the camera rect section depending on how many players are playing
			if(GameController.humanPlayers == 1){myCamera.GetComponent<Camera>().rect=new Rect(0.0f,0.0f,1.0f,1.0f);}			
			// Viewport rects use normalised coordinates with the origin at bottom-left. One player
			// fills the screen and two split top and bottom. With three, player 0 takes the top
			// half and players 1 and 2 the bottom-left and bottom-right quarters. Four players
			// take quarters in reading order.
			if(GameController.humanPlayers == 2 || (GameController.humanPlayers == 3 && playerID==0)){myCamera.GetComponent<Camera>().rect=new Rect(0.0f,0.5f,1.0f,0.5f);}
			if(GameController.humanPlayers == 4 && playerID==0){myCamera.GetComponent<Camera>().rect=new Rect(0.0f,0.5f,0.5f,0.5f);}			
			if(GameController.humanPlayers == 2 && playerID==1){myCamera.GetComponent<Camera>().rect=new Rect(0.0f,0.0f,1.0f,0.5f);}
			if(GameController.humanPlayers == 3 && playerID==1){myCamera.GetComponent<Camera>().rect=new Rect(0.0f,0.0f,0.5f,0.5f);}
			if(GameController.humanPlayers == 4 && playerID==1){myCamera.GetComponent<Camera>().rect=new Rect(0.5f,0.5f,0.5f,0.5f);}
			if(GameController.humanPlayers == 3 && playerID==2){myCamera.GetComponent<Camera>().rect=new Rect(0.5f,0.0f,0.5f,0.5f);}
			if(GameController.humanPlayers == 4 && playerID==2){myCamera.GetComponent<Camera>().rect=new Rect(0.0f,0.0f,0.5f,0.5f);}
			if(GameController.humanPlayers == 4 && playerID==3){myCamera.GetComponent<Camera>().rect=new Rect(0.5f,0.0f,0.5f,0.5f);}
		}
		
		//Set Input Method
		if(GameController.racer[playerID].controlScheme == 0){InputMethod=LKInput.ControlType.Keyboard1;}
		// controlScheme 0 to 5 map to two keyboard and four joystick schemes; any other value
		// leaves InputMethod as set in the inspector.
		if(GameController.racer[playerID].controlScheme == 1){InputMethod=LKInput.ControlType.Keyboard2;}
		if(GameController.racer[playerID].controlScheme == 2){InputMethod=LKInput.ControlType.Joystick1;}
		if(GameController.racer[playerID].controlScheme == 3){InputMethod=LKInput.ControlType.Joystick2;}
		if(GameController.racer[playerID].controlScheme == 4){InputMethod=LKInput.ControlType.Joystick3;}
		if(GameController.racer[playerID].controlScheme == 5){InputMethod=LKInput.ControlType.Joystick4;}
		
		//Make and place the 3D model of the character 
		myCharacter = Instantiate(characterPrefabs[characterID%9],transform.position, transform.rotation) as GameObject;
		myCharacter.transform.parent=transform;
		myCharacter.transform.localPosition=characterOffset;
		// This quaternion is a 270-degree turn about the local y axis.
		myCharacter.transform.localRotation=new Quaternion(0, 0.7071f, 0, -0.7071f);
		
		
		
		//Pointless items in Time Trials!
		if(GameController.GameMode==GameController.GameModes.TimeTrials)
			myItem=17;
			
		
		// The wheels, sparks, exhaust and character go under the visual model so that the drift
		// yaw Update applies to it swings them all; the physics colliders stay on the root.
		Wheels[0].transform.parent=kartModelGameObjectVisual.transform;
		Wheels[1].transform.parent=kartModelGameObjectVisual.transform;
		Wheels[2].transform.parent=kartModelGameObjectVisual.transform;
		Wheels[3].transform.parent=kartModelGameObjectVisual.transform;
		driftSparkObjs[0].transform.parent=kartModelGameObjectVisual.transform;
		driftSparkObjs[1].transform.parent=kartModelGameObjectVisual.transform;
		exhaustParticleEffect[0].transform.parent=kartModelGameObjectVisual.transform;
		exhaustParticleEffect[1].transform.parent=kartModelGameObjectVisual.transform;
		myCharacter.transform.parent=kartModelGameObjectVisual.transform;
		
		// Reads the Rigidbody mass, so it runs after the physics setup.
		SetSuspensionSprings();

	}
	
	/// <summary>
	/// Runs each physics step. It plays the disabled-state motions, derives horizVelocity from
	/// wheel rpm and writes torque and steer angles from the moveForward and moveRight that Update
	/// last produced.
	/// </summary>
	void FixedUpdate()
	{
		//Spin Out 
		if(disabledTime>0.1f && disabledType==1)
		{
			 // Recovery glide (type 1) while more than 0.1 s remains. Each step the kart turns and
			 // moves a 1.5*fixedDeltaTime fraction of the way toward a point 3 units above the
			 // last waypoint. The body is made kinematic with the wheel colliders off so that
			 // physics does not fight the move.
			 transform.Rotate (transform.rotation.eulerAngles - Vector3.Lerp(transform.rotation.eulerAngles, new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + 180, 0), Time.fixedDeltaTime));
			 transform.position=Vector3.Lerp(transform.position,lastWaypoint.transform.position+new Vector3(0,3,0), Time.fixedDeltaTime*1.5f);
			 GetComponent<Rigidbody> ().velocity = (transform.position - Vector3.Lerp(transform.position,lastWaypoint.transform.position+new Vector3(0,3,0), Time.fixedDeltaTime*1.5f));
			 GetComponent<Rigidbody>().isKinematic=true;
			 
			for(int w=0;w<4;w++)
			{
				WheelColliders[w].enabled=false;
			}
		}
		
		// Physics comes back once the timer is nearly out or no disable is active; the 0.05 to 0.1
		// s gap ends the glide before the body is dynamic again.
		if(disabledTime<=0.05f || disabledType==0)
		{
			GetComponent<Rigidbody>().isKinematic=false;
			 
			for(int w=0;w<4;w++)
			{
				WheelColliders[w].enabled=true;
			}
		}
		
		//Squished
		if(disabledType==2 && disabledTime>=0.2f && disabledTime<=1.2f)
		{
			// Type 2 (Impact's default) spins 7.2 degrees per step about transform.up during the
			// first second of its 1.2 s. At the default 0.02 s step that is 50 steps, one full
			// turn, and moveForward 0.5 keeps a little drive.
			GetComponent<Rigidbody> ().angularVelocity=Vector3.zero;
			transform.RotateAround(transform.position, transform.up, 7.2f);
			moveForward=0.5f;
		}
		//Hurled Towards Infinite Space
		if(disabledType==3 && disabledTime>=0.9f && disabledTime<=1.9f)
		{
			// Type 3 rolls about transform.forward while 1.9 to 0.9 s of its 2 s remain, a
			// one-second window and one full turn at the default step.
			GetComponent<Rigidbody> ().angularVelocity=Vector3.zero;
			transform.RotateAround(transform.position, transform.forward, -7.2f);
			moveForward=0;
		}
		// Type 4 rolls at half that rate over a two-second window (2.9 to 0.9 s of 3 s), again one
		// turn at the default step.
		if(disabledType==4 && disabledTime>=0.9f && disabledTime<=2.9f) //bye bye!
		{
			GetComponent<Rigidbody> ().angularVelocity=Vector3.zero;
			transform.RotateAround(transform.position, transform.forward, -3.6f);
			moveForward=0;
		}
		

		// Wheel surface speed is rpm*2πr/60. Dividing by -30 is π/30 with the sign flipped, so
		// -100 rpm at radius 0.5 and scale 1 gives about 5.2 units per second.
		horizVelocity = WheelColliders[0].rpm * Mathf.PI * WheelColliders[0].radius *WheelColliders[0].transform.localScale.y / -30;
		
		for(int w=0;w<4;w++)
		{
			if(racing || finished || manualOverride) 
			{
				// Positive throttle gives negative torque, and horizVelocity negates rpm, so
				// throttle and measured speed agree in sign. Every wheel is driven.
				WheelColliders[w].motorTorque = -400*moveForward;
				// The 90-degree base turns each collider's rolling direction onto the kart's local
				// x axis; only wheels 0 and 1 add up to 25 degrees of steering.
				WheelColliders[w].steerAngle = 90 + ((w>1)?(0):(moveRight*25));
				
				// Outside a drift, the visual steer target follows the physical steer angle;
				// during a drift, Update sets it instead.
				if(!drifting && w<=1)
					wheelRotationGoal=WheelColliders[w].steerAngle-90;
			}
		}
	}
	
	//Update
	void Update()
	{
		// Add to our raw in-game time
		if((racing && !finished) || manualOverride)
		{
			// Timing stops at the finish; lap time goes into the slot of the highest lap reached.
			time+=Time.deltaTime;
			lapTime[highestLap]+=Time.deltaTime;
		}
		
		place=GameController.racer[playerID].place;
		
		// The disable timer counts down to zero, and disabledType resets when it gets there.
		disabledTime=Mathf.Max(0,disabledTime-Time.deltaTime);
		if(disabledTime<=0.0f)
		{
			disabledType=0;
		}
		
		// Input Time
        if(!AIControlled && activated && !finished || manualOverride)
        {
			// Human input path. && binds tighter than ||, so manualOverride alone also enters it.
			moveForward = LKInput.ControlSchemes[(byte)InputMethod].GetThrottleAxis();
			moveRight = LKInput.ControlSchemes[(byte)InputMethod].GetHorizontalAxis();	
		
			jumpButton = Input.GetKey(LKInput.ControlSchemes[(byte)InputMethod].drift);
			itemButton = Input.GetKey(LKInput.ControlSchemes[(byte)InputMethod].item);
			itemDirectionAxis = LKInput.ControlSchemes[(byte)InputMethod].GetVerticalAxis();
			
			lookBehindButton = Input.GetKey(LKInput.ControlSchemes[(byte)InputMethod].lookbehind);
			
			//flip left and right input if the camera is turned around
		
			if(myCamera.GetComponent<cameraBehavior>().mirrored){moveRight= -moveRight;}
			// While paused, item and jump are held up so that no press edge forms.
			if(GameController.paused){itemButton=false;jumpButton=false;}	
				
			// Kept in step with the player's throttle; the AI branch lerps from this same value
			// once a finished human kart is switched to AI control.
			dummyForward=Mathf.Lerp(dummyForward,moveForward,Time.deltaTime*4);
		}
		else 
			if(AIControlled)
			{
				
				//If the race isn't running, make them dilly dally
				if(activated && !racing && !finished)
				{
					// During the countdown the AI revs at random. Range(-2,1) is negative
					// two-thirds of the time, which gives 0; otherwise the goal is between 0 and
					// 1.
					throttleGoal=Mathf.Max(0,Random.Range(-2f,1f));
				}
				else
				{
					throttleGoal=1;
				}
				
				//Steer for next waypoint
				Vector3 steerVec1=Vector3.ClampMagnitude(headingTo-transform.position,1)+transform.forward;
				Vector3 steerVec2=Vector3.ClampMagnitude(headingTo-transform.position,1)-transform.forward;
				
				float distanceToNextWp=(steerVec1.magnitude-steerVec2.magnitude)*1;
				steeringGoal=Mathf.Min(1,Mathf.Max(-1,distanceToNextWp));
				
				
				//Track Cornering Anticipation
				jumpButton=false;
				
				
				// One ray object is reused for all three probes.
				Ray detectRay=new Ray();
				RaycastHit detectHit;
				
				// Set when a ray hits on the side matching driftInside, or when the straight ray
				// hits; it vetoes continuing a drift in the decision below.
				bool racerWantsToDriftOntoFastDriftZone=false;
				
				//Collision Detection Carrot (Ray)
				detectRay=new Ray(transform.position-transform.right*2, (-transform.right+transform.forward*0.5f));
				
				// Three rays start 2 units along -transform.right. Two are angled half a unit
				// toward ±transform.forward with range 6, and one runs straight with range 12.
				// Hits on this kart's own children are ignored.
				if(Physics.Raycast(detectRay,out detectHit,6) &&  detectHit.collider.gameObject.transform.parent!=this.transform)
				{
					// Near hits cut throttle and far ones add a little: max(5 - 2*dist, -0.8)
					// subtracts 3 at 1 unit and adds 0.8 from 2.9 units on. Steering then turns
					// fully away from that side.
					throttleGoal-=Mathf.Max(5-Vector3.Distance(detectRay.origin,detectHit.point)*2,-0.8f);
					steeringGoal=-1;
					
					if(driftInside==-1)
						racerWantsToDriftOntoFastDriftZone=true;
				}
				detectRay=new Ray(transform.position-transform.right*2, (-transform.right-transform.forward*0.5f));
				
				if(Physics.Raycast(detectRay,out detectHit,6) &&  detectHit.collider.gameObject.transform.parent!=this.transform)
				{
					// Same rule with a base of 6, so a hit at 1 unit subtracts 4.
					throttleGoal-=Mathf.Max(6-Vector3.Distance(detectRay.origin,detectHit.point)*2,-0.8f);
					steeringGoal=1;
					
					if(driftInside==1)
						racerWantsToDriftOntoFastDriftZone=true;
				}
				detectRay=new Ray(transform.position-transform.right*2, (-transform.right));
				
				if(Physics.Raycast(detectRay,out detectHit,12) &&  detectHit.collider.gameObject.transform.parent!=this.transform)
				{
					// The straight ray weighs distance four times, so a hit at 1 unit subtracts 6.
					// With throttle under 0.2, a hit makes the kart reverse.
					throttleGoal-=Mathf.Max(10-Vector3.Distance(detectRay.origin,detectHit.point)*4,-0.8f);
					racerWantsToDriftOntoFastDriftZone=true;
					
					if(Mathf.Abs(moveForward)<0.2f)
						throttleGoal=-1;
				}
				
				
				// Drift is pressed in either of two cases. (a) The kart is in a drift zone,
				// horizVelocity is at least 80 percent of nominal, and the steering error is
				// between 1.25 and a floor of 0.1 (difficulty 2) or 0.25 (difficulty 1). (b) The
				// kart is already drifting, driftScore is still under 1.2 in a zone or 0.6
				// outside, and racerWantsToDriftOntoFastDriftZone is false. Difficulty 0 never
				// meets (a).
				if(((( Mathf.Abs(distanceToNextWp)>=0.1f && GameController.cpuDifficulty>=2 ) || ( Mathf.Abs(distanceToNextWp)>=0.25f && GameController.cpuDifficulty>=1 )) 
				&& (Mathf.Abs(distanceToNextWp)<=1.25f
				&&  horizVelocity/nominalMaxSpeed>=0.8f
				&& AIinzoneA))
				
				||
				
				(drifting	//I don't want anyone drifting yet
				&& ( (driftScore<=1.2f && AIinzoneA)  ||  (driftScore<=0.6f && !AIinzoneA)) //Unless they have to!
				&& !racerWantsToDriftOntoFastDriftZone ) // Nor if they are steering into a fast turn
				)
				{
					// Early in the drift, steering is forced to the zone direction in tight zones,
					// or to the sign of the steering error elsewhere.
					if(driftScore<=0.2f) // His steering goal doesn't matter when he isn't building boost
					{
						if(AIdriftTight)
							steeringGoal=zoneDriftDir;
						else
							steeringGoal=Mathf.Sign(distanceToNextWp); //Drift to where he needs to be next (Helps with chicanes and guidance by other stuff)
					}
						
					jumpButton=true;
				}
				
				if( AIinzoneA && AIdriftTight)
				{
					// Tight zones add 0.6 of steering toward the zone direction, clamped to
					// [-1,1].
					steeringGoal=Mathf.Clamp(steeringGoal+zoneDriftDir*0.6f,-1,1);	//Steer tight in that direction
				}
				
				
				// Throttle eases with steering error: 0.5+(1-|d|)/2 is 1 when d is 0 and 0.5 when
				// |d| is 1. The result is then held between -3 and 1.01.
				throttleGoal*=0.5f+(1-Mathf.Abs(distanceToNextWp))/2;
				throttleGoal=Mathf.Max(-3,Mathf.Min(throttleGoal,1.01f)); //Clamp throttle down to -3 is an opponent close to behind
				
				
				dummyForward=Mathf.Lerp(dummyForward,throttleGoal,Time.deltaTime*4);
				// Steering smooths faster (rate 15) than throttle (rate 4).
				dummyRight=Mathf.Lerp(dummyRight,steeringGoal,Time.deltaTime*15);
				
				
				// Multiplying by the sign of horizVelocity flips steering when the kart rolls the
				// other way.
				moveRight=dummyRight*Mathf.Sign(horizVelocity);
				moveForward=dummyForward;
				
				// Throw side for the AI: first place gets -1 and second place +1, and places at or
				// beyond totalPlayers-1 also get +1. Everyone else gets 0, which leaves each
				// item's default side.
				itemDirectionAxis=0;
				
				if(place==1)
					itemDirectionAxis=-1;
				if(place==2)
					itemDirectionAxis=+1;
				if(place>=GameController.totalPlayers-1)
					itemDirectionAxis=+1;
					
				// The AI uses items at random. When not pressing, it has a 1-in-70 chance per
				// frame to press (Range(0,70) gives 0 to 69). When pressing, it has a 3-in-4
				// chance per frame to let go, so most presses last one or two frames.
				if(myItem!=0 && !choosingItem)
				{
					if(!itemButton)
					{
						if(Random.Range(0,70)==64)
						{
							itemButton=true;
						}
					}
					else
					{
						if(Random.Range(0,4)<=2)
						{
							itemButton=false;
						}
					}
				}
			}
		
		// Items cannot be used outside a running race, during the roulette or while disabled.
		if(!racing && !manualOverride)
			itemButton=false;
		
		if(choosingItem || disabledTime>0)
			itemButton=false;

		// The character celebrates while a star is active, and its Turn Right parameter smooths
		// toward the steering value.
		if(myCharacter.GetComponent<Animator>()!=null)
		{
			if(starTimer>0.1f)
			{
				myCharacter.GetComponent<Animator>().SetBool("CelebratingB", true);
			}
			else
			{
				myCharacter.GetComponent<Animator>().SetBool("CelebratingB", false);
			}
			
			myCharacter.GetComponent<Animator>().SetFloat("Turn Right", Mathf.Lerp(
			myCharacter.GetComponent<Animator>().GetFloat("Turn Right"),moveRight,Time.deltaTime*4));
			
			if(finished)
			{
				// Finished racers in the top half celebrate and the rest look sad; with 8 players,
				// places 1 to 4 celebrate. Time trials always celebrate.
				if(place<=GameController.totalPlayers/2 || GameController.GameMode==GameController.GameModes.TimeTrials)
				{
					myCharacter.GetComponent<Animator>().SetBool("CelebratingB", true);
				}
				else
				{
					myCharacter.GetComponent<Animator>().SetBool("SadB", true);
				}
			}
		}
		
		// This runs after both input paths, so neither a player nor the AI can drive or hop while
		// disabled.
		if(disabledTime>0.05f) //If ANYTHING that can be stopped is, KILL THE INPUT
		{
			jumpButton=false;
			moveForward=0;
			moveRight=0;
		}
					
		
		//Keyboard Presses and Releases
		if(jumpButton && !jumpButtonPress && !jumpButtonHold)
		{
			// Press is true only on the first frame the button is down: next frame Press is
			// already true, so the else branch clears it. Release likewise lasts one frame after
			// the button goes up, and Hold carries the state in between.
			jumpButtonHold=true;
			jumpButtonPress=true;
		}
		else
		{ jumpButtonPress=false; }
	
		if(!jumpButton && !jumpButtonRelease && jumpButtonHold)
		{
			jumpButtonHold=false;
			jumpButtonRelease=true;
		}
		else
		{ jumpButtonRelease=false; }
		
		
		if(itemButton && !itemButtonPress && !itemButtonHold)
		{
			itemButtonHold=true;
			itemButtonPress=true;
		}
		else
		{ itemButtonPress=false; }
	
		if(!itemButton && !itemButtonRelease && itemButtonHold)
		{
			itemButtonHold=false;
			itemButtonRelease=true;
		}
		else
		{ itemButtonRelease=false; }
		
		//Set passive engine sound if the racer is human or not
		if(audioActive && activated && !finished || manualOverride)
		{ GetComponent<AudioSource>().enabled=true; }
		else
		{ GetComponent<AudioSource>().enabled=false; }
				
		
		// Releasing the item button marks any item as equipped. The release handling further down
		// clears this for items thrown on release, while orbiting groups stay equipped so that the
		// next press fires one.
		if(itemButtonRelease && myItem!=0)
			itemEquipped=true;
			
		if(myItem==0)
		{
			// With no item, the slot references are dropped; the objects themselves stay in the
			// scene.
			itemInstances[0]=null;
			itemInstances[1]=null;
			itemInstances[2]=null;
			itemEquipped=false;
			
		}
			
		//Lock Rotations of cuboid items onto the kart, preferably in a way that shortens this unweildy stack of code lol
		Quaternion latForward=transform.rotation;
		// Two shared poses for held items: latForward looks along transform.up and latTurnedAround
		// along transform.right, both with -transform.right as up.
		Quaternion latTurnedAround=transform.rotation;
		
		// Throw speed grows with the speed class but never drops below 80; a class factor of 2
		// gives 100.
		float itemThrow=Mathf.Max(80f,GameController.GetClassSpeedFactor()*50f);
		
		latForward.SetLookRotation(transform.up,-transform.right);
		latTurnedAround.SetLookRotation(transform.right,-transform.right);
		
		// A single held item is lost once its object is gone, for instance destroyed while held.
		if(myItem==1 || myItem==5  || myItem==9 || myItem==13 || myItem==14){if(itemInstances[0]==null && itemEquipped){myItem=0;itemEquipped=false;}}
		if(myItem>1 && myItem<13 && myItem!=5 && myItem!=9 && itemEquipped)
		{
			int timesFound=0;
			
			for(int x=0; x<3; x++)
				if(itemInstances[x]!=null)
					if(itemInstances[x].transform.parent == transform)
						timesFound++;
			
			// Re-encodes the group count. (myItem-1)/4*4+1 is the group base 1, 5 or 9 under
			// integer division, and the count still held is added. Three orbiting bananas (4)
			// after one throw give 0*4+1+2 = 3. With none left the id would equal the base, so it
			// is cleared to 0.
			myItem=(byte)((myItem-1)/4*4+1+timesFound);
			
			if(timesFound==0)
			{myItem=0;itemEquipped=false;}
		}
		
		
		#region item decay
		//Item decay
		itemUseTimer=Mathf.Max(0,itemUseTimer-Time.deltaTime);
		starTimer=Mathf.Max(0,starTimer-Time.deltaTime);
		lightningLeft=Mathf.Max(0,lightningLeft-Time.deltaTime);
		
		if(itemUseTimer==0)
		{
		  // Items 18 and 22 end when their timer reaches zero. The model, gravity and layer 0 are
		  // restored because item 22 changes them.
		  if(myItem==22 || myItem==18)
		  {
			if(itemEquipped)
			{
			  myItem=0;
			  itemEquipped=false;
			  GetComponent<Rigidbody>().useGravity=true;
			  kartModelGameObjectVisual.GetComponent<Renderer>().enabled=true;
			  gameObject.layer=0;
			}
		  }
		}
		
		
		
		// While item 22 runs, the kart rides its object: position copied, rotation eased at rate
		// 15, velocity copied, gravity off, model hidden and layer set to 9.
		if(myItem==22 && itemUseTimer>0 && itemEquipped && itemInstances[0]!=null)
		{
		  //Move with the ship
		  transform.position=itemInstances[0].transform.position;
		  
		  transform.rotation=Quaternion.Lerp(transform.rotation,itemInstances[0].transform.rotation,Time.deltaTime*15);
		  
		  GetComponent<Rigidbody>().velocity=itemInstances[0].GetComponent<Rigidbody>().velocity;
		  GetComponent<Rigidbody>().useGravity=false;
		  kartModelGameObjectVisual.GetComponent<Renderer>().enabled=false;
		  gameObject.layer=9;
		}
		// Invincibility is recomputed every frame from the star timer and an active item 22.
		if((myItem==22 && itemUseTimer>0 && itemEquipped && itemInstances[0]!=null) || starTimer>0){invincible=true;}else{invincible=false;}
		#endregion
		
		//Jump and give items!
		
		if(itemButtonPress)
		{
			// Actions on the frame the item button goes down, by item id.
			switch(myItem)
			{
				
				#region Straight Launch Items!
					
				case 1:
						itemInstances[0]=Instantiate(itemPrefabs[0],transform.position,latForward) as GameObject; //Banana
						itemInstances[0].GetComponent<itemHolding>().inPlace=true;
						itemInstances[0].GetComponent<itemHolding>().owner=gameObject;
						itemInstances[0].transform.parent=transform;
						// Held half a body length plus one unit along local +x and 40 percent of
						// the height down.
						itemInstances[0].transform.localPosition=new Vector3(kartDimensions.x/2.0f+1f,-kartDimensions.y*0.4f,0); 
						itemEquipped=true;
						
				break;
				
				case 5:
						itemInstances[0]=Instantiate(itemPrefabs[5],transform.position,latTurnedAround) as GameObject; //Greens Turned to face the same way as the kart
						itemInstances[0].GetComponent<shell>().type=shell.ShellTypes.Green;
						itemInstances[0].GetComponent<itemHolding>().inPlace=true;
						itemInstances[0].GetComponent<itemHolding>().owner=gameObject;
						itemInstances[0].transform.parent=transform;
						itemInstances[0].transform.localPosition=new Vector3(kartDimensions.x/2.0f+1f,-kartDimensions.y*0.4f,0); 
						itemEquipped=true;

				break;
				
				// Same prefab as case 5, with the shell type switched to Red.
				case 9:
						itemInstances[0]=Instantiate(itemPrefabs[5],transform.position,latTurnedAround) as GameObject;
						itemInstances[0].GetComponent<shell>().type=shell.ShellTypes.Red;
						itemInstances[0].GetComponent<itemHolding>().inPlace=true;
						itemInstances[0].GetComponent<itemHolding>().owner=gameObject;
						itemInstances[0].transform.parent=transform;
						itemInstances[0].transform.localPosition=new Vector3(kartDimensions.x/2.0f+1f,-kartDimensions.y*0.4f,0); 
						itemEquipped=true;

				break;
				
				case 13:
						itemInstances[0]=Instantiate(itemPrefabs[3],transform.position,latTurnedAround) as GameObject; //Fake Item Boxes
						itemInstances[0].GetComponent<itemHolding>().inPlace=true;
						itemInstances[0].GetComponent<itemHolding>().owner=gameObject;
						itemInstances[0].transform.parent=transform;
						itemInstances[0].transform.localPosition=new Vector3(kartDimensions.x/2.0f+1.6f,kartDimensions.y*0.2f,0);
						itemEquipped=true;

				break;
				
				case 14:
						itemInstances[0]=Instantiate(itemPrefabs[2],transform.position,latForward) as GameObject; //Missile
						itemInstances[0].GetComponent<itemHolding>().inPlace=true;
						itemInstances[0].GetComponent<itemHolding>().owner=gameObject;
						itemInstances[0].transform.parent=transform;
						itemInstances[0].transform.localPosition=new Vector3(kartDimensions.x/2.0f+1.6f,kartDimensions.y*0.2f,0);
						itemEquipped=true;

				break;
				
				#endregion
				
				#region Extra-''Orbital'' Launch Items!
				
				// For grouped ids, the first press of a full group (4, 8 or 12) with nothing
				// equipped spawns three orbiters; every later press fires one orbiter.
				case 2:
				case 3:
				case 4:
				case 6:
				case 7:
				case 8:
				case 10:
				case 11:
				case 12:
						if(!itemEquipped && (myItem==4 || myItem==8 || myItem==12))
						{
							if(myItem==4)
							{
								itemInstances[0]=Instantiate(itemPrefabs[0],transform.position,latForward) as GameObject; //3 x Orbiting bananas
								itemInstances[1]=Instantiate(itemPrefabs[0],transform.position,latForward) as GameObject;
								itemInstances[2]=Instantiate(itemPrefabs[0],transform.position,latForward) as GameObject;
							}
							else
							{
								itemInstances[0]=Instantiate(itemPrefabs[5],transform.position,latTurnedAround) as GameObject; //3 x Shells Turned to face the same way as the kart
								itemInstances[1]=Instantiate(itemPrefabs[5],transform.position,latTurnedAround) as GameObject;
								itemInstances[2]=Instantiate(itemPrefabs[5],transform.position,latTurnedAround) as GameObject;
								
								if(myItem==12)
								{
									itemInstances[0].GetComponent<shell>().type=shell.ShellTypes.Red;
									itemInstances[1].GetComponent<shell>().type=shell.ShellTypes.Red;
									itemInstances[2].GetComponent<shell>().type=shell.ShellTypes.Red;
								}
							}
							
							// Each orbiter gets slot 0 to 2 as its orbit index, the larger of body
							// length and width as its radius, and the body height as its orbit
							// height (1.2 times that for bananas).
							for(int orbitSlot=0; orbitSlot<3; orbitSlot++)
							{
								itemInstances[orbitSlot].transform.parent=transform;
								itemInstances[orbitSlot].GetComponent<itemHolding>().rotateID=orbitSlot;
								itemInstances[orbitSlot].GetComponent<itemHolding>().rotateRadius=Mathf.Max(kartDimensions.x,kartDimensions.z);
								itemInstances[orbitSlot].GetComponent<itemHolding>().rotateHeight=kartDimensions.y;
								itemInstances[orbitSlot].GetComponent<itemHolding>().owner=gameObject;
								
								if(myItem==4)
									itemInstances[orbitSlot].GetComponent<itemHolding>().rotateHeight=kartDimensions.y*1.2f;
							}
						}
						else
						{
							// Finds the highest slot whose object is still attached; if none is
							// found, it stays at slot 0.
							int currentSlotEmpty=0;
							
							for(int x=2; x>=0; x--)
								if(itemInstances[x]!=null)
									if(itemInstances[x].transform.parent == transform)
									{currentSlotEmpty=x;break;}
									
							bool colliderInBehind=false;
									
							// inPlace false marks the orbiter as launched; ShellHit uses that flag
							// to let an owner's launched shells hit the owner.
							itemInstances[currentSlotEmpty].GetComponent<itemHolding>().inPlace=false;
							
							// Shell groups (ids above 4) default to the -transform.right side and
							// banana groups to the +transform.right side. An axis above 0.2 sends
							// either to -transform.right, and below -0.2 to +transform.right.
							if(itemDirectionAxis>0.2f || myItem>4)
								colliderInBehind=true;
							if(itemDirectionAxis<-0.2f)
								colliderInBehind=false;
							
							if(colliderInBehind)
							{
								if(myItem<5)
								{
									itemInstances[currentSlotEmpty].transform.localPosition=new Vector3(-(kartDimensions.x/2.0f)-4,-kartDimensions.y*0.05f,0);
									// Bananas are lobbed: 36 along -transform.right plus 12
									// upward, added to the kart's own velocity.
									itemInstances[currentSlotEmpty].GetComponent<Rigidbody>().velocity= -transform.right*36.0f+new Vector3(0,12f,0) + GetComponent<Rigidbody>().velocity;
								}
								else
								{
									itemInstances[currentSlotEmpty].transform.localPosition=new Vector3(-(kartDimensions.x/2.0f)-4,-kartDimensions.y*0.05f,0);
									// Shells fly at itemThrow and home on the racer one place
									// ahead (place-1); trackDelay 0.1 makes ShellHit ignore the
									// shell for now.
									itemInstances[currentSlotEmpty].GetComponent<Rigidbody>().velocity= -transform.right*itemThrow;
									
									//Lock onto a racer
									itemInstances[currentSlotEmpty].GetComponent<shell>().nextWaypoint=nextWaypoint;
									itemInstances[currentSlotEmpty].GetComponent<shell>().SetTarget(place-1);
									itemInstances[currentSlotEmpty].GetComponent<shell>().trackDelay=0.1f;
								}
								
							}
							else
							{
								// On the +transform.right side, bananas are only placed, with no
								// velocity, while shells travel at half speed.
								if(myItem<5)
									itemInstances[currentSlotEmpty].transform.localPosition=new Vector3(kartDimensions.x/2.0f+4,-kartDimensions.y*0.4f,0); 
								else
								{
									itemInstances[currentSlotEmpty].transform.localPosition=new Vector3(kartDimensions.x/2.0f+4,-kartDimensions.y*0.05f,0);
									itemInstances[currentSlotEmpty].GetComponent<Rigidbody>().velocity= transform.right*(itemThrow/2f);
								}
							}
							// Detaching and clearing the slot lets the next frame's count lower
							// myItem.
							itemInstances[currentSlotEmpty].transform.parent=null;
							itemInstances[currentSlotEmpty].GetComponent<itemHolding>().rotateID=-1;
							itemInstances[currentSlotEmpty]=null;
						}

				break;
				
				#endregion
				
				#region Power Ups
				
				// Boost items step down 17, 16, 15, 0, each press adding 1.5 s. So the 17 given at
				// the start of time trials yields three boosts.
				case 15:
						BoostSeconds+=1.5f;
						myItem=0;
						itemEquipped=false;
						
				break;
				
				case 16:
						BoostSeconds+=1.5f;
						myItem=15;
						itemEquipped=false;
				break;
				
				case 17:
						BoostSeconds+=1.5f;
						myItem=16;
						itemEquipped=false;
				break;
				
				case 18:
						if(!itemEquipped)
						{
							// The first press starts a 7 s period with a 1.5 s boost; later
							// presses within the period reset the boost to 1.5 s. The decay
							// section ends it.
							BoostSeconds=1.5f;
							itemUseTimer=7;
							itemEquipped=true;
						}
						else
						{if(itemUseTimer>0)
							BoostSeconds=1.5f;}

				break;
				
				case 19:
					
						itemInstances[0]=Instantiate(itemPrefabs[5],transform.position+new Vector3(0,4,0),latTurnedAround) as GameObject; //Blue
						itemInstances[0].GetComponent<shell>().type=shell.ShellTypes.Blue;
						
						// Picks a target place that skips finished racers. Each pass moves the
						// target past any finished racer holding it, and passes repeat until one
						// changes nothing or the target reaches 8. Finished racers in places 1 and
						// 2 give target 3. If that is the thrower's own place, or the cap stopped
						// the loop, the target falls back to 1.
						int targetRaceplace=1;
						
						
						bool breakBreak=false;
						
						do
						{
							breakBreak=true;
							
							for(int a=0; a<GameController.totalPlayers; a++)
							{
								if(GameController.racer[a].car.GetComponent<kartController>().place==targetRaceplace && GameController.racer[a].car.GetComponent<kartController>().finished)
								{
									breakBreak=false;
									targetRaceplace++;
								}
							}
						}while(!breakBreak && targetRaceplace<8);
						
						
						//Ignore Targetting if any highlevel stuff happens
						if(targetRaceplace==place || (!breakBreak))
							targetRaceplace=1;

						itemInstances[0].GetComponent<shell>().nextWaypoint=nextWaypoint;
						
						itemInstances[0].GetComponent<shell>().SetTarget(targetRaceplace);
						itemInstances[0].GetComponent<Rigidbody>().velocity= -transform.right*itemThrow;
						// Vertical speed is zeroed so the shell starts level.
						itemInstances[0].GetComponent<Rigidbody>().velocity=new Vector3(itemInstances[0].GetComponent<Rigidbody>().velocity.x,0,itemInstances[0].GetComponent<Rigidbody>().velocity.z);
						itemInstances[0].GetComponent<itemHolding>().owner=gameObject;

						
						// The shell is let go at once, and clearing the slot keeps it from
						// counting as held.
						itemEquipped=false;
						myItem=0;
						itemInstances[0]=null;
				break;
				
				case 20:
						GameObject starParticle=Instantiate(itemPrefabs[7],transform.position,Quaternion.identity) as GameObject;
						starParticle.transform.parent=transform;
						// Star: 6.5 s of invincibility and a 1.5x speed cap.
						starTimer=6.5f;
						myItem=0;
						itemEquipped=false;
						invincible=true;
						
						break;
				
				case 21:
						myItem=0;
						itemEquipped=false;
						// Each other racer that is not invincible gets a lightning effect and a
						// halved speed cap for 9 minus its place seconds (8 s in first place, 1 s
						// in eighth). It also loses 90 percent of its velocity, drops its items
						// and spins from Impact(0). The prefab 9 object spawns 100 units above
						// every other racer, invincible or not.
						for(int i=0; i<GameController.totalPlayers; i++)
						{
							if(GameController.racer[i].car!=gameObject)
							{
								if(!GameController.racer[i].car.GetComponent<kartController>().invincible)
								{
									GameObject lightningBuff=Instantiate(itemPrefabs[8],GameController.racer[i].car.transform.position,Quaternion.identity) as GameObject;
									// The effect object outlives the slowdown by half a second.
									lightningBuff.GetComponent<DestroyAfterTime>().timeBeforeDestrucion=9.5f-GameController.racer[i].car.GetComponent<kartController>().place;
									lightningBuff.transform.parent=GameController.racer[i].car.transform;
									
									GameController.racer[i].car.GetComponent<kartController>().lightningLeft=9-GameController.racer[i].car.GetComponent<kartController>().place;
									
									GameController.racer[i].car.GetComponent<kartController>().GetComponent<Rigidbody>().velocity=GameController.racer[i].car.GetComponent<kartController>().GetComponent<Rigidbody>().velocity*0.1f;
									
									//remove their items!
									GameController.racer[i].car.GetComponent<kartController>().LoseAllItems();
	
									GameController.racer[i].car.GetComponent<kartController>().Impact(0);
								}
								
								Instantiate(itemPrefabs[9],GameController.racer[i].car.transform.position+new Vector3(0,100f,0),itemPrefabs[9].transform.rotation);
							}
						}
						
						break;
						
				case 22:
						if(!itemEquipped){
						// Spawns the carrier 3 units up, moving along -transform.right at
						// itemThrow/1.2 with no vertical speed, for 6.2 s; the decay section
						// carries the kart along with it.
						itemInstances[0]=Instantiate(itemPrefabs[1],transform.position+new Vector3(0,3,0),transform.rotation) as GameObject; 
						itemInstances[0].GetComponent<Rigidbody>().velocity= -transform.right*(itemThrow/1.2f);
						itemInstances[0].GetComponent<Rigidbody>().velocity=new Vector3(itemInstances[0].GetComponent<Rigidbody>().velocity.x,0,itemInstances[0].GetComponent<Rigidbody>().velocity.z);

						itemUseTimer=6.2f;
						itemEquipped=true;}
				break;
				
				case 23:
					
						// One homing shell for each place ahead, 1 to place-1. From first place
						// none is fired, but the item is still used up. Every shell goes through
						// slot 0, which is cleared afterwards.
						for(int raceplace=1; raceplace<place; raceplace++)
						{
							itemInstances[0]=Instantiate(itemPrefabs[5],transform.position+new Vector3(0,4,0),latTurnedAround) as GameObject; //Blue
							itemInstances[0].GetComponent<shell>().type=shell.ShellTypes.Blue;
							itemInstances[0].GetComponent<shell>().nextWaypoint=nextWaypoint;
							itemInstances[0].GetComponent<shell>().SetTarget(raceplace);
							itemInstances[0].GetComponent<Rigidbody>().velocity= -transform.right*itemThrow;
							itemInstances[0].GetComponent<Rigidbody>().velocity=new Vector3(itemInstances[0].GetComponent<Rigidbody>().velocity.x,0,itemInstances[0].GetComponent<Rigidbody>().velocity.z);
							itemInstances[0].GetComponent<itemHolding>().owner=gameObject;
						}
						
						itemEquipped=false;
						myItem=0;
						itemInstances[0]=null;
				break;
			}
		}
		#endregion
		
		// While the button is held, a single item is re-attached and re-posed every frame, so it
		// follows the kart through turns.
		if(itemButtonHold)
		{
			switch(myItem)
			{
				case 1:
				case 9: //Launch Bananas and oranges from this guy
				case 14: // Lock missiles onto the body of the kart
				case 13: // Lock Fake Item spikes onto the body of the kart
				case 5:
					
					if(myItem==1 || myItem==14)
					{
						itemInstances[0].transform.rotation=latForward;
					}
					else
					{
						itemInstances[0].transform.rotation=latTurnedAround;
					}
					
					
					itemInstances[0].GetComponent<itemHolding>().inPlace=true;
					itemInstances[0].transform.parent=transform;
					
					if(myItem==13 || myItem==14)
						itemInstances[0].transform.localPosition=new Vector3(kartDimensions.x/2.0f+1.6f,kartDimensions.y*0.2f,0);	
					else
						itemInstances[0].transform.localPosition=new Vector3(kartDimensions.x/2.0f+1f,-kartDimensions.y*0.4f,0);	
				break;
				
			}
		}
		
		if(itemButtonRelease)
		{
			// Release throws single held items. Shells 5 and 9 and missile 14 default to the
			// -transform.right side, while 1 and 13 stay on +transform.right; the axis overrides
			// this at ±0.1.
			bool colliderInBehind=false;
			switch(myItem)
			{
				case 1:
				case 5:
				case 9:
				case 13:
				case 14: //Trigger their special throw
					itemEquipped=false;
					itemInstances[0].GetComponent<itemHolding>().inPlace=false;

					if(itemDirectionAxis>0.1f || myItem==5 || myItem==9 || myItem==14)
						colliderInBehind=true;
					if(itemDirectionAxis<-0.1f)
						colliderInBehind=false;
					if(colliderInBehind)
					{
						if(myItem==1)
						{
							itemInstances[0].transform.localPosition=new Vector3(-(kartDimensions.x/2.0f)-3,-kartDimensions.y*0.05f,0);
							// Banana lob as for the groups, starting one unit closer to the kart.
							itemInstances[0].GetComponent<Rigidbody>().velocity= -transform.right*36.0f+new Vector3(0,12f,0) + GetComponent<Rigidbody>().velocity;
						}
						else if(myItem==13 || myItem==14)
						{
							itemInstances[0].transform.localPosition=new Vector3(-(kartDimensions.x/2.0f)-3,kartDimensions.y*0.2f,0);
							// Ids 13 and 14 are thrown harder: 46 along -transform.right and 16
							// upward, plus the kart's velocity.
							itemInstances[0].GetComponent<Rigidbody>().velocity= -transform.right*46.0f+new Vector3(0,16f,0) + GetComponent<Rigidbody>().velocity;
						}
						else if (myItem==5 || myItem==9)
						{
							itemInstances[0].transform.localPosition=new Vector3(-(kartDimensions.x/2.0f)-2,-kartDimensions.y*0.05f,0);
							itemInstances[0].GetComponent<Rigidbody>().velocity= -transform.right*itemThrow;
							//Lock onto a racer
							itemInstances[0].GetComponent<shell>().nextWaypoint=nextWaypoint;
							itemInstances[0].GetComponent<shell>().SetTarget(place-1);
							itemInstances[0].GetComponent<shell>().trackDelay=0.1f;
						}
						
					}
					else
					{
						if(myItem==5 || myItem==9)
						{
							itemInstances[0].transform.localPosition=new Vector3(kartDimensions.x/2.0f+2,-kartDimensions.y*0.05f,0);
							// Shells sent to +transform.right go at half speed; ids 1, 13 and 14
							// on that side are only let go where they hang.
							itemInstances[0].GetComponent<Rigidbody>().velocity= transform.right*(itemThrow/2f);
						}
						//Fake Item Boxes & Missiles just don't get a special release
					}
					
					itemInstances[0].transform.parent=null;
					
					myItem=0;
					itemEquipped=false;
					itemInstances[0]=null;
				break;
				
			}
		}
		
		//Rapidly build boost for A.I. and humans during the countdown.
		if(activated && !racing && !finished && moveForward>=0.2f && !manualOverride)
		{
			// During the countdown, initialBoost counts seconds of throttle at 0.2 or more.
			initialBoost+=Time.deltaTime;
		}
		
		
		//During the last 0.5 seconds of the countdown, the A.I. finds out what their boost is going to be
		if(AIControlled && AIHandicap>=0.995f) 		// 1-2s
		{
			// The AI overrides this value every frame according to its handicap: 0.995 or more
			// draws 1.1 to 1.9, 0.925 or less gets 2.5, and anything in between draws 0 to 1.
			initialBoost=Random.Range(1.1f,1.9f);
		}
		else
		if(AIControlled && AIHandicap<=0.925f) 		// Always 2.5s
		{
			initialBoost=2.5f;
		}
		else
		if(AIControlled && AIHandicap>0.925f && AIHandicap<0.995f)	// 0-1s	
		{
			initialBoost=Random.Range(0f,1f);
		}
		
		
		// The value is judged every frame while the track camera's timePassed is between 15 and
		// 15.5. Inside (1,2) it gives a 1.1 s boost, and inside (1.35,1.65) it raises that to 1.5.
		// From 2 to 2.9 it calls Impact(0). From 2.9 to 100 it spawns itemPrefabs[2] at the kart,
		// and setting 999 makes that branch fire once. So 1.5 s of throttle earns 1.5 s of boost,
		// and 2.5 s earns a spin.
		if(GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<TrackCameraBehavior>().timePassed>=15 &&
		GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<TrackCameraBehavior>().timePassed<=15.5f)
		{
			if(initialBoost>1 && initialBoost<2)
			{
				BoostSeconds=1.1f;
			}
			
			if(initialBoost>1.35f && initialBoost<1.65f)
			{
				BoostSeconds=1.5f;
			}
			
			if(initialBoost>=2 && initialBoost<=2.9f)
			{
				Impact(0);				
			}
			
			if(initialBoost>=2.9f && initialBoost<=100)
			{
				(Instantiate(itemPrefabs[2],transform.position,transform.rotation) as GameObject).GetComponent<itemHolding>().owner=gameObject;
				initialBoost=999;				
			}
		}
		
		
		// Exhaust shows while boost remains.
		exhaustParticleEffect[0].GetComponent<exhaustSmokeEffect>().activated=BoostSeconds>0.01f;
		exhaustParticleEffect[1].GetComponent<exhaustSmokeEffect>().activated=BoostSeconds>0.01f;
		
		if(BoostSeconds>0)
		{
			// Boost raises the cap by a factor of log10(acceleration)+1. Acceleration 2 gives
			// 1.301, so a cap of 30 becomes about 39. Below the cap minus 1, throttle gets +1.2,
			// up to 2.
			realMaxSpeed=nominalMaxSpeed*(Mathf.Log10(acceleration)+1);
			
			if(horizVelocity<=realMaxSpeed-1)
				moveForward=Mathf.Min(moveForward+1.2f,2);
		}
		else
			realMaxSpeed=nominalMaxSpeed;
		
		// The AI handicap scales the cap, so 0.9 turns 30 into 27.
		if(AIControlled)
			realMaxSpeed*=AIHandicap;
			
		if(lightningLeft>0)
			realMaxSpeed/=2;
		
		// Throttle becomes a proportional push toward the cap: acceleration*(input - speed/cap).
		// With full input, a cap of 30 and acceleration 2, speed 15 gives 2*(1-0.5) = 1; at the
		// cap it gives 0, and above the cap it turns negative. AI karts with handicap above 1 get
		// that handicap as extra gain.
		moveForward=acceleration*(moveForward-horizVelocity/realMaxSpeed)
		*(AIControlled==false?1:Mathf.Max(AIHandicap,1));
		
		BoostSeconds=Mathf.Max(0,BoostSeconds-Time.deltaTime);
		
		
		// The star raises the cap after the throttle formula, so its 1.5x affects only the extra
		// push here and the steering scaling later in this frame.
		if(starTimer>0)
		{
			realMaxSpeed*=1.5f;
		
			if(horizVelocity<=realMaxSpeed-1)
				moveForward=Mathf.Min((moveForward+0.8f)*2.0f,2);
		}
		
		//Pitch up or down depending on actual or imagined speed
		if( (racing || finished || manualOverride) )
			GetComponent<AudioSource>().pitch=Mathf.Max(0.75f,Mathf.Min(3,Mathf.Abs(horizVelocity)/nominalMaxSpeed *1.9f +0.8f));
		else
			GetComponent<AudioSource>().pitch=Mathf.Max(0.75f,Mathf.Min(3,moveForward/1 *1.9f +0.8f));
		
		//Pause bugs out the pitch idk
		if(GameController.paused)
			GetComponent<AudioSource>().pitch=0.2f;		
		
		
		//Wheel rotation and suspension & Boosting
		onGround=false;
		// Grounded wheels snap their visual height to the collider pose and probe for boost pads;
		// airborne wheels drop to suspension droop. Every wheel spins by its rpm.
		for(int wc=0;wc<4;wc++)
		{
			if(WheelColliders[wc].isGrounded)
			{
				Quaternion rotation= new Quaternion();
				Vector3 position= new Vector3();
				WheelColliders[wc].GetWorldPose(out position, out rotation);
				
				// Only the y of the world pose is used; the visual wheel's x and z stay put.
				Wheels[wc].transform.position = new Vector3(Wheels[wc].transform.position.x,position.y,Wheels[wc].transform.position.z) ;
				
				
				//NEW Works IRRESPECTIVE of how many wheels are on the ground
				if(WheelColliders[wc].isGrounded)
				{
					Ray testIfBoostRay=new Ray(position,-WheelColliders[wc].transform.up);
				
					RaycastHit testIfBoostHit=new RaycastHit();
				
					if(Physics.Raycast(testIfBoostRay, out testIfBoostHit, 1.0f) && testIfBoostHit.collider!=null)
					{
						// Boost pads are recognised by physic material name. Reading
						// Collider.material returns an instanced copy whose name ends in "
						// (Instance)", hence the two names.
						if(testIfBoostHit.collider.material.name=="boostPad" || testIfBoostHit.collider.material.name=="boostPad (Instance)")
						{
							BoostSeconds=1.0f;	
						}
					}
					
					// Only wheels 2 and 3 count toward onGround.
					if(wc==2 || wc==3) onGround=true;
					
				}
			}
			else 
			{
				// Airborne wheels use the collider's local position with axes swapped (x = -z, y =
				// -x, z = y), lowered by suspensionDistance times the collider's y scale.
				Wheels[wc].transform.localPosition= new Vector3(-WheelColliders[wc].transform.localPosition.z,-WheelColliders[wc].transform.localPosition.x,WheelColliders[wc].transform.localPosition.y - WheelColliders[wc].suspensionDistance * WheelColliders[wc].gameObject.transform.localScale.y);
			}
			
			// rpm/60 revolutions per second times 360 degrees times frame time, so 120 rpm over
			// 0.02 s turns the wheel 14.4 degrees.
			Wheels[wc].transform.Rotate(new Vector3(1,0,0),WheelColliders[wc].rpm/60*Time.deltaTime*360,Space.Self);
		}
		
		//Drift sparks
		if(drifting && onGround)
		{
			// Sparks are grey at rate 20 for boost type 0, cyan at 50 for type 1 and orange at 90
			// for type 2. There are none when not drifting or when wheels 2 and 3 are off the
			// ground.
			if(driftBoostType==0)
			{sparkRate=20;sparkColor=new Color(0.2f,0.2f,0.2f);}
			if(driftBoostType==1)
			{sparkColor=new Color(0.1f,0.9f,1);	sparkRate=50;}
			if(driftBoostType==2)
			{sparkColor=new Color(1,0.6f,0.1f);	sparkRate=90;}
		}
		else
			sparkRate=0;
		
		foreach(GameObject DriftSparkObject in driftSparkObjs)
		{
			DriftSparkObject.GetComponent<ParticleSystem>().emissionRate=sparkRate;		
			DriftSparkObject.GetComponent<ParticleSystem>().startColor=sparkColor;	
		}
		
		//Drifting And Jumping
		if(jumpButton && !drifting && onGround && Mathf.Abs(moveRight) >0.5f && jumped && Mathf.Abs(horizVelocity)>nominalMaxSpeed/2)
		{
			// A drift starts only when jump is held, the kart is grounded after a hop, steering is
			// past 0.5 either way, and speed is above half nominal (15 for 30). Sideways friction
			// on all four wheels drops to stiffness 0.5 until release.
			drifting=true;
			jumped=false;
		
			if(moveRight>0.5f)
			{
				driftInside=1;
			}
			else
			{
				driftInside=-1;
			}
			
			//FRONT 
			WheelFrictionCurve DriftHandling = new WheelFrictionCurve();
			DriftHandling=WheelColliders[0].sidewaysFriction;
			DriftHandling.stiffness=0.5f;
			WheelColliders[0].sidewaysFriction = DriftHandling;
			WheelColliders[1].sidewaysFriction = DriftHandling;
			
			//BACK
			WheelColliders[2].sidewaysFriction = DriftHandling;
			WheelColliders[3].sidewaysFriction = DriftHandling;
		}
		
		// Outside a drift, steering shrinks with speed by 1-|v|/(1.3*cap), clamped to [0.05,1.1].
		// At speed 30 with cap 30 the factor is 0.23; at standstill it is 1.
		if(!drifting) //Open curves
		{
			moveRight*=Mathf.Clamp(1-Mathf.Abs(horizVelocity)/(realMaxSpeed*1.3f),0.05f,1.1f);
		}
		
		// A press on the ground hops with an upward velocity change of 4 and resets driftScore.
		// The drift-start check above has already run this frame, so a drift can begin only on a
		// later frame.
		if(jumpButtonPress && onGround) //Space Press
		{
			driftScore=0;
			GetComponent<Rigidbody>().AddForce(new Vector3(0,4.0f,0), ForceMode.VelocityChange);
			jumped=true;
		}
			
		if(drifting && jumpButton) //When shift is held down
		{
			driftBoostType=0;
			
			// Score grows by steering squared per second. Full lock scores 1 per second, reaching
			// type 1 after 0.8 s and type 2 after 1.6 s; half lock takes four times longer.
			driftScore+=Time.deltaTime* Mathf.Abs(Mathf.Pow(moveRight,2));
			
			// The wheels counter-steer at first: -1+5*score is -1 at the start, 0 at score 0.2 and
			// capped at 1 from 0.4.
			wheelRotationGoal=moveRight*30*Mathf.Min(-1+driftScore*5,1);
			
			
			// Drift steering is first scaled down by speed (floor 0.05). It is then shifted 0.35
			// toward the drift side and clamped to that side. Last it is multiplied by
			// min(score-0.2, 0.3), which is -0.2 at score 0 and so turns the kart against the
			// input, becoming 0.3 from score 0.5.
			moveRight*=Mathf.Max(0.05f,1-Mathf.Abs(horizVelocity)/(realMaxSpeed*3)); //More speed meaning less steering
			
			if(driftInside==1)
			{
				moveRight+=0.35f;
				moveRight=Mathf.Clamp(moveRight,0,1);
			}
			
			if(driftInside==-1)
			{
				moveRight-=0.35f;
				moveRight=Mathf.Clamp(moveRight,-1,0);
			}
			
			moveRight*=Mathf.Min(-0.2f+driftScore*1,0.3f);
			
			if(driftScore>0.8f)
			{
				driftBoostType=1;
			}
			
			if(driftScore>1.6f)
			{
				driftBoostType=2;
			}
		}
		
		rotateOffsetGoal=90;
		
		if(drifting)
		{
			// The model yaws 20 degrees toward the drift side.
			rotateOffsetGoal+=driftInside*20;
		}
		
		if(!drifting && jumped && jumpButton)
		{
			rotateOffsetGoal+=Mathf.Sign(moveRight)*20;
		}
		

		// Only y is eased, at rate 3, toward rotateOffsetGoal; x and z are kept as they are.
		kartModelGameObjectVisual.transform.localEulerAngles=new Vector3(kartModelGameObjectVisual.transform.localRotation.eulerAngles.x,
		Mathf.Lerp(kartModelGameObjectVisual.transform.localRotation.eulerAngles.y,rotateOffsetGoal,Time.deltaTime*3),kartModelGameObjectVisual.transform.localRotation.eulerAngles.z);
			
		//Drift release
		if(jumpButtonRelease || Mathf.Abs(horizVelocity)<nominalMaxSpeed/5)
		{
			//FRONT 
			WheelFrictionCurve DriftHandling = new WheelFrictionCurve();
			// A drift ends when the button is released or speed falls below a fifth of nominal (6
			// for 30). Sideways stiffness returns to handling*(classFactor+3)/4, which is 1 for
			// handling 1 and class factor 1. This restore repeats every frame while slow.
			DriftHandling=WheelColliders[0].sidewaysFriction;
			DriftHandling.stiffness= handling*(GameController.GetClassSpeedFactor()+3)/4;
			
			foreach(WheelCollider WC in WheelColliders)
				WC.sidewaysFriction = DriftHandling;
			
			if(drifting)
			{
				moveRight=0;
				driftScore=0;
				driftInside=0;
				
				if(AIinzoneA)
					AIinzoneA=false;
				
				// Only a button release pays out: 0, 0.85 or 1.7 s of boost by driftBoostType. A
				// drift ended by low speed pays nothing.
				if(jumpButtonRelease)
					BoostSeconds=driftBoostType*0.85f;
				
				driftBoostType=0;
			}
			
			drifting=false;
		}
		
		
		Vector3 axleVector=transform.up;
		
		// The visual steer angle eases an eighth of the remaining gap per frame, and front wheels
		// 0 and 1 turn by that step about the kart's up axis.
		wheelRotationDifference=(wheelRotationGoal-wheelRotation)/8;
		wheelRotation+= (wheelRotationGoal-wheelRotation)/8;
		
		Wheels[0].transform.Rotate(axleVector, wheelRotationDifference,Space.World);
		Wheels[1].transform.Rotate(axleVector, wheelRotationDifference,Space.World);
		
		
		// Easy CheckpointPassed and rawPosition
		int checkpointPrev=checkpointPassedLast;
			
		// Before any checkpoint (-1), the previous checkpoint is the last index, since the finish
		// line is index 0.
		if(checkpointPrev==-1)
		{checkpointPrev=checkPointController.numberOfCheckpoints-1;}//Cos the finish line is 0 again 
		
		// Four checkpoints passed and halfway from the previous checkpoint to the next gives 5 -
		// 0.5 = 4.5.
		rawPosition=checkpointsPassed+1-
		Vector3.Distance(transform.position,checkPointController.checkpointObjects[checkpointNext].transform.position)/
		Vector3.Distance(checkPointController.checkpointObjects[checkpointPrev].transform.position,checkPointController.checkpointObjects[checkpointNext].transform.position);
		
		// Finished racers rank by time, with earlier finishers scoring higher.
		if(finished)
			rawPosition=99999-time;
			
			
		
		//Send the player to the leaderboard if all bots are dead
		if(GameController.GUIMode==GameController.GUIModes.RaceFinish)
			myCamera.GetComponent<Camera>().enabled=false;
		
		
		//If everyone has finished except for one racer, finish the race fot them
		if(GameController.totalPlayersFinished>=GameController.totalPlayers-1 && GameController.GameMode != GameController.GameModes.TimeTrials)
		{
			// When every racer but one has finished, outside time trials, the last one is finished
			// too. A human kart is handed to the AI with handicap 0.75, and its player hears the
			// defeat sound once.
			if(!finished && audioActive)
				GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<AudioSource>().PlayOneShot(defeatSound,0.5f);
			finished=true;
			
			if(!AIControlled)
				AIHandicap=0.75f;
			AIControlled=true;
			
		}
		

		//Spin out if we turn over
		if(Mathf.Abs(transform.rotation.eulerAngles.z-180)<=25) //Turned over
		{
			// Upside down means a z rotation within 25 degrees of 180.
			stuckTime+=Time.deltaTime;
		}
		else
		{
			stuckTime=0;
		}
		
		
		//Stationary Detection
		if(GetComponent<Rigidbody>().velocity.sqrMagnitude<=2 && AIControlled && racing && disabledType==0) //Stationary
		{
			// Stationary means speed squared at most 2 (about 1.41 units per second) for an AI
			// kart that is racing and not disabled.
			stationaryTime+=Time.deltaTime;
		}
		else
		{
			stationaryTime=0;
		}
		
		
		//Generic disabled detection
		if(stuckTime>=2 || stationaryTime>=8)
		{
			// After 2 s upside down or 8 s stationary, a 2 s recovery glide starts, unless another
			// disable is active.
			if(disabledType==0)
			{
				disabledTime=2.0f;
				disabledType=1;
			}
		}
		
		//If Fallen out of the world, do the same thing as above
		if(transform.position.y<-50)
		{
			// Below y = -50 the 4 s recovery is re-armed every frame until the glide lifts the
			// kart back above that height.
			disabledTime=4;
			disabledType=1;
		}
		
		
		//Get an item after a short timer!
		itemTimer-=Time.deltaTime;
		
		// When itemTimer runs out during a roulette, a real item is drawn.
		if(itemTimer<=0)
		{
			itemTimer=0;
			if(choosingItem)
			{
				choosingItem=false;
				
				
				byte[] itemTableInUse=new byte[20];
				
				
				// The table row comes from place and field size: place*(-totalPlayers/6+7/3),
				// rounded. With 8 players the factor is 1, so the row equals the place. With 4
				// players it is 1.667, so place 2 gives row 3 and place 4 gives row 7. First place
				// always uses row 1, and any value outside 1 to 8 uses the default row.
				byte itemTableOption=(byte)Mathf.Round(place*(-0.16666667f*GameController.totalPlayers+2.3333333f));
				
				if(place==1)
					itemTableOption=1;
				
				do
				{
				// Each row lists 20 item ids. Repeats make an id more likely, since the draw below
				// is uniform over the 20 entries.
				switch(itemTableOption)
				{
				
					#region Grand Prix <.<
					
				
					case 1:
					default:
						itemTableInUse=new byte[20]
						{1,1,1,1,1,
						4,4,4,
						5,5,5,5,5,
						8,8,
						9,
						13,13,13,13};
						break;
					
					case 2:
						itemTableInUse=new byte[20]
						{1,
						4,4,
						5,5,
						8,8,8,
						9,9,9,9,9,9,
						12,
						13,
						14,
						15,15,15};
						break;
					
					case 3:
						itemTableInUse=new byte[20]
						{4,
						5,5,
						8,8,8,
						9,9,9,9,9,
						12,
						14,14,
						15,15,15,15,
						17,
						19};
						break;
					
					case 4:
						itemTableInUse=new byte[20]
						{4,
						5,
						8,8,8,
						9,9,9,9,9,
						12,
						14,14,
						15,15,
						17,17,17,
						19,19};
						break;
					
					case 5:
						itemTableInUse=new byte[20]
						{5,
						8,8,8,
						9,9,9,9,
						12,12,
						14,14,
						15,
						17,17,17,
						19,19,19,
						20};
						break;
						
					case 6:
						itemTableInUse=new byte[20]
						{8,8,
						9,9,9,
						12,12,12,12,
						14,14,
						17,17,17,
						18,
						19,19,
						20,20,20};
						break;
					
					case 7:
						itemTableInUse=new byte[20]
						{8,
						9,9,
						12,12,12,
						17,17,17,17,
						18,18,
						19,
						20,20,20,20,
						21,
						22,22};
						break;
					
					case 8:
						itemTableInUse=new byte[20]
						{12,
						17,17,17,17,
						18,18,18,18,
						20,20,20,20,
						21,21,
						22,22,22,22,
						23};
						break;
				}
				#endregion
						

				#region Modes

				// Boring and Crazy modes replace the row with their own tables, each shared by two
				// adjacent row numbers.
				if(GameController.ItemMode==GameController.ItemModes.Boring) //Boring Mode
				{
					switch(itemTableOption)
					{
						case 1:
						case 2:
						default:
							itemTableInUse=new byte[20]
							{1,1,1,1,1,
							4,4,4,
							5,5,5,5,5,
							8,8,
							9,
							13,13,13,13};
						break;
						
						case 3:
						case 4:
							itemTableInUse=new byte[20]
							{1,
							4,4,
							5,5,
							8,8,8,
							9,9,9,9,9,9,9,
							13,
							14,
							15,15,15};
						break;
						
						case 5:
						case 6:
							itemTableInUse=new byte[20]
							{4,
							5,5,
							8,8,8,
							9,9,9,9,9,9,
							14,14,
							15,15,15,15,
							17,
							19};
						break;
						
						case 7:
						case 8:
							itemTableInUse=new byte[20]
							{8,8,
							9,9,9,
							12,12,12,12,
							14,14,
							17,17,17,
							18,
							19,19,
							20,20,20};
						break;
					}
				}
				
				if(GameController.ItemMode==GameController.ItemModes.Crazy) //Crazy Mode
				{
					switch(itemTableOption)
					{
						case 1:
						case 2:
						default:
							itemTableInUse=new byte[20]
							{4,
							5,5,
							8,8,8,
							9,9,9,9,9,
							12,
							14,14,
							15,15,15,15,
							17,
							19};
						break;
						
						case 3:
						case 4:
							itemTableInUse=new byte[20]
							{8,8,8,
							9,9,9,9,
							12,12,
							14,14,
							15,
							17,17,17,
							19,19,19,
							20,
							23};
						break;
						
						case 5:
						case 6:
							itemTableInUse=new byte[20]
							{8,
							9,9,
							12,12,12,
							17,17,17,
							18,18,
							19,
							20,20,20,20,
							21,
							22,22,
							23};
						break;
						
						case 7:
						case 8:
							itemTableInUse=new byte[20]
							{12,
							17,17,17,17,
							18,18,18,18,
							20,20,20,20,
							21,21,
							22,22,22,22,
							23};
						break;
					}
				}
					
				#endregion
				
				// Integer Random.Range(0,20) returns 0 to 19, one entry of the row.
				myItem=itemTableInUse[Random.Range(0,20)];
				}while(myItem<0 || myItem>23);

			}
		}
		else if(choosingItem && Time.renderedFrameCount%5==0)
		{
			// During the roulette, every fifth rendered frame shows a random id from 1 to 21.
			myItem=(byte)Random.Range(1,22);
		}
				
	}
	
	/// <summary>
	/// Dispatches on tag for items, checkpoints, AI waypoints, item boxes, explosions,
	/// out-of-bounds areas and drift zones.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		// Items still parented to this kart, held or orbiting, are skipped.
		if(col.gameObject.tag=="Items" && col.gameObject.transform.parent!=transform) //Trigger Hit-Juice
		{
			if(col.gameObject.GetComponent<shell>() != null) 
			{
				ShellHit(ref col);
			}
			
			if(col.gameObject.name=="item_bananaPrefab(Clone)" || col.gameObject.name=="item_bananaPrefab")
			{
				// Unity's Destroy takes effect at the end of the frame, so the component reads
				// below still work.
				Destroy(col.gameObject);
				
				// The thrower is credited with a celebration unless it hit itself.
				if(col.gameObject.GetComponent<itemHolding>().owner!=gameObject)
				{
					col.gameObject.GetComponent<itemHolding>().owner.GetComponent<kartController>().CelebrateOnce(true);
				}
				
				if(!invincible)
				{
					Impact(0);
				}
			}
		}
		
		if(col.tag=="Checkpoint")
		{
			checkPointController getCPScript = col.GetComponent("checkPointController") as checkPointController;
			
			// At the finish line the count goes up by one when coming from the last checkpoint or
			// on the very first crossing (-1). It goes down by one when coming back from
			// checkpoint 1, so rocking across the line adds nothing.
			if(getCPScript.finishLine) //finishline backwards fix
			{
				if(checkpointPassedLast==checkPointController.numberOfCheckpoints-1 || checkpointsPassed==-1){
					checkpointsPassed++;}//Cos the finish line is 0 again 
				else if(checkpointPassedLast==1){
					checkpointsPassed--;}
				
				checkpointPassedHighest=(sbyte)getCPScript.order;
			}
			else
			{
				// Entering the last checkpoint straight from the finish line (order 0) is a
				// backward move and subtracts one.
				if(getCPScript.order==checkPointController.numberOfCheckpoints-1 && checkpointPassedLast==0)
				{
					checkpointsPassed--;
				}else
				{
					//Make sure that someone can't go backwards onto the finishline
					if(!(getCPScript.order==checkPointController.numberOfCheckpoints-1 && checkpointPassedLast==-1))
					{
						// Otherwise the change is the order difference: 2 to 3 adds 1 and 3 to 2
						// subtracts 1. Entering the last checkpoint before any has been passed
						// (-1) is ignored.
						checkpointsPassed+=getCPScript.order-checkpointPassedLast;
						
						checkpointPassedHighest=((sbyte)getCPScript.order>checkpointPassedHighest)?((sbyte)getCPScript.order):(checkpointPassedHighest);
				
					}
				}
			}
		
			// The lap is then ceil((passed+1)/count), never below 0. With 10 checkpoints, 0 to 9
			// passed is lap 1 and 10 passed is lap 2.
			checkpointPassedLast=(sbyte)getCPScript.order;
			
			//calculate laps completed
			currentLap=(byte)Mathf.Max(0,Mathf.CeilToInt((checkpointsPassed+1f)/checkPointController.numberOfCheckpoints));
			
			//Play next lap sound if this is a highest lap
			if(currentLap>highestLap)
			{
				highestLap=currentLap;
				
				// Lap sounds play only for audio-active karts, and not on the lap past the last.
				if(audioActive && currentLap!=GameController.numberOfLaps+1)
				{
					if(currentLap==GameController.numberOfLaps)
					{
						
						// The first kart to reach the final lap stops the track music; the flag
						// lives on the track camera, so the karts that follow skip this.
						if(!GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<TrackCameraBehavior>().someoneOnFinalLap)
						{
							//Finish Song
							GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<AudioSource>().Stop();
						}
						
						GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<TrackCameraBehavior>().someoneOnFinalLap=true;
						GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<AudioSource>().PlayOneShot(finalLapSound,0.5f);
					}
					else if(currentLap<GameController.numberOfLaps)
					{
						GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<AudioSource>().PlayOneShot(lapCompleteSound,0.4f);
					}
				}
			}
			
			// The next checkpoint is one past the highest passed this lap, wrapping to 0.
			checkpointNext=(sbyte)((checkpointPassedHighest+1)%checkPointController.numberOfCheckpoints);
			
			//If too many laps have been completed, activate victory/finished AI stuff
			if(highestLap>GameController.numberOfLaps)
			{
				// Past the last lap, the kart plays victory (top half or time trials) or defeat,
				// is marked finished, and is handed to the AI at handicap 1.
				if(!finished && audioActive)
				{
					if(place<=GameController.totalPlayers/2 || GameController.GameMode == GameController.GameModes.TimeTrials)
						GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<AudioSource>().PlayOneShot(victorySound,0.6f);
					else
						GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<AudioSource>().PlayOneShot(defeatSound,0.6f);
				}
				
				finished=true;
				
				if(!AIControlled)
					AIHandicap=1f;
				AIControlled=true;
			}
		}
		
		
		if(col.tag=="AI Waypoint")
		{	
			AIwaypointController AIwpCont=col.GetComponent("AIwaypointController") as AIwaypointController;
			
			// The waypoint just crossed becomes the recovery target.
			lastWaypoint=col.gameObject;
			//Determine next waypoint
			byte nextOrder=(byte)(AIwpCont.order+1);
			// The next order wraps to 0 past numberOfWaypoints.
			if(nextOrder>GameController.numberOfWaypoints){nextOrder=0;}

			
			GameObject[] gameObjectsWithTheAITag = GameObject.FindGameObjectsWithTag("AI Waypoint");
			
			// Collects every waypoint of the next order, growing one at a time; more than one
			// means the track branches.
			GameObject[] waypoints=new GameObject[0] {};
			
			foreach (GameObject o in gameObjectsWithTheAITag)
			{	
				if(o.GetComponent("AIwaypointController").GetComponent<AIwaypointController>().order==nextOrder)
				{
					System.Array.Resize(ref waypoints, waypoints.Length + 1);
					
					waypoints[waypoints.Length-1]=o.gameObject;
				}
			}
			
			if(waypoints.Length==1) //Easy if the track has no alternate paths
			{
				nextWaypoint=waypoints[0];
				currentWaypointPath=0;
			}
			else
			{
				// A branch is drawn once (1 to count) and kept until a waypoint with a single
				// successor resets it to 0. If no waypoint matches the branch id, nextWaypoint
				// stays unchanged.
				if(currentWaypointPath==0)
					currentWaypointPath=(byte)Random.Range(1,waypoints.Length+1);
				
				foreach (GameObject o in waypoints)
				{	
					if(o.GetComponent("AIwaypointController").GetComponent<AIwaypointController>().trackID==currentWaypointPath)
					{
						nextWaypoint=o;
					}
				}
			}
				
			// The aim point is jittered on x and z by up to radius/classFactor, so radius 6 at
			// factor 2 gives ±3.
			float randomAdjust=nextWaypoint.GetComponent<AIwaypointController>().radius/GameController.GetClassSpeedFactor();
			// Below this, AIHandicap random-walks by ±0.002 per waypoint, capped at 1.1, 1.4 or
			// 1.7 for difficulty 0 to 2 with no lower limit. Human karts update it too, but they
			// use it only after being switched to AI.
			headingTo=nextWaypoint.transform.position+new Vector3(Random.Range(-randomAdjust,randomAdjust),0,Random.Range(-randomAdjust,randomAdjust));
					
			//Adjust A.I.'s "natural velocity" (It's just how close or far away they stay from their guided path velocity) wise
			if(GameController.cpuDifficulty==0){AIHandicap=Mathf.Min(1.1f,AIHandicap+Random.Range(-0.002f,0.002f));}
			else if(GameController.cpuDifficulty==1){AIHandicap=Mathf.Min(1.4f,AIHandicap+Random.Range(-0.002f,0.002f));}
			else if(GameController.cpuDifficulty==2){AIHandicap=Mathf.Min(1.7f,AIHandicap+Random.Range(-0.002f,0.002f));}
					
		}
		
		if(col.tag=="Item Box")
		{	
			col.gameObject.GetComponent<itemBox>().DestroyWithParticles();
			
			// The box is used up even when an item is held; a roulette starts only when the kart
			// has no item.
			if(myItem==0)
			{
				itemEquipped=false;
				itemTimer=2.5f;
				choosingItem=true;
			}
		}
		
		
		if(col.tag=="Explosion")
		{
			// The explosion's age decides the effect. Up to 0.4 s it launches the kart
			// (Impact(2)), credits the owner and drops items. Up to 1.3 s it only spins the kart
			// (Impact(0)), and later it does nothing.
			if(col.GetComponent<explosionControl>().timeElapsed<=0.4f)
			{ 
				Impact(2);
				
				if(col.gameObject.GetComponent<explosionControl>().owner!=gameObject)
				{
					col.gameObject.GetComponent<explosionControl>().owner.GetComponent<kartController>().CelebrateOnce(true);
				}
				
				LoseAllItems();
			}
			else
				if(col.GetComponent<explosionControl>().timeElapsed<=1.3f) //Stall for time during the particles
			{
				Impact(0);
			}

		}
		
		if(col.tag=="Out of Bounds")
		{
			// Out of bounds starts a 2.5 s recovery glide.
			disabledTime=2.5f;
			disabledType=1;
		}	
		
		// Drift zones affect only AI karts; leaving the zone or ending a drift clears AIinzoneA.
		if(col.tag=="AI Drift Zone" && AIControlled)
		{
			AIinzoneA=true;
			if(col.GetComponent<driftZone>().severity==driftZone.DriftSev.Tight)
			{	AIdriftTight=true;		}
			else
			{	AIdriftTight=false;		}
			
			zoneDriftDir=(sbyte)col.GetComponent<driftZone>().direction;
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if(col.tag=="AI Drift Zone" && AIControlled)
		{
			AIinzoneA=false;
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		// Handles the same banana and shell hits as the trigger, plus fake item boxes, mushrooms
		// and stars.
		if(col.gameObject.tag=="Items" && col.gameObject.transform.parent!=transform) //Collision Hit-Juice
		{
			if(col.gameObject.GetComponent<shell>() != null) 
			{
				Collider tempCol=col.collider;
				ShellHit(ref tempCol);
			}
			
			
			if(col.gameObject.name=="item_bananaPrefab(Clone)" || col.gameObject.name=="item_bananaPrefab")
			{
				Destroy(col.gameObject);
				
				if(col.gameObject.GetComponent<itemHolding>().owner!=gameObject)
				{
					col.gameObject.GetComponent<itemHolding>().owner.GetComponent<kartController>().CelebrateOnce(true);
				}
				
				if(!invincible)
				{	
					Impact(0);
				}
			}
			
			if(col.gameObject.name=="item_fakeItemBox(Clone)" || col.gameObject.name=="item_fakeItemBox")
			{
				Destroy(col.gameObject);
				
				// A red effect lasting 2.2 s marks the hit, and Impact(1) lifts and rolls the
				// kart.
				GameObject confusionParticle=Instantiate(itemPrefabs[8],transform.position,Quaternion.identity) as GameObject;
				confusionParticle.GetComponent<DestroyAfterTime>().timeBeforeDestrucion=2.2f;
				confusionParticle.transform.parent=transform;
				confusionParticle.GetComponent<ParticleSystem>().startColor=Color.red;

				if(col.gameObject.GetComponent<itemHolding>().owner!=gameObject)
				{
					col.gameObject.GetComponent<itemHolding>().owner.GetComponent<kartController>().CelebrateOnce(true);
				}
				
				if(!invincible)
				{
					Impact(1);
				}
			}
			
			if(col.gameObject.name=="item_mushroomPrefab(Clone)" || col.gameObject.name=="item_mushroomPrefab")
			{
				Destroy(col.gameObject);
				
				// A mushroom adds to any boost already running.
				BoostSeconds+=1.5f;
			}
			
			if(col.gameObject.name=="item_starPrefab(Clone)" || col.gameObject.name=="item_starPrefab")
			{
				Destroy(col.gameObject);
				
				GameObject starParticle=Instantiate(itemPrefabs[7],transform.position,Quaternion.identity) as GameObject;
				starParticle.transform.parent=transform;
				starTimer=6.5f;
				myItem=0;
				itemEquipped=false;
				invincible=true;
			}
		}
		else
		{
			// Non-item collisions make sparks when the kart's own speed is above 5. Impact sounds
			// depend on relative speed: from 4 to 20 a lighter sound plays (silent while jump is
			// held), and at 20 or more a heavier, lower-pitched one.
			if (col.contacts.Length>0)
			{
				GameObject sparkObj;
				if(GetComponent<Rigidbody>().velocity.magnitude>5f)
				{
					sparkObj=Instantiate(collisionSparkObj, col.contacts[0].point, Quaternion.identity) as GameObject; 
					sparkObj.transform.parent=gameObject.transform;
				}
				
				if(col.relativeVelocity.magnitude>=4 && col.relativeVelocity.magnitude<20 && !jumpButtonHold)
				{
					GameController.MasterGC.Play3DSoundKartCameras(impactSounds[Random.Range(0,2)], col.contacts[0].point, 50.0f, 0.25f,Random.Range(0.8f,1.1f));
				}
				
				if(col.relativeVelocity.magnitude>=20)
				{
					GameController.MasterGC.Play3DSoundKartCameras(impactSounds[Random.Range(2,4)], col.contacts[0].point, 50.0f, 0.25f,Random.Range(0.5f,0.9f));
				}
			}
		}
		
		//Bam!
		if(col.gameObject.tag=="Kart")
		{	
			if(invincible)
			{
				// An invincible kart knocks others aside: spin, items dropped, and a horizontal
				// push of 10 times their offset, so 3 units apart adds 30.
				col.gameObject.GetComponent<kartController>().Impact(0);
				col.gameObject.GetComponent<kartController>().LoseAllItems();
				
				col.rigidbody.velocity+=new Vector3((col.transform.position-transform.position).x,0,(col.transform.position-transform.position).z)*10;
			}
		}
	}
	
	/// <summary>
	/// Ignores a shell while its trackDelay is above 0.01, or while it is the owner's own
	/// still-attached shell. Blue shells call Explode; the others call Impact(1) unless invincible
	/// and credit the thrower. In every case where it is not ignored, the shell is destroyed.
	/// </summary>
	void ShellHit(ref Collider col)
	{
		if(col.gameObject.GetComponent<shell>().trackDelay<=0.01f) //Can't get the item you just threw
		{
			if(!(col.gameObject.GetComponent<itemHolding>().owner==gameObject && col.gameObject.GetComponent<itemHolding>().inPlace)) //Can't get an unloaded orbiting shell
			{
				if(col.gameObject.GetComponent<shell>().type!=shell.ShellTypes.Blue)
				{
					if(!invincible)
					{
						Impact(1);
					}
						
					if(col.gameObject.GetComponent<itemHolding>().owner!=gameObject)
					{
						col.gameObject.GetComponent<itemHolding>().owner.GetComponent<kartController>().CelebrateOnce(true);
					}
				}
				else
				{
					col.gameObject.GetComponent<shell>().Explode();
				}
				col.gameObject.GetComponent<shell>().DestroyWithParticles();
			}
		}
	}
	
	/// <summary>
	/// Maps a hit type to a disable. Type 0 and any unlisted value stop the kart as type 2 for 1.2
	/// s. Type 1 becomes type 3 for 2 s, with horizontal speed capped at nominal/8 (3.75 at 30) and
	/// an upward throw of 10. Type 2 becomes type 4 for 3 s, straight up at 20.
	/// </summary>
	public void Impact(byte type)
	{
		// Boost is cleared even when already disabled; the early return then keeps a second hit
		// from restarting or changing the current disable.
		BoostSeconds=0;
		
		if(disabledTime>0)
			return;
		
		if(myCharacter.GetComponent<Animator>()!=null)
		{
			myCharacter.GetComponent<Animator>().SetTrigger("OuchT");
		}
						
		switch(type)
		{
			//Shell, Banana
			default:
				disabledTime=1.2f;
				disabledType=2;
				GetComponent<Rigidbody>().velocity=Vector3.zero;
				break;
			
			
			//Squish
			case 1:
				disabledTime=2.0f;
				disabledType=3;
				GetComponent<Rigidbody>().angularVelocity=Vector3.zero;
				GetComponent<Rigidbody>().velocity=new Vector3(Mathf.Sign(GetComponent<Rigidbody>().velocity.x)*Mathf.Min(Mathf.Abs(GetComponent<Rigidbody>().velocity.x),nominalMaxSpeed/8),10,
				Mathf.Sign(GetComponent<Rigidbody>().velocity.z)*Mathf.Min(Mathf.Abs(GetComponent<Rigidbody>().velocity.z),nominalMaxSpeed/8));
				break;
			
			//Hurled towards a star
			case 2:
				disabledTime=3;
				disabledType=4;
				GetComponent<Rigidbody>().angularVelocity=Vector3.zero;
				GetComponent<Rigidbody>().velocity=new Vector3(0,20,0);
				break;	
		}
	}
	
	/// <summary>
	/// Copies collider 0's spring settings to all four wheels with stiffness 50 per unit of body
	/// mass, and sets each wheel's mass to a quarter of the body mass, at least 25. A mass of 200
	/// gives stiffness 10000 and wheel mass 50.
	/// </summary>
	public void SetSuspensionSprings()
	{
		
		var cSpr = WheelColliders[0].suspensionSpring;
		cSpr.spring = GetComponent<Rigidbody>().mass * 50;
		
		
		for (int i = 0; i < 4; i++)
		{
			WheelColliders[i].suspensionSpring=cSpr;
			WheelColliders[i].mass=Mathf.Max(25,GetComponent<Rigidbody>().mass/4);
		}
		
	}
	
	public void LoseAllItems() //When hit
	{
		// A star or a running item 22 protects the items.
		if(starTimer>0 || (myItem==22 &&itemUseTimer>0 && itemEquipped))
			return;
			
		
		// Stops any roulette. Attached objects are detached and released from orbit but stay in
		// the scene.
		choosingItem=false;
		itemTimer=0;
		
		for(int j=0;j<3;j++)
		{
			if(itemInstances[j]!=null)
			{
				itemInstances[j].transform.parent=null;
				if(itemInstances[j].GetComponent<itemHolding>()!=null)
				{
					itemInstances[j].GetComponent<itemHolding>().rotateID=-1;
					itemInstances[j].GetComponent<itemHolding>().inPlace=false;
				}
			}
		}
		// Three random angles in radians, 0 to about 2π, give points on a circle of radius 6
		// around the kart.
		float [] ifyFloat=new float[3]{Random.Range(0,6.28f),Random.Range(0,6.28f),Random.Range(0,6.28f)};
		
		Vector2 [] itemDispersePos=new Vector2[3]
		{
			new Vector2(Mathf.Cos(ifyFloat[0]),Mathf.Sin(ifyFloat[0]))*6,
			new Vector2(Mathf.Cos(ifyFloat[1]),Mathf.Sin(ifyFloat[1]))*6,
			new Vector2(Mathf.Cos(ifyFloat[2]),Mathf.Sin(ifyFloat[2]))*6
		};
		
		//Drop items at our feet. Environmental Hazards.

		
		switch(myItem)
		{
			// Boost items 15, 16 and 17 drop one, two and three copies of prefab 4, and item 20
			// drops one prefab 6.
			case 15:
				Instantiate(itemPrefabs[4],transform.position+new Vector3(itemDispersePos[0].x,0,itemDispersePos[0].y),transform.rotation*itemPrefabs[4].transform.rotation);
			break;
			case 16:
				Instantiate(itemPrefabs[4],transform.position+new Vector3(itemDispersePos[0].x,0,itemDispersePos[0].y),transform.rotation*itemPrefabs[4].transform.rotation);
				Instantiate(itemPrefabs[4],transform.position+new Vector3(itemDispersePos[1].x,0,itemDispersePos[1].y),transform.rotation*itemPrefabs[4].transform.rotation);
			break;
			case 17:
				Instantiate(itemPrefabs[4],transform.position+new Vector3(itemDispersePos[0].x,0,itemDispersePos[0].y),transform.rotation*itemPrefabs[4].transform.rotation);
				Instantiate(itemPrefabs[4],transform.position+new Vector3(itemDispersePos[1].x,0,itemDispersePos[1].y),transform.rotation*itemPrefabs[4].transform.rotation);
				Instantiate(itemPrefabs[4],transform.position+new Vector3(itemDispersePos[2].x,0,itemDispersePos[2].y),transform.rotation*itemPrefabs[4].transform.rotation);
			break;
			case 20:
				Instantiate(itemPrefabs[6],transform.position+new Vector3(itemDispersePos[0].x,0,itemDispersePos[0].y),transform.rotation*itemPrefabs[6].transform.rotation);
			break;
		}
		
		
		
		
		// The slots still point at the detached objects until the next Update sees myItem 0 and
		// clears them.
		myItem=0;
	}
	
	
	/// <summary>
	/// Fires the CelebrateT animator trigger when asked and the character has an Animator; other
	/// karts' hit handlers call it on the thrower.
	/// </summary>
	public void CelebrateOnce(bool animate)
	{
		if(myCharacter.GetComponent<Animator>()!=null)
		{
			if(animate)
			{
				myCharacter.GetComponent<Animator>().SetTrigger("CelebrateT");
			}
		}
	}
		
	void OnGUI() {
	}
}
