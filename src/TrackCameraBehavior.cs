/*
 * Runs a race level's intro camera and music timeline, then chooses the results music.
 * OnLevelWasLoaded starts the clock. Update, keyed on timePassed, moves to the countdown after 9
 * s, disables this camera at 9.2 s, activates karts at 12 s, lets them race at 15 s and starts
 * looping track music at 16 s. Once someone reaches the final lap it speeds up the music, and
 * after the finish it copies placings into GameController and picks win or loss music. The
 * mirrored flag flips the projection horizontally and inverts culling while this camera renders.
 */
using UnityEngine;

public class TrackCameraBehavior : MonoBehaviour {
	/// <summary>
	/// Seconds since activation; Update advances it and every phase check reads it.
	/// </summary>
	public float timePassed;
	
	GameObject cameraFollow;
	bool following;
	
	bool activated;
	int baseFrameCount;
	
	public AudioClip trackMusic;
	public float musicVolume = 1f;
	/// <summary>
	/// Seconds left before the final-lap music resumes; it counts down toward 0 every frame, even
	/// before activation.
	/// </summary>
	float musicDelay;
	public AudioClip beforeCountdown;
	public AudioClip countdown;
	public AudioClip raceFinishMusicWin;
	public AudioClip raceFinishMusicLoss;
	/// <summary>
	/// Update only reads this public flag; once it is true, the faster final-lap music starts.
	/// </summary>
	public bool someoneOnFinalLap = false;
	bool playedBeforeCountdownSound = false;
	bool playingFastMusic = false;
	bool playingRaceResultsMusic = false;
	bool playedCountdown = false;
	bool startedMusic = false;
	bool startedRace = false;

	public bool mirrored = false;

	// Use this for initialization
	void Start () {
		SetCam (true);
		if (GameController.GetClassIsMirror ()) {
			mirrored = true;
		}
		if (GetComponent<mute>() == null) gameObject.AddComponent<mute>();
		
		GameObject.FindGameObjectWithTag("Starts").GetComponent<startingPositionsController>().InitCars();
	}

	void OnPreCull () {
		if (mirrored) {
			// The matrices are reset before the flip so the scale applies once per frame instead
			// of stacking on the previous frame's mirrored matrix.
			GetComponent<Camera>().ResetWorldToCameraMatrix ();
			GetComponent<Camera>().ResetProjectionMatrix ();
			GetComponent<Camera>().projectionMatrix = GetComponent<Camera>().projectionMatrix * Matrix4x4.Scale (new Vector3 (-1, 1, 1));
		}
	}
	void OnPreRender () 
	{
		// A mirrored projection reverses triangle winding, so culling is inverted while this
		// camera renders and restored afterwards.
		if (mirrored) GL.invertCulling = true;
	}
	void OnPostRender () 
	{
		if (mirrored) GL.invertCulling = false;
	}
	
	void OnLevelWasLoaded () 
	{
		// Checkpoints are recounted before the intro clock starts.
		GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().RecountCheckpoints();
		
		//UI "mode"
		GameController.GUIMode = GameController.GUIModes.RaceIntro;
		
		//start playing intro
		activated = true;
		// Stored so Update can start the intro audio exactly ten rendered frames later.
		baseFrameCount = Time.renderedFrameCount;
	}
	
