/*
 * Holds the game-wide state in static fields and moves the game between menus and races. The first
 * instance to wake becomes the master, survives scene loads, restores saved options and best
 * times, and creates eight Racer slots. Each frame it ranks the karts, steps through the post-race
 * screens when the select axis is pressed, and fades to black before loading a scene. A scene
 * change starts with GoToScene, and ChangeScene runs once the fade has gone far enough. Saved
 * options are packed into one bit field in PlayerPrefs, and one-shot sounds are played with
 * distance falloff from the kart cameras.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	public static GameController.GUIModes GUIMode = GameController.GUIModes.MainMenu;
	public static GameController.GameModes GameMode = GameController.GameModes.GrandPrix;
	public static GameController.CourseSelectModes CourseSelectMode = GameController.CourseSelectModes.InOrder;
	public static GameController.Classes RaceClass = GameController.Classes.CC100;
	public static GameController.ItemModes ItemMode = GameController.ItemModes.Normal; //global item mode. Overridden by track-specific modes

	/// <summary>
	/// These three tables are indexed by the byte value of Classes, so their order must follow the
	/// enum. Index 3 (Mirror) and index 5 (Sanic) are the two mirrored classes, and a new class
	/// needs an entry in each table.
	/// </summary>
	private static float[] classSpeedArray = new float[]{1.3f, 1.7f, 2.2f, 2.2f, 3f, 4f};
	private static string[] classNameArray = new string[]{"50cc", "100cc", "150cc", "Mirror", "200cc", "M250cc"};
	private static bool[] classIsMirror = new bool[]{false, false, false, true, false, true};


	public static byte totalPlayers;
    public static byte humanPlayers = 1, totalPlayersFinished = 0;
	/// <summary>
	/// randomizeCourseOrder fills this with a permutation of the values 1 to 16.
	/// </summary>
	public static byte[] randomCourseOrder = new byte[16];
	public static bool[] joystickConnected = new bool[4];
	public static bool cpusEnabled = true;
	public static byte cpuDifficulty = 0; //0 = normal, 1 = hard, 2 = INSANE
	/// <summary>
	/// Awake fills all eight slots before anything reads them, and slots 0 to 3 get control schemes
	/// 0 to 3.
	/// </summary>
	public static Racer[] racer = new Racer[8];
    /// <summary>
    /// The first instance to run Awake sets Master and MasterGC, and later instances destroy their
    /// own object.
    /// </summary>
    public static GameObject Master = null;
    public static GameController MasterGC = null;

    private GUIController gui;
	
	public static byte numberOfCheckpoints = 0; //number of checkpoints on course
	public static byte numberOfWaypoints = 0; //number of waypoints on course
	public static byte numberOfLaps = 1; //number of laps to race
	public static byte currentRaceNumber;
	public static byte numberOfRaces = 4;

	public static string cupName;
	public static string trackName;

	public static bool raceOver = false;
	public static bool inRace = false;
	public static bool changingScenes = false;
	public static float sceneChangeDelay = 0;
	public static int sceneChangingTo = 0;

	/// <summary>
	/// The length is fixed when the class is first set up, from numberOfRaces' starting value of 4.
	/// </summary>
	public static int[] grandPrixResults = new int[numberOfRaces];

    /// <summary>
    /// One flag per track, indexed like bestTimes and the tables in SetTrackInfo.
    /// </summary>
    public static bool[] courseEnabled = new bool[] { true, true, true, false, true, false, false, false, true, false, false, true, true, false, false, false };

    public static bool musicEnabled = true, mute = false;

    private static bool canPause = true;
    public static bool paused = false;

    public static float gameSpeed = 1;

    /// <summary>
    /// Row is the track (scene index minus 4). Column 0 is the best total time and column 1 is the
    /// best lap. A value of 0 means no record yet.
    /// </summary>
    public static float[,] bestTimes = new float[16,2];

    /// <summary>
    /// Index into Screen.resolutions. UpdateResolution clamps it to the array before use.
    /// </summary>
    public static int curresID = 0;

    // Use this for initialization
    void Awake()
    {
        //set up singleton
        if (Master == null)
        {
            Master = gameObject;
            MasterGC = this;
        }
        else
        {
            Destroy(gameObject);
        }
        if (Application.isMobilePlatform)
        {
            Screen.SetResolution(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2, true);
        }
        // LoadPrefs also calls UpdateResolution, so the saved resolution is applied during
        // startup.
        LoadBestLapTimes();
        LoadPrefs();

        Cursor.visible = false;

        gui = gameObject.GetComponent<GUIController>();

        DontDestroyOnLoad(gameObject);

        // InitializeRacers writes to every slot, so all eight Racer objects must exist before the
        // call below.
        for (int i = 0; i < 8; i++)
        {
            racer[i] = new Racer();
        }

        racer[0].controlScheme = 0;
        racer[1].controlScheme = 1;
        racer[2].controlScheme = 2;
        racer[3].controlScheme = 3;

        // By default there is one human, CPUs fill the remaining seats, and difficulty 1 gives the
        // hard multiplier.
        InitializeRacers(1, true, 1);

        if (musicEnabled && Application.loadedLevel == 0)
        {
            GetComponent<AudioSource>().PlayDelayed(4);
        }
    }

    // Update is called once per frame
	void Update () {
        // This loop only ever sets entries to true when enough joystick names are reported.
        for (int i = 0; i < 4; i++)
        {
            if (Input.GetJoystickNames().Length > i)
            {
                joystickConnected[i] = true;
            }
        }
		if (inRace)
		{
			//first check if race is over
			byte numberOfHumanFinishes = 0;
            totalPlayersFinished = 0;
			//create array of player final positions
			float[] positions = {float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity};
			for (int i = 0; i < 8; i++)
			{
				if (racer[i].car != null)
				{
					positions[i] = racer[i].car.GetComponent<kartController>().rawPosition;
					if (racer[i].car.GetComponent<kartController>().finished)
						positions[i] = 99999 - racer[i].car.GetComponent<kartController>().time;
					if (racer[i].car.GetComponent<kartController>().finished)
					{
						totalPlayersFinished++;
                        if (!racer[i].isAI)
                            numberOfHumanFinishes++;
					}
				}
			}
			// Sorting ascending and then reversing leaves the scores in descending order, so index
			// 0 holds the leader's score.
			System.Array.Sort(positions);
			System.Array.Reverse(positions);
			//at this point positions[] is in a specific ordering, and we need to work out which player is in each slot
			int[] playerOrder = new int[8];
			bool[] isAlreadySorted = new bool[8];
			bool found = false;
			// Each sorted score is matched back to the first racer not yet placed whose score is
			// equal. isAlreadySorted stops two tied racers from being given the same place. Only
			// slots below totalPlayers are searched.
			for (int i = 0; i < 8; i++)
			{
				found = false;
				for (int j = 0; j < totalPlayers; j++)
				{
					if (racer[j].car != null)
						if (!found && !isAlreadySorted[j] && (racer[j].car.GetComponent<kartController>().finished ? 99999 - racer[j].car.GetComponent<kartController>().time : racer[j].car.GetComponent<kartController>().rawPosition) == positions[i])
						{
							isAlreadySorted[j] = true;
							found = true;
							playerOrder[i] = j;
							racer[j].place = (byte)(i + 1);
						}
				}
			}
			// The race counts as over when every human has finished, or when at most one racer is
			// left. With 8 players, 7 finishers is enough.
			if (numberOfHumanFinishes == humanPlayers || totalPlayersFinished >= totalPlayers - 1)
			{
				// Ending the race also needs the smallest entry of gui.timeFinished to be at least
				// 3, a select press, and the InRace screen to be showing.
				if (Mathf.Min(gui.timeFinished) >= 3 && Input.GetAxis("Universal Select") > 0.1f && GUIMode == GUIModes.InRace)
				{
					GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<TrackCameraBehavior>().SetCam(true);
					raceOver = true;
					GUIMode = GUIModes.RaceFinish;
					gui.animationTimer = 0;

                    // Records are kept for racer 0 only. The loop checks laps 1 to numberOfLaps,
                    // and a stored 0 always counts as beaten.
                    if (GameMode == GameModes.TimeTrials)
                    {
                        if (racer[0].car.GetComponent<kartController>().time < bestTimes[Application.loadedLevel - 4, 0] || bestTimes[Application.loadedLevel - 4, 0] == 0)
                        {
                            bestTimes[Application.loadedLevel - 4, 0] = racer[0].car.GetComponent<kartController>().time;
                        }
                        for (int i = 1; i <= numberOfLaps; i++)
                        {
                            if (racer[0].car.GetComponent<kartController>().lapTime[i] < bestTimes[Application.loadedLevel - 4, 1] || bestTimes[Application.loadedLevel - 4, 1] == 0)
                            {
                                bestTimes[Application.loadedLevel - 4, 1] = racer[0].car.GetComponent<kartController>().lapTime[i];
                            }
                        }
                    }
                    // The times are saved whenever the race end is confirmed, in every game mode.
                    SaveBestLapTimes();
				}
			}
			// Each screen step resets animationTimer and requires it to pass 2 again, so holding
			// select moves on only one screen at a time.
			if (GUIMode == GUIModes.RaceFinish && raceOver)
			{
				if (Input.GetAxis("Universal Select") > 0.1f && gui.animationTimer > 2) 
				{
                    Unpause();
					GUIMode = GUIModes.RaceStandings;
					gui.animationTimer = 0;
				}
			}
			if (GUIMode == GUIModes.RaceStandings)
			{
				if (Input.GetAxis("Universal Select") > 0.1f && gui.animationTimer > 2) 
				{
                    Unpause();
					GUIMode = GUIModes.NextRaceScreen;
					gui.animationTimer = 0;
				}
			}
		}
		// sceneChangeDelay grows with frame time and fadeBlack follows it up to 1. At 0.95 seconds
		// the scene is loaded, and OnLevelWasLoaded clears changingScenes so this stops.
		if (changingScenes)
		{
			sceneChangeDelay += Time.deltaTime;
			gui.fadeBlack = Mathf.Min(sceneChangeDelay, 1);
			if (sceneChangeDelay >= 0.95f)
			{
				ChangeScene(sceneChangingTo);
			}
		}
		else
			if (sceneChangingTo < 4)
				gui.fadeBlack = Mathf.Max(0, gui.fadeBlack - Time.deltaTime);

		//set audiosource volume of game controller
		GetComponent<AudioSource>().volume = 1 - gui.fadeBlack;
		GetComponent<AudioSource>().enabled = !mute;

        // Music is stopped only in scene 1 when disabled, and restarted while the main menu GUI
        // mode is showing.
        if (!musicEnabled && GetComponent<AudioSource>().isPlaying && Application.loadedLevel == 1)
        {
            GetComponent<AudioSource>().Stop();
        }
        else if (musicEnabled && !GetComponent<AudioSource>().isPlaying && GUIMode == GUIModes.MainMenu)
        {
            GetComponent<AudioSource>().Play();
        }
	}

	/// <summary>
	/// numberOfCheckpoints is the tagged count minus one, so at least one checkpoint is expected.
	/// numberOfWaypoints is the highest waypoint order value found, not the number of waypoints.
	/// </summary>
	public void RecountCheckpoints()
	{
		//count checkpoints on race track
		GameObject[] checkpoints = GameObject.FindGameObjectsWithTag("Checkpoint");
		GameObject[] waypoints = GameObject.FindGameObjectsWithTag("AI Waypoint");
		byte mostWaypoints = 0;
		foreach (GameObject x in waypoints)
		{
			if (x.GetComponent<AIwaypointController>().order > mostWaypoints)
				mostWaypoints = x.GetComponent<AIwaypointController>().order;
		}
		numberOfCheckpoints = (byte)(checkpoints.GetLength(0) - 1);
		numberOfWaypoints = mostWaypoints;

	}

	//commands for changing scene
	public void GoToScene(int SceneIndex)
	{
		changingScenes = true;
		sceneChangeDelay = 0;
		sceneChangingTo = SceneIndex;
	}
	/// <summary>
	/// The race flags and the four finish timers are reset before every load so no state carries
	/// over from the previous race.
	/// </summary>
	private void ChangeScene(int SceneIndex)
	{
		gui.fadeBlack = 1;
		inRace = false;
		raceOver = false;
		gui.timeFinished = new float[4];

		GetComponent<AudioSource>().Stop();
		// Indices above 3 are tracks: track ID is the index minus 4, the race counter goes up, and
		// inRace is set before the level loads. Any other index resets the race counter, and
		// scenes 1 and 2 get their own looping music.
		if (SceneIndex > 3)
		{
            currentRaceNumber++;
            GUIMode = GUIModes.RaceIntro;
			SetTrackInfo(SceneIndex - 4);
			inRace = true;
		}
		else
		{
			currentRaceNumber = 0;
			if (SceneIndex == 1) //main menu
			{
				GetComponent<AudioSource>().pitch = 1;
				GetComponent<AudioSource>().clip = GetComponent<MenuSounds>().menuMusic;
				GetComponent<AudioSource>().loop = true;
                if (musicEnabled)
                {
                    GetComponent<AudioSource>().PlayDelayed(1.2f);
                }
			}
			else if (SceneIndex == 2) //options menu
			{
				GetComponent<AudioSource>().pitch = 1;
				GetComponent<AudioSource>().clip = GetComponent<MenuSounds>().elevatorMusic;
				GetComponent<AudioSource>().loop = true;
                if (musicEnabled)
                {
                    GetComponent<AudioSource>().PlayDelayed(3f);
                }
			}
		}
		gui.animationTimer = 0;

		//rainbow roundabout jiggery pokery goes here
		if (Input.GetKey(KeyCode.R) )
		{
			rainbowRoundabout.Enable();
		}
		else
		{
			rainbowRoundabout.Disable();
		}

		Application.LoadLevel(SceneIndex);
	}

	/// <summary>
	/// Clearing the flag here stops Update from calling ChangeScene again once the new scene has
	/// loaded.
	/// </summary>
	void OnLevelWasLoaded()
	{
		changingScenes = false;
		sceneChangeDelay = 0;
	}

	/// <summary>
	/// TrackID must be from 0 to 15. Four tracks share each cup, so TrackID 6 gives cup index 1.
	/// The lap count comes from the table, so track 1 gets 9 laps.
	/// </summary>
	void SetTrackInfo(int TrackID)
	{
        string[] cupNames = {"Crappy Random Stages That Nobody Wants to Play Cup", "Clogan Cup", "Waluigi Cup", "VERY Special Cup" };
        cupName = cupNames[Mathf.FloorToInt(TrackID/4f)];

        string[] trackNames = { "Edwin's Farm", "Roundabout", "Toddler Park", "Miserable Rainy Stage", "Clogan Circuit", "I-5 Loop", "Sea-Tac Circuit", "The Moon",
                                "Parking Lot", "Motel 4", "Funtastic Forest", "Waluigi Vending Machine", "Lame Kiddie Pool", "Tourist Destination", "Notréal", "Refracted Light Boulevard" };
        trackName = trackNames[TrackID];

        byte[] lapNumbers = { 3, 9, 5, 3, 3, 3, 3, 2, 3, 3, 3, 2, 3, 3, 2, 2 };
        numberOfLaps = lapNumbers[TrackID];
	}

	/// <summary>
	/// The first numberOfHumanPlayers slots are human. The total is 8 when CPUs are on, otherwise
	/// it equals the number of humans. The parameter hides the static cpuDifficulty field, so the
	/// value is stored only on each racer.
	/// </summary>
	public void InitializeRacers(byte numberOfHumanPlayers, bool cpuPlayers, byte cpuDifficulty)
	{
		humanPlayers = numberOfHumanPlayers;
		if (cpuPlayers)
		{
			totalPlayers = 8;
		}
		else
		{
			totalPlayers = humanPlayers;
		}
		float[] cpuTeams = { 0.8f,  0.90f,  0.84f,  0.92f,  1.12f,  1.07f,  0.99f,  0.94f}; //CPU teams for computing CPU skill in each race
        float difficultyMultiplier = 1.04f; //normal
        if (cpuDifficulty == 1) difficultyMultiplier = 1.26f; //hard
        else if (cpuDifficulty >= 2) difficultyMultiplier = 1.48f; //insane

		for (int i = 0; i < 8; i++)
		{
			racer[i].participating = false;
			racer[i].isAI = true;
			racer[i].points = 0;
			racer[i].lastRacePosition = 0;
			// Each slot's bias is its team factor times the difficulty multiplier, so slot 4 on
			// hard gets 1.12 × 1.26 = 1.4112.
			racer[i].cpuBias = cpuTeams[i] * difficultyMultiplier;
			racer[i].cpuDifficulty = cpuDifficulty;
			if ((i + 1) <= totalPlayers)
			{
				racer[i].participating = true;
			}
			if ((i + 1) <= humanPlayers)
			{
				racer[i].isAI = false;
			}
			else
			{
				//randomize character
				bool charNotTaken = false;
				while (charNotTaken == false)
				{
					charNotTaken = true;
					racer[i].characterID = (byte)Random.Range(0, 8);
					for (int j = 0; j < 8; j++)
					{
						if (racer[i].characterID == racer[j].characterID && j != i)
						{
							charNotTaken = false;
						}
					}
				}
				// Karts are drawn from 0 to 5 with no check for repeats.
				racer[i].kartID = (byte)Random.Range(0, 6);
			}
		}
	}

	/// <summary>
	/// Rejection sampling builds a permutation of 1 to 16, since Random.Range with integers
	/// excludes its maximum. Entries after i are still 0 from the new array, so they never match a
	/// drawn value.
	/// </summary>
	public void randomizeCourseOrder()
	{
		//Randomize course order
		randomCourseOrder = new byte[16];
		for (int i = 0; i < 16; i++)
		{
			bool notRepeated = false;
			while (notRepeated == false)
			{
				notRepeated = true;
				randomCourseOrder[i] = (byte)Random.Range(1, 17);
				for (int j = 0; j < 16; j++)
				{
					if (randomCourseOrder[j] == randomCourseOrder[i] && j != i)
					{
						notRepeated = false;
					}
				}
			}
		}
	}

    /// <summary>
    /// The overlay starts at 0.9 seconds, just before ChangeScene runs at 0.95. It changes the
    /// shared gui.mainStyle and restores only the text colour and the depth.
    /// </summary>
    void OnGUI()
    {
        if (sceneChangeDelay >= 0.9f)
        {
            //draw loading screen over everything
            GUI.depth = -1;
            GUI.color = Color.black;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), gui.mainStyle.normal.background, ScaleMode.StretchToFill);
            GUI.color = Color.gray;
            GUI.DrawTexture(new Rect(Screen.width - 300, Screen.height - 100, 250, 50), gui.mainStyle.normal.background, ScaleMode.StretchToFill);
            GUI.color = Color.white;
            GUI.backgroundColor = Color.clear;
            gui.mainStyle.normal.textColor = Color.black;
            gui.mainStyle.font = gui.font[1];
            gui.mainStyle.fontSize = 36;
            gui.mainStyle.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(Screen.width - 300, Screen.height - 100, 250, 50), "Loading...", gui.mainStyle);
            gui.mainStyle.normal.textColor = Color.white;
            GUI.depth = 0;
        }
    }

    //-Enums--------------------
	public enum GUIModes : byte
	{
		Nothing,
		MainMenu,
		ControlSetup,
		CharacterSelect,
		SelectPlayers,
		RaceOptions,
		CourseSelect,
		SelectCup,
		RaceIntro,
		Countdown,
		InRace,
		RaceFinish,
		RaceStandings,
		NextRaceScreen,
		TrophyScreen,
		OptionsMenu,
		EditControlsMenu,
		Credits};
	public enum GameModes : byte
	{
		GrandPrix,
		TimeTrials,
		VSRace};
	public enum CourseSelectModes : byte
	{
		Choose, 
		InOrder,
		RandomOrder};
	/// <summary>
	/// The byte value of each member is used as the index into the three class tables above.
	/// </summary>
	public enum Classes : byte
	{
		CC50,
		CC100,
		CC150,
		Mirror,
		CC200,
		Sanic};
	public enum ItemModes : byte
	{
		None,
		Normal,
		Boring,
		Crazy};

    public static int BoolToInt(bool b)
    {
        return (b == true) ? 1 : 0;
    }
    public static bool IntToBool(int i)
    {
        return (i == 0) ? false : true;
    }

    /// <summary>
    /// pos is 1-based: pos 1 tests the bit worth 1 and pos 8 tests the bit worth 128, matching the
    /// multipliers in SavePrefs.
    /// </summary>
    public static bool GetBit(int i, byte pos)
    {
        return ((i & (1 << (pos - 1))) == 0) ? false : true;
    }

    /// <summary>
    /// While canPause is false this does nothing. Unpause restores gameSpeed rather than 1.
    /// </summary>
    public static void Pause()
    {
        if (canPause == false)
        {
            return;
        }
        paused = true;
        Time.timeScale = 0;
    }
    public static void Unpause()
    {
        paused = false;
        Time.timeScale = gameSpeed;
    }

    /// <summary>
    /// Only cameras that are enabled and whose kart has not finished act as listeners. The array
    /// grows by one for each match.
    /// </summary>
    public void Play3DSoundKartCameras(AudioClip sound, Vector3 soundPosition, float radius, float volume, float pitch)
    {
        GameObject[] listeners = GameObject.FindGameObjectsWithTag("Kart Camera");
        Vector3[] listenerPositions = new Vector3[0];
        foreach (GameObject l in listeners)
        {
            if (l.GetComponent<Camera>().enabled && l.GetComponent<cameraBehavior>().lookAt.GetComponent<kartController>().finished == false)
            {
                System.Array.Resize(ref listenerPositions, listenerPositions.Length + 1);
                listenerPositions[listenerPositions.Length - 1] = l.transform.position;
            }
        }
        Play3DSound(sound, soundPosition, radius, volume, pitch, listenerPositions);
    }
    /// <summary>
    /// Each listener gives a linear falloff and the loudest one wins, capped at 1.1. Radius 20 at
    /// distance 5 gives 0.75. The sound plays only if strength times volume reaches 0.1, so an
    /// empty listener list plays nothing. The pitch is set on the same AudioSource that plays the
    /// music, and ChangeScene resets it to 1 for the menus.
    /// </summary>
    public void Play3DSound(AudioClip sound, Vector3 soundPosition, float radius, float volume, float pitch, Vector3[] listenerPositions)
    {
        GetComponent<AudioSource>().pitch = pitch;
        float strength = 0;
        foreach (Vector3 l in listenerPositions)
            strength = Mathf.Max(strength, Mathf.Max(0, 1 - (Vector3.Distance(soundPosition, l) / radius)));
        strength = Mathf.Min(1.1f, strength);
        if (strength * volume >= 0.1f)
        {
            GetComponent<AudioSource>().PlayOneShot(sound, strength * volume);
        }
    }

    /// <summary>
    /// A missing key reads as 0, which the time-trial code treats as no record.
    /// </summary>
    public static void LoadBestLapTimes()
    {
        for (int i = 0; i < 16; i++)
        {
            bestTimes[i, 0] = PlayerPrefs.GetFloat("LK8TTDt" + i.ToString() + "bt", 0); //best time
            bestTimes[i, 1] = PlayerPrefs.GetFloat("LK8TTDt" + i.ToString() + "bl", 0); //best lap
        }
    }
    public static void SaveBestLapTimes()
    {
        for (int i = 0; i < 16; i++)
        {
            PlayerPrefs.SetFloat("LK8TTDt" + i.ToString() + "bt", bestTimes[i, 0]); //best time
            PlayerPrefs.SetFloat("LK8TTDt" + i.ToString() + "bl", bestTimes[i, 1]); //best lap
        }
    }

    /// <summary>
    /// Each option takes one bit, so music, speedometer and fullscreen on gives 1 + 4 + 128 = 133.
    /// PlayerPrefs.Save writes everything to storage after the keys are set.
    /// </summary>
    public static void SavePrefs()
    {
        int pref = BoolToInt(musicEnabled) + BoolToInt(mute) * 2 + BoolToInt(GUIController.drawSpeedo) * 4 + BoolToInt(GUIController.metric) * 8 +
            BoolToInt(imageEffectsManager.fx_image_enabled) * 16 + BoolToInt(imageEffectsManager.fx_motion_blur_enabled) * 32 + BoolToInt(GUIController.fpsCounter) * 64 + BoolToInt(Screen.fullScreen) * 128;
        imageEffectsManager.UpdateAll();
        PlayerPrefs.SetInt("LK8OPtf", pref);
        PlayerPrefs.SetInt("LK8OPres", curresID);
        LKInput.Save();
        PlayerPrefs.Save();
    }

    public static void LoadPrefs()
    {
        // The default of 1 means a first run has only music enabled. The default resolution is the
        // last entry of Screen.resolutions.
        int pref = PlayerPrefs.GetInt("LK8OPtf", 1);
        musicEnabled = GetBit(pref, 1);
        mute = GetBit(pref, 2);
        GUIController.drawSpeedo = GetBit(pref, 3);
        GUIController.metric = GetBit(pref, 4);
        imageEffectsManager.fx_image_enabled = GetBit(pref, 5);
        imageEffectsManager.fx_motion_blur_enabled = GetBit(pref, 6);
        GUIController.fpsCounter = GetBit(pref, 7);
        Screen.fullScreen = GetBit(pref, 8);
        imageEffectsManager.UpdateAll();
        curresID = PlayerPrefs.GetInt("LK8OPres", Screen.resolutions.Length - 1);
        LKInput.Load();
        UpdateResolution();
    }

    /// <summary>
    /// Every PlayerPrefs key is deleted, and then both loaders run so the static fields fall back
    /// to their defaults.
    /// </summary>
    public static void EraseData()
    {
        PlayerPrefs.DeleteAll();
        LoadPrefs();
        LoadBestLapTimes();
    }

    /// <summary>
    /// All three getters index the class tables by the Classes byte value.
    /// </summary>
    public static float GetClassSpeedFactor()
    {
        return classSpeedArray[(byte)RaceClass];
    }

    public static string GetClassName()
    {
        return classNameArray[(byte)RaceClass];
    }
    public static string GetClassName(Classes c)
    {
        return classNameArray[(byte)c];
    }

    public static bool GetClassIsMirror()
    {
        return classIsMirror[(byte)RaceClass];
    }

    /// <summary>
    /// On desktop curresID is clamped before use. A windowed web player is forced to 1280x720. On
    /// mobile, screens taller than 720 pixels are set to half size in fullscreen.
    /// </summary>
    public static void UpdateResolution()
    {
        if (Application.isMobilePlatform == false)
        {
            Resolution[] resolutions = Screen.resolutions;
            curresID = Mathf.Clamp(curresID, 0, resolutions.Length - 1);
            if ((Application.isWebPlayer && Screen.fullScreen) || Application.isWebPlayer == false)
            {
                Screen.SetResolution(resolutions[curresID].width, resolutions[curresID].height, Screen.fullScreen);
            }
            else if (Application.isWebPlayer && Screen.fullScreen == false)
            {
                Screen.SetResolution(1280, 720, false);
            }
        }
        else
        {
            Resolution r = Screen.currentResolution;
            if (r.height > 720)
            {
                Screen.SetResolution(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2, true);
            }
            else
            {
                Screen.fullScreen = true;
            }
        }
    }
    /// <summary>
    /// Does nothing in the editor or on mobile. A web player with a height of at least 1440 goes
    /// fullscreen at half the current resolution, and other builds keep their current window size.
    /// </summary>
    public static void EnterFullscreen()
    {
        if (Application.isEditor || Application.isMobilePlatform)
        {
            return;
        }
        if (Application.isWebPlayer)
        {
            if (Screen.currentResolution.height >= 1440)
            {
                Screen.SetResolution(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2, true);
            }
            else
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
        }
        else
        {
            Screen.SetResolution(Screen.width, Screen.height, true);
        }
        if (Application.isWebPlayer)
        {
            GUIController.canchangequality = false;
        }
    }
    /// <summary>
    /// Windowed mode uses the saved resolution, or 1280x720 in a web player. In a web player,
    /// canchangequality is switched off here as in EnterFullscreen.
    /// </summary>
    public static void ExitFullscreen()
    {
        if (Application.isEditor || Application.isMobilePlatform)
        {
            return;
        }
        Screen.SetResolution(Application.isWebPlayer ? 1280 : Screen.resolutions[curresID].width, Application.isWebPlayer ? 720 : Screen.resolutions[curresID].height, false);
        if (Application.isWebPlayer)
        {
            GUIController.canchangequality = false;
        }
    }
}