	// Update is called once per frame
	void Update () {
		musicDelay = Mathf.Max(0, musicDelay - Time.deltaTime);

		if (!activated) return;

		// The equality test fires on that single frame only, and only when music is enabled.
		if (Time.renderedFrameCount == baseFrameCount + 10 && GameController.musicEnabled) GetComponent<AudioSource>().Play ();
		timePassed += Time.deltaTime;
		// Pressing Universal Select within the first 8 s jumps to 8, one second before the
		// countdown phase.
		if (Input.GetAxis("Universal Select")>0&&timePassed<=8)
		{
			timePassed=8;
		}
		if (timePassed > 9)
		{
			if (GameController.GUIMode == GameController.GUIModes.RaceIntro) GameController.GUIMode = GameController.GUIModes.Countdown;
			// Before 15 s the clip becomes the countdown, ready for the Play at 12 s.
			if (timePassed<15)
			{
				GetComponent<AudioSource>().clip = countdown;
			}
			gameObject.GetComponent<Animator>().enabled = false;
			GetComponent<Camera>().depth = -10;
			
			//follow a nearby kart
			if (GameObject.FindGameObjectsWithTag("Kart").Length > 0)
			{
				// A new kart is chosen every 250 frames (frames 5, 255, 505 and so on). Each kart
				// closer than minDist moves the camera to a random spot near that kart's next
				// waypoint, and minDist is measured again from there, so later karts are compared
				// against the new position.
				if (Time.frameCount % 250 == 5)
				{
					following = true;
					//pick a kart, moving on to closer ones
					GameObject[] karts = GameObject.FindGameObjectsWithTag("Kart");
					float minDist = float.PositiveInfinity;
					foreach (GameObject k in karts)
					{
						if (Vector3.Distance(transform.position, k.transform.position) < minDist)
						{
							cameraFollow = k;
							if (GetComponent<UnityStandardAssets.ImageEffects.DepthOfField>()) GetComponent<UnityStandardAssets.ImageEffects.DepthOfField>().focalTransform = cameraFollow.transform;
							
							// Integer Random.Range excludes its maximum, so the x and z offsets
							// run -5..5 and the height runs 4..11.
							gameObject.transform.position = cameraFollow.gameObject.GetComponent<kartController>().nextWaypoint.transform.position + new Vector3(Random.Range(-5,5+1),Random.Range(4,12),Random.Range(-5,5+1));
							minDist = Vector3.Distance(transform.position, k.transform.position);
						}
					}
				}
				if (following)
				{
					transform.LookAt(cameraFollow.transform.position);
				}
			}
		}
		// Runs once: switches this camera off and plays the pre-countdown clip.
		if (timePassed > 9.2f && !playedBeforeCountdownSound)
		{
			SetCam (false);
			playedBeforeCountdownSound = true;
			GetComponent<AudioSource>().PlayOneShot(beforeCountdown);
		}
		// Plays the countdown clip set above and activates every kart, three seconds before they
		// may race.
		if (timePassed > 12f && !playedCountdown)
		{
			playedCountdown = true;
			GetComponent<AudioSource>().Play();
			GameObject[] karts = GameObject.FindGameObjectsWithTag("Kart");
			foreach (GameObject k in karts)
			{
				k.GetComponent<kartController>().activated=true;
			}
		}
		if (timePassed >= 15f && !startedRace)
		{
			GameController.GUIMode = GameController.GUIModes.InRace;
			startedRace = true;
			GameObject[] karts = GameObject.FindGameObjectsWithTag("Kart");
			foreach (GameObject k in karts)
			{
				k.GetComponent<kartController>().racing=true;
			}
		}
		
		if (timePassed > 16f && !startedMusic)
		{
			GetComponent<AudioSource>().clip = trackMusic;
			GetComponent<AudioSource>().volume = musicVolume;
			startedMusic = true;
			GetComponent<AudioSource>().loop = true;
			if (GameController.musicEnabled) GetComponent<AudioSource>().Play();
		}

		if (someoneOnFinalLap && !GameController.raceOver && !playingFastMusic) {
			// Runs once: marks the fast music, sets a 2 s delay and lowers the volume by 0.05 so
			// the volume check below sees a difference.
			playingFastMusic = true; 
			
			musicDelay = 2f;
			
			//turn the music down, then back up after the delay
			GetComponent<AudioSource>().volume -= 0.05f;
		}
		
		// After the delay, a volume still differing from musicVolume makes Play run once; the
		// volume is then restored, and while unpaused the pitch eases toward 1.25 at
		// 0.4·deltaTime.
		if (someoneOnFinalLap && !GameController.raceOver && musicDelay <= 0.01f && !playingRaceResultsMusic) {
			if (playingFastMusic && GetComponent<AudioSource>().volume != musicVolume && GameController.musicEnabled)
			{
				GetComponent<AudioSource>().Play();
			}
			GetComponent<AudioSource>().volume = musicVolume;
			
			//speed it up a bit during the race
			if (!GameController.paused) GetComponent<AudioSource>().pitch = Mathf.Lerp(GetComponent<AudioSource>().pitch, 1.25f, Time.deltaTime*0.4f);
		}
		
		// Before the final lap the pitch eases back to 1; pausing forces 0.7 every frame.
		if (!playingFastMusic && !GameController.paused) GetComponent<AudioSource>().pitch = Mathf.Lerp(GetComponent<AudioSource>().pitch, 1f, Time.deltaTime*2f);
		if (GameController.paused) GetComponent<AudioSource>().pitch = 0.7f;
		
		
		// Runs every frame once a finish time reaches 0.1s, so placings keep being copied. Grand
		// prix stores player 1's place for the current race.
		if (GameController.raceOver ||
		    Mathf.Min(GameObject.FindGameObjectWithTag("GameController").GetComponent<GUIController>().timeFinished) >= 0.1f)
		{
			for (int i = 0; i < 8; i++)
			{
				GameController.racer[i].lastRacePosition = GameController.racer[i].place;
				
				if (GameController.GameMode == GameController.GameModes.GrandPrix && i == 0) 
				{
					// Results are indexed from race 1, so currentRaceNumber must be at least 1.
					GameController.grandPrixResults[GameController.currentRaceNumber - 1] = GameController.racer[i].place;
				}
			}
		}
		
		// Mathf.Min over timeFinished means every entry must reach 2 s. Pitch and volume are reset
		// every frame from then on, but the music is picked only once.
		if (GameController.raceOver ||
		    Mathf.Min(GameObject.FindGameObjectWithTag("GameController").GetComponent<GUIController>().timeFinished) >= 2f)
		{
			int playerPositionSum = 0;
			for (int i = 0; i < 4; i++)	//for each player, evaluate their placements
			{
				// An AI slot among the first four counts as 4th place. For example, humans in 1st
				// and 3rd with two AI slots sum to 1 + 3 + 4 + 4 = 12, an average of 3.
				if (!GameController.racer[i].isAI) { playerPositionSum += GameController.racer[i].lastRacePosition; }
				else { playerPositionSum += 4; }
			}
			
			GetComponent<AudioSource>().pitch = 1f;
			GetComponent<AudioSource>().volume = 1f;
			
			if (!playingRaceResultsMusic)
			{
				playingRaceResultsMusic = true;
				GetComponent<AudioSource>().Stop ();
				float averagePlace = playerPositionSum / 4f;
				// Win music plays when the average is at most two thirds of totalPlayers, capped
				// at 4, or in time trials. With totalPlayers 8 the limit is min(5.33, 4) = 4, so
				// an average of 3 wins.
				if (averagePlace <= Mathf.Min(GameController.totalPlayers * (2/3f), 4) || GameController.GameMode == GameController.GameModes.TimeTrials) {
					GetComponent<AudioSource>().clip = raceFinishMusicWin;
				}
				else {
					GetComponent<AudioSource>().clip = raceFinishMusicLoss;
				}
				GetComponent<AudioSource>().loop = true;
				if (GameController.musicEnabled) GetComponent<AudioSource>().Play ();
			}
		}
	}

	/// <summary>
	/// Enables or disables only this object's Camera component.
	/// </summary>
	public void SetCam (bool e)
	{
		GetComponent<Camera>().enabled = e;
	}
}
