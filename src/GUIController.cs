/*
 * Draws every menu screen and the in-race HUD with Unity's immediate-mode GUI, and turns keyboard
 * and gamepad input into menu navigation. Update runs first each frame. It turns axes and keys
 * into one-frame edge flags: shared cursor flags plus one set per player. It also captures key
 * rebinding, advances each player's character and kart choice, and tallies race points once every
 * human has finished. OnGUI then branches on GameController.GUIMode and the loaded scene, stores
 * the row layout of the screen it draws in menu_numberOfRows and menu_optionsInRow for the next
 * Update to clamp against, draws buttons whose IDs are row * 100 + option, and acts on confirm and
 * back. All screens share one cursor row and option, so every screen change resets them
 * explicitly.
 */
using UnityEngine;
using System;

public class GUIController : MonoBehaviour {

	/// <summary>
	/// Component on the same GameObject, looked up in Start; used for scene changes, racer
	/// initialisation and course-order shuffling.
	/// </summary>
	GameController gc;
	
	
	/// <summary>
	/// One style reused for every label and button. Font, size, alignment, text colour, padding and
	/// background persist between draws, so each block sets the properties it relies on before
	/// drawing.
	/// </summary>
	public GUIStyle mainStyle = new GUIStyle();
	/// <summary>
	/// Two fonts: font[0] for titles and button captions, font[1] for times, numbers and the
	/// smaller caption lines.
	/// </summary>
	public Font[] font = new Font[2];
	
	//textures
	public Texture[] placeTextures = new Texture[8];
	/// <summary>
	/// Indexed by CalculateRank, whose results run from 0 to 6, one per entry.
	/// </summary>
	public Texture[] rankLetters = new Texture[7];
	
	/// <summary>
	/// Entries 0 to 3 are the countdown images picked by 15 - floor(cameraTime) during the start
	/// sequence; entry 4 is the finish banner drawn by DrawLapTimes.
	/// </summary>
	public Texture[] countdownFinishTextures = new Texture[5];
	
	/// <summary>
	/// Seconds each of the first four racer slots has spent finished. AI and non-participating
	/// slots are pinned to 9999, so Mathf.Min over the array only reaches a threshold once every
	/// human has been finished that long; the tally, pause and HUD checks all rely on this.
	/// </summary>
	public float[] timeFinished = new float[4];
	
	/// <summary>
	/// Racer index at each finishing position of the last race, filled by the points tally and
	/// listed on the Race Results screen.
	/// </summary>
	private byte[] racerAtPosition = new byte[8];
	/// <summary>
	/// Running point totals collected in finishing order, then sorted highest first to drive the
	/// leaderboard order.
	/// </summary>
	private short[] racerAtPositionPoints = new short[8];
	/// <summary>
	/// Racer indices ordered by total points, used by the standings and trophy screens.
	/// </summary>
	private byte[] racerLeaderboardPosition = new byte[8];
	/// <summary>
	/// Guards the points tally so points are awarded once per race; cleared during the race intro.
	/// </summary>
	private bool racerPositionArrayUpToDate = false;
	/// <summary>
	/// Points for positions 1 to 8, chosen by GameController.totalPlayers when the tally runs; also
	/// shown as the "+ n" column on Race Results.
	/// </summary>
	private short[] pointsByPosition;
	
	/// <summary>
	/// Cached screen size. OnGUI refreshes both on every call, and nearly all layout is built from
	/// integer fractions of them, so rectangles scale with the resolution.
	/// </summary>
	int w = Screen.width;
	int h = Screen.height;
	/// <summary>
	/// Default panel colour: almost black at 85% opacity.
	/// </summary>
	Color transparentBlack = new Color(0.02f, 0.02f, 0.02f, 0.85f);
	
	/// <summary>
	/// mainTextures[0] is the plain background for every label; mainTextures[1] is the border image
	/// used for the cursor highlight and the item frame.
	/// </summary>
	public Texture2D[] mainTextures = new Texture2D[2];
	public Texture gameLogo = new Texture();
	/// <summary>
	/// Shown on the title scene only, while animationTimer is within its first four seconds.
	/// </summary>
	public Texture logo9064 = new Texture();
	
	/// <summary>
	/// Opacity of the full-screen black overlay drawn last in OnGUI. While it is 0.1 or more,
	/// Update drops shared movement and confirm, so menus cannot be operated mid-fade.
	/// </summary>
	public float fadeBlack;
	/// <summary>
	/// Seconds since the current screen began. Screens reset it on entry and use it to gate input
	/// and to drive the reveal, pulse and count-up animations.
	/// </summary>
	public float animationTimer;
	
	/// <summary>
	/// Rebinding state. -1 is idle. A button ID means the code is waiting for a key: action row *
	/// 100 + scheme column, or 1001 to 1004 for the pause and back keys. -2 marks the frame after a
	/// key was captured; it keeps Update from turning the captured press into menu input, and the
	/// controls editor in OnGUI returns it to -1.
	/// </summary>
	int gettingKey = -1;
	
	/// <summary>
	/// Set from the options screen: metric selects km/h over mph in the HUD readouts.
	/// </summary>
	public static bool metric;
	public static bool fpsCounter;
	
	/// <summary>
	/// Cup logos indexed by cup 0 to 3, used on the course select, cup select and trophy screens.
	/// </summary>
	public Texture2D[] cupLogos = new Texture2D[4];
	/// <summary>
	/// Cup index read by the cup-select start and the trophy logo; only cup 0 can be chosen on the
	/// cup screen.
	/// </summary>
	byte menu_cupSelected = 0;
	public Texture courseLogos = new Texture();
	
	/// <summary>
	/// Shared cursor. menu_rowHighlighted and menu_optionHighlighted pick a cell, menu_numberOfRows
	/// and menu_optionsInRow describe the current screen's grid, and menu_IDHighlighted is row *
	/// 100 + option, the same encoding used for button IDs.
	/// </summary>
	byte menu_rowHighlighted = 0;
	byte menu_numberOfRows = 2;
	/// <summary>
	/// Each screen in OnGUI replaces this with one entry per row, so its length matches
	/// menu_numberOfRows; Update indexes it by the clamped row.
	/// </summary>
	byte[] menu_optionsInRow = new byte[10];
	byte menu_optionHighlighted = 0;
	int menu_IDHighlighted;
	
	//input for menu.
	bool right;
	/// <summary>
	/// One-frame edge flags for the shared cursor, set from the Universal axes; each is true for at
	/// most one Update after its axis passes 0.3.
	/// </summary>
	bool left;
	bool up;
	bool down;
	bool confirm;
	bool back;
	/// <summary>
	/// One latch per axis: set when a flag fires and cleared only after the axis returns within
	/// ±0.3, so holding a direction moves the cursor once.
	/// </summary>
	bool triggeredHoriz;
	bool triggeredVert;
	bool triggeredButton;
	
	/// <summary>
	/// Token image for each player's marker on the character and kart lists.
	/// </summary>
	public Texture2D[] pTokens = new Texture2D[4];
	/// <summary>
	/// Per-player one-frame flags read through each racer's own control scheme; only character
	/// select uses them.
	/// </summary>
	bool[] pUp = new bool[4];
	bool[] pDown = new bool[4];
	bool[] pConfirm = new bool[4];
	bool[] pBack = new bool[4];
	/// <summary>
	/// Per-player latch: one action per press, released only when every relevant input of that
	/// scheme is neutral.
	/// </summary>
	bool[] pTriggered = new bool[4];
	/// <summary>
	/// Whether HUD speed readouts are drawn; toggled on the options screen.
	/// </summary>
	public static bool drawSpeedo = true;
	
	// 0 - choosing one of two screen choices (or "back")
	// 1 - selecting one of two main characters (or "back")
	// 2 - selecting one of ten total characters (or "back")
	// 3 - selecting one of ten karts (or "back")
	// 4 - done
	// 255 - can't be changed again
	byte[] pStage = new byte[4]{1, 1, 1, 1 };
	/// <summary>
	/// Each player's cursor row in the character list (stage 1) or kart list (stage 2); the rows
	/// start staggered so the four players begin on different characters. As the code uses the
	/// stages, 0 follows backing out of stage 1, 3 is ready, and backing out of 0 wraps the byte to
	/// 255.
	/// </summary>
	byte[] pHighlighted = new byte[4]{0, 1, 2, 3 };
	
	/// <summary>
	/// Indexed by kartController.myItem; item 0 means no item and draws nothing.
	/// </summary>
	public Texture2D[] itemImages = new Texture2D[23];

	/// <summary>
	/// Plays the change, confirm, cancel and invalid feedback sounds.
	/// </summary>
	MenuSounds sound;
	/// <summary>
	/// Set to false in the web player when the window is neither fullscreen nor 1280 x 720 after
	/// userexit is set; nothing here sets it back, and while false the quality buttons do nothing.
	/// </summary>
	public static bool canchangequality = true;
	/// <summary>
	/// Set when fullscreen has been seen, either from Screen.fullScreen in Update or from the
	/// options Fullscreen On button.
	/// </summary>
	static bool userexit = false;
	/// <summary>
	/// Both components must sit on this GameObject; Update and OnGUI call sound and gc without null
	/// checks.
	/// </summary>
	void Start () {
		gc = this.gameObject.GetComponent<GameController>();
		sound = GetComponent<MenuSounds>();
	}
	
	void Update () {
		
		// Web-player window handling. Any fullscreen frame sets userexit. Whenever the window is
		// neither fullscreen nor 1280 x 720, ExitFullscreen is called, and once userexit is set
		// that also locks graphics-quality changes.
		if(Screen.fullScreen == true)
		{
		userexit = true;
		}
		if((Screen.fullScreen == false))
		{
		
			if((Screen.width != 1280) || (Screen.height != 720))
			{
			
				if(Application.isWebPlayer == true)
				{
				
				GameController.ExitFullscreen();
				
					if((Application.isWebPlayer == true) & (userexit == true))
					{
					canchangequality = false;
					}
				}
			
			}
		
		}
		
		
		//input for menu.
		right = false;
		// All shared flags start false every frame, so each is true only on the frame its latch
		// first trips.
		left = false;
		up = false;
		down = false;
		confirm = false;
		back = false;
		
		// Per-player flags are replaced with fresh all-false arrays rather than cleared in place.
		pUp = new bool[4];
		pDown = new bool[4];
		pConfirm = new bool[4];
		pBack = new bool[4];
		
		// Rebinding capture, active while gettingKey holds a button ID. Keyboard scheme columns
		// (ID % 10 of 0 or 1) and the pause and back keys (IDs above 1000) accept any key.
		// Joystick columns accept only a button read through that scheme's joystick.
		if(gettingKey > -1)
		{
			// ID decoding: ID % 10 is the scheme column and ID / 100 the action row. Example: 101
			// is action 1 (Brake) in the second keyboard scheme and takes any key. 302 is action 3
			// (Right) in scheme 2, the first joystick column, so it goes to the joystick branch
			// below.
			if((gettingKey < 1000 && gettingKey % 10 < 2) || gettingKey > 1000)
			{
				KeyCode k = LKInput.GetAnyKey();
				if(k != KeyCode.None)
				{
					if(gettingKey < 1000)
					{
						// Stores the key and moves to -2, so this press is not also read as menu
						// input.
						LKInput.ControlSchemes[gettingKey % 10][gettingKey / 100] = k;
						gettingKey = -2;
					}
				}
				// Pause and back keys. For 1002 and 1004, a button reported by
				// LKInput.GetJoystickButton(0) takes priority over the key from GetAnyKey, and the
				// switch writes the matching LKInput field.
				if(gettingKey > 1000)
				{
					if(LKInput.GetJoystickButton(0) != KeyCode.None)
					{
					
						if(gettingKey == 1002 || gettingKey == 1004)
						{
							k = LKInput.GetJoystickButton(0);
						}
				
					}
					
					if(k != KeyCode.None)
					{
						switch(gettingKey)
						{
							case 1001:
								LKInput.Pause = k;
								break;
							case 1002:
								LKInput.PauseAlt = k;
								break;
							case 1003:
								LKInput.Back = k;
								break;
							case 1004:
								LKInput.BackAlt = k;
								break;
						}
						gettingKey = -2;
					}
					
				}
				
			}
			else if(gettingKey < 1000 && gettingKey % 10 >= 2)
			{
				// Scheme s reads buttons through LKInput.GetJoystickButton(s - 1), so scheme 2
				// uses argument 1; nothing is stored until a button is pressed.
				KeyCode kt = (LKInput.GetJoystickButton(gettingKey % 10 - 1));
				if(kt != KeyCode.None)
				{
					LKInput.ControlSchemes[gettingKey % 10][gettingKey / 100] = kt;
					gettingKey = -2;
				}
			}
		}
		
		// While waiting for a key, or on the frame one was captured, all navigation below is
		// skipped and the shared flags stay false.
		if(gettingKey == -2 || gettingKey > -1)
		{
			return;
		}
			
		// Per-player menu input for the first four racer slots, each read through the control
		// scheme assigned to that racer.
		for(int p = 0; p < 4; p ++)
		{
			LKInput.ControlScheme c = LKInput.ControlSchemes[GameController.racer[p].controlScheme];
			
			// A vertical axis beyond ±0.3 gives up or down. All four actions share pTriggered, so
			// a player cannot fire a second action until everything is released.
			if(c.GetVerticalAxis() > 0.3f)
			{
				if(!pTriggered[p])
				{
				pUp[p] = true;
				pTriggered[p] = true;
				}
			}
			if(c.GetVerticalAxis() < -0.3f)
			{
				if(!pTriggered[p])
				{
				pDown[p] = true;
				pTriggered[p] = true;
				}
			}
			
			
			// Confirm comes from the Right, Drift or Item keys, or from a positive throttle axis
			// on joystick schemes only; keyboard schemes ignore the throttle axis here.
			if((c.GetThrottleAxis() > 0.3f && c.joystick) || Input.GetKey(c.right) || Input.GetKey(c.drift) || Input.GetKey(c.item)) //right
			{
				if(!pTriggered[p])
				{
				pConfirm[p] = true;
				pTriggered[p] = true;
				}
			}
			// Back comes from the Left or Look Behind keys, or from a negative throttle axis on
			// joystick schemes.
			if((c.GetThrottleAxis() < -0.3f && c.joystick) || Input.GetKey(c.left) || Input.GetKey(c.lookbehind)) //left
			{
				if(!pTriggered[p])
				{
				pBack[p] = true;
				pTriggered[p] = true;
				}
			}
			
			// The latch is released only when everything is neutral. Holding Accelerate or
			// Decelerate also keeps it set, even though neither fires an action here.
			if(Mathf.Abs(c.GetVerticalAxis()) <= 0.3f && !Input.GetKey(c.decelerate) && !Input.GetKey(c.left) && !Input.GetKey(c.lookbehind) && !Input.GetKey(c.accelerate) && !Input.GetKey(c.right) && !Input.GetKey(c.drift) && !Input.GetKey(c.item) && Mathf.Abs(c.GetThrottleAxis()) <= 0.3f)
			{
				pTriggered[p] = false;
			}
		}
		
		
		// Shared navigation from the Universal input axes, each with its own latch, so one push
		// moves one step.
		if(Input.GetAxis("Universal Horizontal") > 0.3f)
		{
			if(!triggeredHoriz)
			{
			right = true;
			triggeredHoriz = true;
			}
		}
		if(Input.GetAxis("Universal Horizontal") < -0.3f)
		{
			if(!triggeredHoriz)
			{
			left = true;
			triggeredHoriz = true;
			}
		}
		if(Mathf.Abs(Input.GetAxis("Universal Horizontal")) <= 0.3f)
		{
			triggeredHoriz = false;
		}
		
		if(Input.GetAxis("Universal Vertical") > 0.3f)
		{
			if(!triggeredVert)
			{
			up = true;
			triggeredVert = true;
			}
		}
		if(Input.GetAxis("Universal Vertical") < -0.3f)
		{
			if(!triggeredVert)
			{
			down = true;
			triggeredVert = true;
			}
		}
		if(Mathf.Abs(Input.GetAxis("Universal Vertical")) <= 0.3f)
		{
			triggeredVert = false;
		}
		
		// One axis carries both buttons: above 0.3 is confirm and below -0.3 is back. GetAxisRaw
		// skips input smoothing, so a press registers on its first frame.
		if(Input.GetAxisRaw("Universal Select") > 0.3f)
		{
			if(!triggeredButton)
			{
			confirm = true;
			triggeredButton = true;
			}
		}
		if(Input.GetAxisRaw("Universal Select") < -0.3f)
		{
			if(!triggeredButton)
			{
			back = true;
			triggeredButton = true;
			}
		}
		if(Mathf.Abs(Input.GetAxisRaw("Universal Select")) <= 0.3f)
		{
			triggeredButton = false;
		}
		
		// During a fade only back survives; movement and confirm are dropped.
		if(fadeBlack >= 0.1f)
		{
			right = false;
			left = false;
			up = false;
			down = false;
			confirm = false;
		}
		
		// Shared cursor movement is disabled on in-race screens, on character select (which uses
		// per-player input), and when GUIMode is Nothing.
		bool canChangeSelection = !(GameController.GUIMode == GameController.GUIModes.TrophyScreen || GameController.GUIMode == GameController.GUIModes.Countdown || GameController.GUIMode == GameController.GUIModes.InRace || GameController.GUIMode == GameController.GUIModes.RaceStandings || GameController.GUIMode == GameController.GUIModes.RaceFinish || GameController.GUIMode == GameController.GUIModes.RaceIntro || GameController.GUIMode == GameController.GUIModes.Nothing || GameController.GUIMode == GameController.GUIModes.CharacterSelect);
		// Up acts only below the top row and down only above the last row, so the cursor does not
		// wrap.
		if(up && menu_rowHighlighted > 0)
		{
			if(canChangeSelection)
			{
			// Changing rows keeps the cursor at the same relative horizontal place: option / old
			// row width * new row width, truncated by the byte cast. Example on the options screen
			// (row widths 10, 10, 5, 3): moving from option 7 of row 1 to row 2 gives 7 / 10 * 5 =
			// 3.5, so option 3.
			menu_optionHighlighted = (byte)(((float)menu_optionHighlighted / (float)menu_optionsInRow[menu_rowHighlighted]) * menu_optionsInRow[menu_rowHighlighted - 1]);
			menu_rowHighlighted --;
				sound.Change();
			}
		}
		if(down && menu_rowHighlighted < menu_numberOfRows - 1)
		{
			if(canChangeSelection)
			{
			menu_optionHighlighted = (byte)(((float)menu_optionHighlighted / (float)menu_optionsInRow[menu_rowHighlighted]) * menu_optionsInRow[menu_rowHighlighted + 1]);
			menu_rowHighlighted ++;
				sound.Change();
			}
		}
		if(left && menu_optionHighlighted > 0)
		{
			if(canChangeSelection)
			{
			menu_optionHighlighted --;
				sound.Change();
			}
		}
		// Right stops at the last option of the row and left stops at 0.
		if(right && menu_optionHighlighted < menu_optionsInRow[menu_rowHighlighted] - 1)
		{
			if(canChangeSelection)
			{
			menu_optionHighlighted ++;
				sound.Change();
			}
		}
		// Clamping the row first keeps the menu_optionsInRow index valid right after OnGUI
		// switches to a screen with fewer rows; the option is then clamped to that row's width.
		// Every screen gives each row at least one option.
		menu_rowHighlighted = (byte)Mathf.Clamp(menu_rowHighlighted, 0, menu_numberOfRows - 1);
		menu_optionHighlighted = (byte)Mathf.Clamp(menu_optionHighlighted, 0, menu_optionsInRow[menu_rowHighlighted] - 1);
		// Example: row 3, option 1 gives 301, the Quit button on the main menu.
		menu_IDHighlighted = menu_rowHighlighted * 100 + menu_optionHighlighted;
		
		// Character and kart choice per human player. It runs only on the character-select screen
		// after its first 0.2 seconds; otherwise the per-player confirm and back flags are wiped
		// so a press carried over from the previous screen cannot act.
		for(int i = 0; i < GameController.humanPlayers; i ++)
		{
			if(GameController.GUIMode != GameController.GUIModes.CharacterSelect || animationTimer <= 0.2f)
			{
				pConfirm = new bool[4];
				pBack = new bool[4];
				break;
			}
			// While choosing, the cursor row is written straight into the racer (characterID at
			// stage 1, kartID at stage 2), so the name panel and token follow the cursor without a
			// separate confirm.
			if(pStage[i] == 1)
			{
				GameController.racer[i].characterID = pHighlighted[i];
			}
			else if(pStage[i] == 2)
			{
				GameController.racer[i].kartID = pHighlighted[i];
			}
			
			// Confirm advances the stage up to 3. Entering stage 2 moves the cursor onto the
			// racer's current kart, so the kart list starts on the kart already held.
			if(pConfirm[i])
			{
			if(pStage[i] < 3)
			{
			pStage[i] ++;
			sound.Confirm();
			}
			
				if(pStage[i] == 2)
				pHighlighted[i] = GameController.racer[i].kartID;
				
			}
			// Back lowers the stage except at stage 3, where it is ignored. From 1 it goes to 0;
			// from 0 the byte wraps to 255, which OnGUI treats as leaving for control setup.
			// Returning to stage 1 puts the cursor back on the chosen character.
			if(pBack[i])
			{
			if(pStage[i] != 3)
			{
			pStage[i] --;
			sound.Cancel();
			}
			
				if(pStage[i] == 1)
				pHighlighted[i] = GameController.racer[i].characterID;
			}
			
			// At stage 0, up or down brings the player back to stage 1; confirm has already done
			// that above.
			if(pUp[i] || pDown[i] || pConfirm[i])
			{
				if(pStage[i] == 0)
				pStage[i] ++;
			}
			
			// Working in an int lets the cursor reach -1 before clamping instead of wrapping the
			// byte. Up lowers the index because the lists run top to bottom, and stage 3 ignores
			// movement.
			int tempHighlighted = pHighlighted[i];
			if(pUp[i] && pStage[i] < 3)
			{
				sound.Change();
				tempHighlighted --;
			}
			if(pDown[i] && pStage[i] < 3)
			{
				sound.Change();
				tempHighlighted ++;
			}
			// Stage 2 clamps to the kart list; every other stage clamps to the character list.
			if(pStage[i] == 2)
			{
				tempHighlighted = Mathf.Clamp(tempHighlighted, 0, Racer.kartNames.Length - 1);
			}
			else
			{
				tempHighlighted = Mathf.Clamp(tempHighlighted, 0, Racer.charNames.Length - 1);
			}
			pHighlighted[i] = (byte)tempHighlighted;
			
		}
		
		// Uses scaled time; the pause menu adds unscaled time separately in OnGUI.
		animationTimer += Time.deltaTime;
		
		// Results bookkeeping runs only in a race, and the finish timers only once racer 0's kart
		// exists.
		if(GameController.inRace)
		{
			if(GameController.racer[0].car != null)
			{
			for(int p = 0; p < 4; p ++)
			{
				// AI and non-participating slots are parked at 9999 so they never hold Mathf.Min
				// down; a human's counter grows only after that kart reports finished.
				if(GameController.racer[p].isAI || GameController.racer[p].participating == false)
				{
				timeFinished[p] = 9999;
				}
				else
				{
				if(GameController.racer[p].car.GetComponent<kartController>().finished)
					{
					timeFinished[p] += Time.deltaTime;
					}
				}
			}
			}
			
			// Points are tallied once, 0.2 seconds after the last human finishes, from each
			// racer's lastRacePosition.
			if(Mathf.Min(timeFinished) >= 0.2f && !racerPositionArrayUpToDate)
			{
				// The table shrinks with the field, and later checks override earlier ones. With 3
				// total players the <= 5 table and then the <= 3 table apply, leaving 10, 6 and 3
				// for first to third.
				pointsByPosition = new short[8] { 10, 8, 6, 4, 3, 2, 1, 0 };
				if(GameController.totalPlayers <= 5)
				{
				pointsByPosition = new short[8] { 10, 7, 4, 2, 0, 0, 0, 0 };
				}
				if(GameController.totalPlayers <= 3)
				{
				pointsByPosition = new short[8] { 10, 6, 3, 0, 0, 0, 0, 0 };
				}
				if(GameController.totalPlayers <= 2)
				{
				pointsByPosition = new short[8] { 10, 5, 0, 0, 0, 0, 0, 0 };
				}
				
				// For each position 1 to 8, finds the racer whose lastRacePosition matches, adds
				// that position's points to the racer's running total, and records both the racer
				// and the new total.
				for(int p1 = 0; p1 < 8; p1 ++)
				{
					
					for(int p2 = 0; p2 < 8; p2 ++)
					{
						if(GameController.racer[p2].lastRacePosition == p1 + 1)
						{
						racerAtPosition[p1] = (byte)p2;
						GameController.racer[p2].points += pointsByPosition[p1];
						racerAtPositionPoints[p1] = GameController.racer[p2].points;
						}
					}
					
				}
				
				// Sort followed by Reverse leaves the totals highest first.
				Array.Sort(racerAtPositionPoints);
				Array.Reverse(racerAtPositionPoints);
				
				
				//reorders racers by points.
				bool[] orderTaken = new bool[8];
				// Each rank takes the lowest-numbered racer with that total who has not been
				// placed yet; orderTaken stops tied racers from being listed twice. Example:
				// totals 18, 18 and 10 for racers 3, 5 and 1 place racer 3 first, racer 5 second
				// and racer 1 third.
				for(int i = 0; i < 8; i ++)
				{
					
					for(int j = 0; j < 8; j ++)
					{
						bool breakout = false;
						if(GameController.racer[j].points == racerAtPositionPoints[i] && !orderTaken[j])
						{
							racerLeaderboardPosition[i] = (byte)j;
							orderTaken[j] = true;
							breakout = true;
						}
						if(breakout) break;
					}
					
				}
				
				
				
				// Later frames skip the tally until the next race intro clears this flag.
				racerPositionArrayUpToDate = true;
			}
		}
		
	}
	
	/// <summary>
	/// Screens are separate if blocks, not an else chain, so a screen that changes GUIMode lets the
	/// next block draw in the same pass; most handlers clear confirm and back after acting for that
	/// reason. Unity can also call OnGUI several times per frame, once per GUI event, and clearing
	/// the flags stops one press being handled twice.
	/// </summary>
	void OnGUI () {	
		
		w = Screen.width;
		h = Screen.height;
		
		//title screen
		if(Application.loadedLevel == 0 && fadeBlack == 0)
		{
		// The logo is 6h/5 wide and centred; at 1280 x 720 that is 864 pixels starting at x = 208.
		GUI.DrawTexture(new Rect(w / 2 - h * 3 / 5, h / 12, h * 6 / 5, h / 2), gameLogo);
		
		// The title screen is a single one-button grid.
		menu_numberOfRows = 1;
		menu_optionsInRow = new byte[1] {1};
		mainStyle.font = font[0];
		mainStyle.fontSize = h / 24;
			// Holding Insert and L while pressing keypad 9 calls Racer.unlocLuc.
			if(Input.GetKey(KeyCode.Insert))
			{
				if(Input.GetKeyDown(KeyCode.Keypad9))
				{
					if(Input.GetKey(KeyCode.L))
					{
						Racer.unlocLuc();
					}
				}
			}
		DrawMenuButton(0, new Rect(w / 2 - h / 5, h * 3 / 4, h * 2 / 5, h / 12), 0, "START", TextAnchor.MiddleCenter, 2, false);
			// Confirm is ignored for the first four seconds, the span taken by the opening fade
			// and logo drawn at the end of OnGUI.
			if(confirm && animationTimer > 4)
			{
				gc.GoToScene(1);
				sound.Confirm();
			}
		}
		
		// Main menu, drawn once the overlay is at most 90% opaque.
		if(GameController.GUIMode == GameController.GUIModes.MainMenu && Application.loadedLevel == 1 && fadeBlack <= 0.9f)
		{
		GUI.DrawTexture(new Rect(w / 50, h / 35, h * 5 / 6, h / 3), gameLogo);
		
		menu_numberOfRows = 4;
		menu_optionsInRow = new byte[4] {1, 1, 1, 2};
		mainStyle.font = font[0];
		mainStyle.fontSize = h / 20;

		
		// Application.Quit has no effect in the editor or the web player, so there Quit is drawn
		// dimmed and plays the invalid sound.
		bool canQuit = !(Application.isWebPlayer || Application.isEditor);
		// Each row steps right by w/25, and row 3 splits into Options (300) and Quit (301),
		// matching the widths {1, 1, 1, 2}.
		DrawMenuButton(0, new Rect(w / 2 + -1 * w / 25, h / 24 * 9, w * 2 / 5, h / 10), 0, "Grand Prix", TextAnchor.MiddleRight, 0, false);
		DrawMenuButton(100, new Rect(w / 2 + 0 * w / 25, h / 24 * 12, w * 2 / 5, h / 10), 0, "Time Trials", TextAnchor.MiddleRight, 0, false);
		DrawMenuButton(200, new Rect(w / 2 + 1 * w / 25, h / 24 * 15, w * 2 / 5, h / 10), 0, "VS Race", TextAnchor.MiddleRight, 0, false);
		DrawMenuButton(300, new Rect(w / 2 + 2 * w / 25, h / 24 * 18, (w / 5) - (w / 100), h / 10), 0, "Options", TextAnchor.MiddleRight, 0, false);
		DrawMenuButton(301, new Rect(w / 2 + 2 * w / 25 + (w / 5) + (w / 100), h / 24 * 18, (w / 5) - (w / 100), h / 10), 0, "Quit", TextAnchor.MiddleRight, !canQuit ? 5 : 0, false);
			if(confirm)
			{
				// Grand Prix preset: one human, four in-order races, normal items, class CC100 and
				// CPUs at difficulty 1, then control setup.
				if(menu_IDHighlighted == 0)
				{
					GameController.GameMode = GameController.GameModes.GrandPrix;
					GameController.grandPrixResults = new int[4];
					GameController.GUIMode = GameController.GUIModes.ControlSetup;
					GameController.CourseSelectMode = GameController.CourseSelectModes.InOrder;
					GameController.ItemMode = GameController.ItemModes.Normal;
					GameController.RaceClass = GameController.Classes.CC100;
					GameController.cpusEnabled = true;
					GameController.cpuDifficulty = 1;
					GameController.humanPlayers = 1;
					GameController.numberOfRaces = 4;
					gc.randomizeCourseOrder();
					menu_rowHighlighted = 0;
					menu_optionHighlighted = 0;
				}
				// Time Trials preset: one human, no CPUs or items, class CC150 and one chosen
				// course.
				if(menu_IDHighlighted == 100) //time trials
				{
					GameController.GameMode = GameController.GameModes.TimeTrials;
					GameController.GUIMode = GameController.GUIModes.ControlSetup;
					GameController.CourseSelectMode = GameController.CourseSelectModes.Choose;
					GameController.ItemMode = GameController.ItemModes.None;
					GameController.RaceClass = GameController.Classes.CC150;
					GameController.cpusEnabled = false;
					GameController.cpuDifficulty = 0;
					GameController.humanPlayers = 1;
					GameController.numberOfRaces = 1;
					gc.randomizeCourseOrder();
					menu_rowHighlighted = 0;
					menu_optionHighlighted = 0;
				}
				// VS Race keeps the current humanPlayers and asks for the player count first.
				if(menu_IDHighlighted == 200)
				{
					GameController.GameMode = GameController.GameModes.VSRace;
					GameController.GUIMode = GameController.GUIModes.SelectPlayers;
					GameController.CourseSelectMode = GameController.CourseSelectModes.Choose;
					GameController.ItemMode = GameController.ItemModes.Normal;
					GameController.RaceClass = GameController.Classes.CC100;
					GameController.cpusEnabled = true;
					GameController.cpuDifficulty = 1;
					GameController.numberOfRaces = 4;
					gc.randomizeCourseOrder();
					menu_rowHighlighted = 0;
					menu_optionHighlighted = 0;
				}
				if(menu_IDHighlighted == 300)
				{
					GameController.GUIMode = GameController.GUIModes.OptionsMenu;
					menu_rowHighlighted = 0;
					menu_optionHighlighted = 0;
				}
				// The else below belongs to this if, so every choice except Quit plays the confirm
				// sound and restarts animationTimer.
				if(menu_IDHighlighted == 301)
				{
					if(!canQuit)
					sound.Invalid();
					Application.Quit();
				}
				else
				{
				sound.Confirm();
				animationTimer = 0;
				}
				
			confirm = false;
			}
		}
		
		// Back on any other options button jumps the cursor to the bottom row; back while Save is
		// highlighted saves and leaves, the same as confirming it.
		int optionsSaveButtonID = 300;
		if(GameController.GUIMode == GameController.GUIModes.OptionsMenu)
		{
			menu_numberOfRows = 4;
			// Row widths match the buttons. Row 0 has five On/Off pairs (0 to 9). Row 1 has six
			// quality levels and two On/Off pairs (100 to 109). Row 2 has View / Edit, two
			// resolution arrows and a Fullscreen pair (200 to 204). Row 3 has Save, Credits and
			// Erase Data (300 to 302).
			menu_optionsInRow = new byte[4] {10, 10, 5, 3};
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 16;
			// ID -1 never equals a cursor ID, which is always 0 or more, so these are labels that
			// are never highlighted.
			DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Options", TextAnchor.MiddleRight, 0, false);
			mainStyle.fontSize = h / 32;
			DrawMenuButton(-1, new Rect(1 * w / 31, h / 5, 5 * w / 31, h / 7), 0, "Music", TextAnchor.UpperLeft, 0, false);
			DrawMenuButton(-1, new Rect(7 * w / 31, h / 5, 5 * w / 31, h / 7), 0, "All Sound", TextAnchor.UpperLeft, 0, false);
			mainStyle.fontSize = h / 48;
			DrawMenuButton(-1, new Rect(13 * w / 31, h / 5, 5 * w / 31, h / 7), 0, "Speedometers", TextAnchor.UpperLeft, 0, false);
			mainStyle.fontSize = h / 32;
			DrawMenuButton(-1, new Rect(19 * w / 31, h / 5, 5 * w / 31, h / 7), 0, "Units", TextAnchor.UpperLeft, 0, false);
			DrawMenuButton(-1, new Rect(25 * w / 31, h / 5, 5 * w / 31, h / 7), 0, "FPS Disp.", TextAnchor.UpperLeft, 0, false);
			
			DrawMenuButton(-1, new Rect(1 * w / 31, 2 * h / 5, 17 * w / 31, h / 7), 0, "Graphics Quality", TextAnchor.UpperLeft, 0, false);
			mainStyle.fontSize = h / 48;
			DrawMenuButton(-1, new Rect(19 * w / 31, 2 * h / 5, 5 * w / 31, h / 7), 0, "Image Effects", TextAnchor.UpperLeft, 0, false);
			DrawMenuButton(-1, new Rect(25 * w / 31, 2 * h / 5, 5 * w / 31, h / 7), 0, "Motion Blur", TextAnchor.UpperLeft, 0, false);
			mainStyle.fontSize = h / 32;
			DrawMenuButton(300, new Rect(1 * w / 31, 4 * h / 5, 5 * w / 31, h / 16), 0, "Save", TextAnchor.MiddleCenter, 2, false);
			DrawMenuButton(301, new Rect(7 * w / 31, 4 * h / 5, 5 * w / 31, h / 16), 0, "Credits", TextAnchor.MiddleCenter, 0, false);
			DrawMenuButton(302, new Rect(25 * w / 31, 4 * h / 5, 5 * w / 31, h / 16), 0, "Erase Data", TextAnchor.MiddleCenter, 1, false);
			DrawMenuButton(-1, new Rect(1 * w / 31, 3 * h / 5, 5 * w / 31, h / 7), 0, "Controls", TextAnchor.UpperLeft, 0, false);
			// 5 - (condition ? 5 : 0) gives scheme 0 on a standalone desktop build and scheme 5
			// (dim, black text) elsewhere; the Fullscreen heading below omits the web-player test.
			DrawMenuButton(-1, new Rect(7 * w / 31, 3 * h / 5, 17 * w / 31, h / 7), 0, "Screen Resolution", TextAnchor.UpperLeft, 5 - (!Application.isEditor && !Application.isMobilePlatform && !Application.isWebPlayer ? 5 : 0), false);
			DrawMenuButton(-1, new Rect(25 * w / 31, 3 * h / 5, 5 * w / 31, h / 7), 0, "Fullscreen", TextAnchor.UpperLeft, 5 - (!Application.isEditor && !Application.isMobilePlatform ? 5 : 0), false);
			
			//music controls
			DrawMenuButton(0, new Rect(w / 31 + w / 93, h / 5 + h / 14, 2 * w / 31, h / 16), 0, "On", TextAnchor.MiddleCenter, 4, GameController.musicEnabled);
			// Toggle pairs use scheme 4, which lights the button whose last argument is true, so
			// the current setting shows without being selected.
			DrawMenuButton(1, new Rect(4 * w / 31 - w / 93, h / 5 + h / 14, 2 * w / 31, h / 16), 0, "Off", TextAnchor.MiddleCenter, 4, !GameController.musicEnabled);
			
			//sound controls
			DrawMenuButton(2, new Rect(7 * w / 31 + w / 93, h / 5 + h / 14, 2 * w / 31, h / 16), 0, "On", TextAnchor.MiddleCenter, 4, GameController.mute == false);
			DrawMenuButton(3, new Rect(10 * w / 31 - w / 93, h / 5 + h / 14, 2 * w / 31, h / 16), 0, "Off", TextAnchor.MiddleCenter, 4, GameController.mute == true);
			
			//speedometer controls
			DrawMenuButton(4, new Rect(13 * w / 31 + w / 93, h / 5 + h / 14, 2 * w / 31, h / 16), 0, "On", TextAnchor.MiddleCenter, 4, drawSpeedo);
			DrawMenuButton(5, new Rect(16 * w / 31 - w / 93, h / 5 + h / 14, 2 * w / 31, h / 16), 0, "Off", TextAnchor.MiddleCenter, 4, !drawSpeedo);
			
			//unit controls
			mainStyle.fontSize = h / 48;
			DrawMenuButton(6, new Rect(19 * w / 31 + w / 93, h / 5 + h / 14, 2 * w / 31, h / 16), 0, "km/h", TextAnchor.MiddleCenter, 4, metric);
			DrawMenuButton(7, new Rect(22 * w / 31 - w / 93, h / 5 + h / 14, 2 * w / 31, h / 16), 0, "mph", TextAnchor.MiddleCenter, 4, !metric);
			mainStyle.fontSize = h / 32;
			
			//fps controls
			DrawMenuButton(8, new Rect(25 * w / 31 + w / 93, 1 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "On", TextAnchor.MiddleCenter, 4, fpsCounter);
			DrawMenuButton(9, new Rect(28 * w / 31 - w / 93, 1 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "Off", TextAnchor.MiddleCenter, 4, !fpsCounter);
			
			
			//graphics quality controls
			DrawMenuButton(100, new Rect(w / 31 + w / 93, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "1", TextAnchor.MiddleCenter, 4, QualitySettings.GetQualityLevel() == 0);
			// Buttons 1 to 6 map to QualitySettings levels 0 to 5, and the lit one is the current
			// level.
			DrawMenuButton(101, new Rect(4 * w / 31 + w / 186, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "2", TextAnchor.MiddleCenter, 4, QualitySettings.GetQualityLevel() == 1);
			DrawMenuButton(102, new Rect(7 * w / 31 + w / 279, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "3", TextAnchor.MiddleCenter, 4, QualitySettings.GetQualityLevel() == 2);
			DrawMenuButton(103, new Rect(10 * w / 31 - w / 279, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "4", TextAnchor.MiddleCenter, 4, QualitySettings.GetQualityLevel() == 3);
			DrawMenuButton(104, new Rect(13 * w / 31 - w / 186, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "5", TextAnchor.MiddleCenter, 4, QualitySettings.GetQualityLevel() == 4);
			DrawMenuButton(105, new Rect(16 * w / 31 - w / 93, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "6", TextAnchor.MiddleCenter, 4, QualitySettings.GetQualityLevel() == 5);
			
			//image effects, motion blur controls
			DrawMenuButton(106, new Rect(19 * w / 31 + w / 93, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "On", TextAnchor.MiddleCenter, 4, imageEffectsManager.fx_image_enabled == true);
			DrawMenuButton(107, new Rect(22 * w / 31 - w / 93, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "Off", TextAnchor.MiddleCenter, 4, imageEffectsManager.fx_image_enabled == false);
			DrawMenuButton(108, new Rect(25 * w / 31 + w / 93, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "On", TextAnchor.MiddleCenter, 4, imageEffectsManager.fx_motion_blur_enabled == true);
			DrawMenuButton(109, new Rect(28 * w / 31 - w / 93, 2 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "Off", TextAnchor.MiddleCenter, 4, imageEffectsManager.fx_motion_blur_enabled == false);
			
			
			
			// View / Edit opens the controls editor.
			DrawMenuButton(200, new Rect(1 * w / 31 + w / 93, 3 * h / 5 + h / 14, 4 * w / 31 + w / 93, h / 16), 0, "View / Edit", TextAnchor.MiddleCenter, 2, false);
			
			//resolution buttons
			DrawMenuButton(201, new Rect(7 * w / 31 + w / 93, 3 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "<<", TextAnchor.MiddleCenter, 5 - (!Application.isEditor && !Application.isMobilePlatform && !Application.isWebPlayer ? 5 : 0), false);
			// Shows the current screen size; ID -1 keeps it out of the cursor grid.
			DrawMenuButton(-1, new Rect(10 * w / 31, 3 * h / 5 + h / 14, 11 * w / 31, h / 16), 0, Screen.width.ToString() + " x " + Screen.height.ToString(), TextAnchor.MiddleCenter, 4, true);
			DrawMenuButton(202, new Rect(22 * w / 31 - w / 93, 3 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, ">>", TextAnchor.MiddleCenter, 5 - (!Application.isEditor && !Application.isMobilePlatform && !Application.isWebPlayer ? 5 : 0), false);
			//fullscreen buttons
			DrawMenuButton(203, new Rect(25 * w / 31 + w / 93, 3 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "On", TextAnchor.MiddleCenter, 4, Screen.fullScreen == true);
			DrawMenuButton(204, new Rect(28 * w / 31 - w / 93, 3 * h / 5 + h / 14, 2 * w / 31, h / 16), 0, "Off", TextAnchor.MiddleCenter, 4, Screen.fullScreen == false);
				
			// Every option here plays the confirm sound, including quality buttons that are
			// locked.
			if(confirm)
			{
				
				sound.Confirm();
				switch(menu_IDHighlighted)
				{
					case 0:
						GameController.musicEnabled = true;
					break;
					case 1:
						GameController.musicEnabled = false;
					break;
					case 2:
						GameController.mute = false;
					break;
					case 3:
						GameController.mute = true;
					break;
					case 4:
						drawSpeedo = true;
					break;
					case 5:
						drawSpeedo = false;
					break;
					case 6:
						metric = true;
					break;
					case 7:
						metric = false;
					break;
					case 8:
						fpsCounter = true;
					break;
					case 9:
						fpsCounter = false;
					break;
					
					// Quality changes apply only while canchangequality is still true.
					case 100:
					if(canchangequality == true)
					{
					UnityEngine.QualitySettings.SetQualityLevel(0);
					}
					break;
					case 101:
					if(canchangequality == true)
					{
					UnityEngine.QualitySettings.SetQualityLevel(1);
					}
					break;
					case 102:
					if(canchangequality == true)
					{
					UnityEngine.QualitySettings.SetQualityLevel(2);
					}
					break;
					case 103:
					if(canchangequality == true)
					{
					UnityEngine.QualitySettings.SetQualityLevel(3);
					}
					break;
					case 104:
					if(canchangequality == true)
					{
					UnityEngine.QualitySettings.SetQualityLevel(4);
					}
					break;
					case 105:
					if(canchangequality == true)
					{
					UnityEngine.QualitySettings.SetQualityLevel(5);
					}
					break;
					// The effect switches set static flags on imageEffectsManager, and UpdateAll
					// applies them.
					case 106:
						imageEffectsManager.fx_image_enabled = true;
						imageEffectsManager.UpdateAll();
						break;
					case 107:
						imageEffectsManager.fx_image_enabled = false;
						imageEffectsManager.UpdateAll();	
						break;
					case 108:
						imageEffectsManager.fx_motion_blur_enabled = true;
						imageEffectsManager.UpdateAll();
						break;
					case 109:
						imageEffectsManager.fx_motion_blur_enabled = false;
						imageEffectsManager.UpdateAll();
						break;
					
					// The controls editor opens with the cursor on row 9, its Save button (ID
					// 900).
					case 200:
						menu_rowHighlighted = 9;
						menu_optionHighlighted = 0;
						animationTimer = 0;
						GameController.GUIMode = GameController.GUIModes.EditControlsMenu;
						break;
					case 201:
					// Resolution arrows do nothing in the web player; elsewhere they step curresID
					// and apply it through UpdateResolution.
					if(Application.isWebPlayer == false)
					{
					GameController.curresID -= 1;
					GameController.UpdateResolution();
					}
						break;
					case 202:
					if(Application.isWebPlayer == false)
					{
					GameController.curresID += 1;
					GameController.UpdateResolution();
					}
						break;
						case 203:
						// Marks fullscreen as seen, which can later lock quality changes in the
						// web player.
						GameController.EnterFullscreen();
						userexit = true;
						break;
						case 204:
						GameController.ExitFullscreen();
						break;
						
						// Saves, reloads the saved values and returns to the main menu with row 3
						// (Options) highlighted.
						case 300: //save
							GameController.SavePrefs();
							GameController.LoadPrefs();
							GameController.GUIMode = GameController.GUIModes.MainMenu;
							menu_rowHighlighted = 3;
							animationTimer = 0;
						break;
						case 301: //credits
							GameController.GUIMode = GameController.GUIModes.Credits;
							menu_rowHighlighted = 0;
							animationTimer = 0;
						break;
						// Erase Data runs at once on confirm.
						case 302: //erase data
							GameController.EraseData();
						break;
				}
				confirm = false;
			}
			if(back)
			{
				if(menu_IDHighlighted != optionsSaveButtonID)
				{
					// Sends the cursor to the bottom row, where Save is the first option.
					menu_rowHighlighted = (byte)(menu_numberOfRows - 1);
					menu_optionHighlighted = 0;
				}
				else
				{
					sound.Confirm();
					GameController.SavePrefs();
					GameController.LoadPrefs();
					GameController.GUIMode = GameController.GUIModes.MainMenu;
					menu_rowHighlighted = 3;
					animationTimer = 0;
				}
			}
			
		}
		//controls editor
		if(GameController.GUIMode == GameController.GUIModes.EditControlsMenu)
		{
		
		// Save sits alone on row 9, so confirming it or backing out while on ID 900 leaves the
		// editor.
		int controlsSaveButtonID = 900;
		int[] gamepadProblem = new int[4];
		
		if(Input.GetJoystickNames().Length < 1)
		{
			gamepadProblem[0] = 1; //1 means no gamepad is connected but the controls are set to joystick.
		}
		
		if(Input.GetJoystickNames().Length < 2)
		{
			gamepadProblem[1] = 1; //1 means no gamepad is connected but the controls are set to joystick.
		}
		if(Input.GetJoystickNames().Length < 3)
		{
			gamepadProblem[2] = 1; //1 means no gamepad is connected but the controls are set to joystick.
		}
		if(Input.GetJoystickNames().Length < 4)
		{
			gamepadProblem[3] = 1; //1 means no gamepad is connected but the controls are set to joystick.
		}
		// Rows 0 to 8 are nine actions across six scheme columns (ID is action * 100 + scheme).
		// Row 9 holds Save alone, and row 10 holds Reset (1000), Pause (1001) and Pause Alternate
		// (1002).
		menu_numberOfRows = 11;
		menu_optionsInRow = new byte[11] {6, 6, 6, 6, 6, 6, 6, 6, 6, 1, 3};
		mainStyle.font = font[0];
		mainStyle.fontSize = h / 16;
		
		DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Edit / View Controls", TextAnchor.MiddleRight, 0, false);
		
		mainStyle.fontSize = h / 32;
		
		DrawMenuButton(-1, new Rect(w / 50 + 1 * (4 * w / 25), h / 5 + 11 * (h / 16) - h / 50, 40 * w / 50, h / 18 + h / 25), 0, "Universal", TextAnchor.MiddleLeft, 0, false);
		
		// Six columns, one per control scheme: two keyboards, then four joysticks.
		for(int i = 0; i < 6; i ++)
		{
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 24;
			
			// a is 1 for joystick columns without a connected pad. With one pad connected, columns
			// 0 to 2 are usable and columns 3 to 5 are dimmed.
			int a = i <= Input.GetJoystickNames().Length + 1 ? 0 : 1;
			// Also pulls each of the first six racers' schemes back within the connected devices,
			// capped at 1 + pad count.
			GameController.racer[i].controlScheme = (byte)Mathf.Min(GameController.racer[i].controlScheme, 1 + Input.GetJoystickNames().Length);
			
			mainStyle.fontSize = h / 48;
			// Header type i + 1 makes DrawMenuButton add a subtitle: "Configuration 1" or
			// "Configuration 2" for the keyboards, or the connected joystick's name.
			DrawMenuButton(-1, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 0 * (h / 16), 7 * w / 50, h / 18), i + 1, LKInput.ControlSchemes[i].name, TextAnchor.UpperCenter, 0 + 5 * a, false);
			mainStyle.font = font[1];
			mainStyle.fontSize = h / 64;
			
			if(i < 2)
			{
				// Button type is 100 + action * 10 + scheme, which DrawMenuButton decodes to show
				// the current binding. Colour scheme 6 lights the button while it waits for a key
				// (gettingKey equals its ID); scheme 5 marks an unusable column.
				DrawMenuButton(0 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 1 * (h / 16), 7 * w / 50, h / 18), 100 + i, "Accelerate", TextAnchor.UpperLeft, 6 - a, gettingKey == 0 + i);
				DrawMenuButton(100 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 2 * (h / 16), 7 * w / 50, h / 18), 110 + i, "Brake", TextAnchor.UpperLeft, 6 - a, gettingKey == 100 + i);
				DrawMenuButton(200 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 3 * (h / 16), 7 * w / 50, h / 18), 120 + i, "Left", TextAnchor.UpperLeft, 6 - a, gettingKey == 200 + i);
				DrawMenuButton(300 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 4 * (h / 16), 7 * w / 50, h / 18), 130 + i, "Right", TextAnchor.UpperLeft, 6 - a, gettingKey == 300 + i);
				
				DrawMenuButton(400 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 5 * (h / 16), 7 * w / 50, h / 18), 140 + i, "Item Forward / Menu Up", TextAnchor.UpperLeft, 6 - a, gettingKey == 400 + i);
				DrawMenuButton(500 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 6 * (h / 16), 7 * w / 50, h / 18), 150 + i, "Item Back / Menu Down", TextAnchor.UpperLeft, 6 - a, gettingKey == 500 + i);
				DrawMenuButton(600 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 7 * (h / 16), 7 * w /50, h / 18), 160 + i, "Drift / Confirm", TextAnchor.UpperLeft, 6 - a, gettingKey == 600 + i);
				DrawMenuButton(700 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 8 * (h / 16), 7 * w / 50, h / 18), 170 + i, "Use Item", TextAnchor.UpperLeft, 6 - a, gettingKey == 700 + i);
				DrawMenuButton(800 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 9 * (h / 16), 7 * w / 50, h / 18), 180 + i, "Look Behind / Back", TextAnchor.UpperLeft, 6 - a, gettingKey == 800 + i);
			}
			else
			{
				// Joystick columns take steering and the item and menu up/down rows from the stick
				// axes, so those rows are plain labels reading X-AXIS or Y-AXIS.
				DrawMenuButton(0 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 1 * (h / 16), 7 * w / 50, h / 18), 100 + i, "Accelerate / Confirm", TextAnchor.UpperLeft, 6 - a, gettingKey == 0 + i);
				DrawMenuButton(100 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 2 * (h / 16), 7 * w / 50, h / 18), 110 + i, "Brake / Back", TextAnchor.UpperLeft, 6 - a, gettingKey == 100 + i);
				DrawMenuButton(200 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 3 * (h / 16), 7 * w / 50, h / 18), 120 + i, "Left", TextAnchor.UpperLeft, 0 + 5 * a, false);
				DrawMenuButton(300 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 4 * (h / 16), 7 * w / 50, h / 18), 130 + i, "Right", TextAnchor.UpperLeft, 0 + 5 * a, false);
				
				DrawMenuButton(400 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 5 * (h / 16), 7 * w / 50, h / 18), 140 + i, "Item Forward / Menu Up", TextAnchor.UpperLeft, 0 + 5 * a, false);
				DrawMenuButton(500 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 6 * (h / 16), 7 * w / 50, h / 18), 150 + i, "Item Back / Menu Down", TextAnchor.UpperLeft, 0 + 5 * a, false);
				DrawMenuButton(600 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 7 * (h / 16), 7 * w / 50, h / 18), 160 + i, "Drift", TextAnchor.UpperLeft, 6 - a, gettingKey == 600 + i);
				DrawMenuButton(700 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 8 * (h / 16), 7 * w / 50, h / 18), 170 + i, "Use Item", TextAnchor.UpperLeft, 6 - a, gettingKey == 700 + i);
				DrawMenuButton(800 + i, new Rect(w / 50 + i * (4 * w / 25), h / 5 + 9 * (h / 16), 7 * w / 50, h / 18), 180 + i, "Look Behind", TextAnchor.UpperLeft, 6 - a, gettingKey == 800 + i);
			}
		}
			
			// The pause keys reuse the binding caption with types 200 and 201 and are always drawn
			// enabled.
			DrawMenuButton(1001, new Rect(w / 50 + 2 * (4 * w / 25), h / 5 + 11 * (h / 16), 7 * w / 50, h / 18), 200, "Pause", TextAnchor.UpperLeft, 6, gettingKey == 1001);
			DrawMenuButton(1002, new Rect(w / 50 + 3 * (4 * w / 25), h / 5 + 11 * (h / 16), 7 * w / 50, h / 18), 201, "Pause Alternate", TextAnchor.UpperLeft, 6, gettingKey == 1002);
			
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 36;
			DrawMenuButton(controlsSaveButtonID, new Rect(w / 50, h / 5 + 10 * (h / 16), 7 * w / 50, h / 18), 0, "Save", TextAnchor.MiddleCenter, 2, false);
			DrawMenuButton(1000, new Rect(w / 50, h / 5 + 11 * (h / 16), 7 * w / 50, h / 18), 0, "Reset", TextAnchor.MiddleCenter, 1, false);
			
			if(confirm && gettingKey == -1)
			{
				// Invalid on an action row whose column has no connected joystick, or on a
				// joystick column in rows 2 to 5, the axis rows. Example with no pads: option 2 on
				// row 0 is above 0 + 1, so it is rejected.
				if((menu_optionHighlighted > Input.GetJoystickNames().Length + 1 && menu_rowHighlighted < 9) || (menu_optionHighlighted > 1 && menu_rowHighlighted >= 2 && menu_rowHighlighted <= 5))
				{
					sound.Invalid();
				}
				else
				{
					sound.Confirm();
					
					
						// Any other valid button starts capture: Update takes the next key press
						// for this ID.
						if(menu_IDHighlighted != controlsSaveButtonID && menu_IDHighlighted != 1000)
						{
							if(gettingKey == -1)
							{
							gettingKey = menu_IDHighlighted;
							}
						}
					
				}
				if(menu_IDHighlighted == controlsSaveButtonID)
				{
					GameController.SavePrefs();
					GameController.LoadPrefs();
					GameController.GUIMode = GameController.GUIModes.OptionsMenu;
					menu_rowHighlighted = 0;
					menu_optionHighlighted = 0;
					animationTimer = 0;
					gettingKey = -1;
				}
				if(menu_IDHighlighted == 1000)
				{
					// Reset restores the default keyboard and joystick bindings plus the pause and
					// back keys, and saves at once.
					LKInput.Keyboard1.Reset(KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S, KeyCode.Space, KeyCode.LeftShift, KeyCode.Q);
					LKInput.Keyboard2.Reset(KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightShift, KeyCode.RightControl);
					
					LKInput.Joystick1.Reset(KeyCode.Joystick1Button0, KeyCode.Joystick1Button1, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.Joystick1Button5, KeyCode.Joystick1Button4, KeyCode.Joystick1Button3);
					LKInput.Joystick2.Reset(KeyCode.Joystick2Button0, KeyCode.Joystick2Button1, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.Joystick2Button5, KeyCode.Joystick2Button4, KeyCode.Joystick2Button3);
					LKInput.Joystick3.Reset(KeyCode.Joystick3Button0, KeyCode.Joystick3Button1, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.Joystick3Button5, KeyCode.Joystick3Button4, KeyCode.Joystick3Button3);
					LKInput.Joystick4.Reset(KeyCode.Joystick4Button0, KeyCode.Joystick4Button1, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.Joystick4Button5, KeyCode.Joystick4Button4, KeyCode.Joystick4Button3);
					LKInput.Pause = KeyCode.Escape;
					LKInput.PauseAlt = KeyCode.JoystickButton7;
					LKInput.Back = KeyCode.Backspace;
					LKInput.BackAlt = KeyCode.JoystickButton1;
					
					GameController.SavePrefs();
				}
			confirm = false;
			}
			else if(gettingKey == -2)
			{
			gettingKey = -1;
			}
			// Back is ignored while waiting for a key. Otherwise it jumps to Save, and on Save it
			// saves and returns to the options screen.
			if(back && gettingKey <= -1)
			{
				if(menu_IDHighlighted != controlsSaveButtonID)
				{
					menu_rowHighlighted = 9;
					menu_optionHighlighted = 0;
				}
					else
					{
						sound.Confirm();
						GameController.SavePrefs();
						GameController.LoadPrefs();
						GameController.GUIMode = GameController.GUIModes.OptionsMenu;
						menu_rowHighlighted = 0;
						menu_optionHighlighted = 0;
						animationTimer = 0;
						gettingKey = -1;
					}
			}
		}
		
		if(GameController.GUIMode == GameController.GUIModes.Credits)
		{
			// Credits is a one-button grid; confirm or back returns to the options screen.
			menu_numberOfRows = 1;
			menu_optionsInRow = new byte[1] {1};
			mainStyle.fontSize = h / 16;
			mainStyle.font = font[0];
			DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Credits", TextAnchor.MiddleRight, 0, false);
			mainStyle.fontSize = h / 48;
			// Word wrap is used only for the two text blocks and is turned off right after,
			// because later draws share mainStyle.
			mainStyle.wordWrap = true;
			DrawMenuButton(-1, new Rect(w / 6 - w / 48, h / 4, w / 3, h / 2), 0, "©2014 - 5 telvilor CO\nFew rights reserved\n\nAny content in the game not belonging to the game’s creators belongs to its respective owner(s).\ntelvilor does not claim ownership of such content.\nAny non-original content is used for non-commercial and/or parodic purposes.\n", TextAnchor.UpperLeft, 0, false);
			DrawMenuButton(-1, new Rect(w / 2 + w / 48, h / 4, w / 3, h / 2), 0, "MUSIC CREDITS\n\n\"Edwin's Farm\"\nComposer: Warner Bros. / 5th Cell\nMIDI Arranger: Rowan Petrak\n\n\"Baby Park\"\nComposer: Shinobu Tanaka and Kenta Nagata\nMIDI Arranger: \"Quiet Heron\" (vgmusic.com)\n\n\"Super Mario Kart Titles (Excerpt)\"\nComposer: Soyo Oka\n", TextAnchor.UpperLeft, 0, false);
			mainStyle.wordWrap = false;
			mainStyle.fontSize = h / 32;
			DrawMenuButton(000, new Rect(13 * w / 31, 4 * h / 5, 5 * w / 31, h / 16), 0, "Back", TextAnchor.MiddleCenter, 1, false);
			if(confirm || back)
			{
				sound.Cancel();
				GameController.GUIMode = GameController.GUIModes.OptionsMenu;
				menu_rowHighlighted = 0;
				menu_optionHighlighted = 0;
				confirm = false;
				back = false;
			}
		}
		
		if(GameController.GUIMode == GameController.GUIModes.SelectPlayers)
		{
			// Extra players need gamepads: three players need at least one connected pad and four
			// need two, since only two keyboard schemes exist.
			int gamepadProblems = 1;
			int gamepadProblems2 = 1;
			
			if(Input.GetJoystickNames().Length > 0)
			{
				gamepadProblems = 0;
			}
			
			if(Input.GetJoystickNames().Length > 1)
			{
				gamepadProblems2 = 0;
			}
			
			menu_numberOfRows = 3;
			// Row 0 is 1 and 2 players, row 1 is 3 and 4 players, row 2 is Back and Next.
			menu_optionsInRow = new byte[3] {2, 2, 2};
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 16;
			
			DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Select Number of Players", TextAnchor.MiddleRight, 0, false);
			mainStyle.fontSize = h / 10;
		
			DrawMenuButton(0, new Rect(w / 2 - w / 5 - w / 100, h / 3 + 0 * h / 6, w / 5, h / 7), 0, "1", TextAnchor.MiddleCenter, 4, GameController.humanPlayers == 1);
			DrawMenuButton(1, new Rect(w / 2 + w / 100, h / 3 + 0 * h / 6, w / 5, h / 7), 0, "2", TextAnchor.MiddleCenter, 4, GameController.humanPlayers == 2);
			// Adding the problem flag to scheme 4 gives 5, dimming the button when the pads are
			// missing.
			DrawMenuButton(100, new Rect(w / 2 - w / 5 - w / 100, h / 3 + 1 * h / 6, w / 5, h / 7), 0, "3", TextAnchor.MiddleCenter, 4 + gamepadProblems, GameController.humanPlayers == 3);
			DrawMenuButton(101, new Rect(w / 2 + w / 100, h / 3 + 1 * h / 6, w / 5, h / 7), 0, "4", TextAnchor.MiddleCenter, 4 + gamepadProblems2, GameController.humanPlayers == 4);
			
			mainStyle.fontSize = h / 24;
			
			
			DrawMenuButton(200, new Rect(w / 2 - w / 5 - w / 100, h * 2 / 3 + h / 12, w / 5, h / 12), 0, "Back", TextAnchor.MiddleCenter, 1, false);
			DrawMenuButton(201, new Rect(w / 2 + w / 100, h * 2 / 3 + h / 12, w / 5, h / 12), 0, "Next", TextAnchor.MiddleCenter, 2, false);
			
			// Choosing a count only records it, and Next moves on. Back returns to the main menu
			// with VS Race (row 2) highlighted.
			if(confirm)
			{
				sound.Confirm();
				if(menu_IDHighlighted == 0)
				{
					GameController.humanPlayers = 1;
				}
				if(menu_IDHighlighted == 1)
				{
					GameController.humanPlayers = 2;
				}
				if(menu_IDHighlighted == 100)
				{
					GameController.humanPlayers = 3;
				}
				if(menu_IDHighlighted == 101)
				{
					GameController.humanPlayers = 4;
				}
				if(menu_IDHighlighted == 200)
				{
					GameController.GUIMode = GameController.GUIModes.MainMenu;
					animationTimer = 0;
					menu_rowHighlighted = 2;
				}
				if(menu_IDHighlighted == 201)
				{
					GameController.GUIMode = GameController.GUIModes.ControlSetup;
					animationTimer = 0;
					menu_rowHighlighted = 0;
					menu_optionHighlighted = 0;
				}
			confirm = false;
			}
			// Back on any other button moves the cursor to Back (row 2, option 0).
			if(back)
			{
				if(menu_IDHighlighted == 200)
				{
					sound.Confirm();
					GameController.GUIMode = GameController.GUIModes.MainMenu;
					animationTimer = 0;
					menu_rowHighlighted = 2;
				}
				else
				{
				menu_optionHighlighted = 0;
				menu_rowHighlighted = 2;
				}
			back = false;
			}
			// Applied on every pass, so a count that needs missing pads is pulled back at once.
			// Example: with one pad the ceiling is 4 - 0 - 1 = 3; with none it is 2.
			GameController.humanPlayers = (byte)Mathf.Clamp(GameController.humanPlayers, 1, 4 - gamepadProblems - gamepadProblems2);
		}
		
		if(GameController.GUIMode == GameController.GUIModes.ControlSetup)
		{
			// Rows 0 to 5 are the six control schemes and row 6 holds Back and Next. Each scheme
			// row has one column per human player, so a button's ID is scheme * 100 + player.
			menu_numberOfRows = 7;
			
			byte maxPlayer = (byte)Mathf.Clamp(GameController.humanPlayers, 1, 4);
			menu_optionsInRow = new byte[7] {maxPlayer, maxPlayer, maxPlayer, maxPlayer, maxPlayer, maxPlayer, 2};
			
			int wait = 0;
			
			// Entry n is 1 when joystick n + 1 is not connected; Mathf.Max with the player's dim
			// flag below greys that scheme's button.
			int[] gamepadProblems = new int[4] {1, 1, 1, 1};
			if(Input.GetJoystickNames().Length > 0)
			{
				gamepadProblems[0] = 0; //1 means no gamepad is connected but the controls are set to joystick.
			}
			
			if(Input.GetJoystickNames().Length > 1)
			{
				gamepadProblems[1] = 0;
			}
			if(Input.GetJoystickNames().Length > 2)
			{
				gamepadProblems[2] = 0;
			}
			if(Input.GetJoystickNames().Length > 3)
			{
				gamepadProblems[3] = 0;
			}
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 16;
			
			DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Select Controls", TextAnchor.MiddleRight, 0, false);
			
			// Several humans, or any VS Race, show four player columns with the unused ones
			// dimmed. A single human in another mode gets one column drawn in the rightmost slot,
			// still using player 0's IDs.
			if(GameController.humanPlayers > 1 || GameController.GameMode == GameController.GameModes.VSRace)
			{
				for(int i = 0; i < 4; i ++)
				{
					GameController.racer[i].controlScheme = (byte)Mathf.Min(GameController.racer[i].controlScheme, 1 + Input.GetJoystickNames().Length);
					int a = 0;
					
					if(i > GameController.humanPlayers - 1)
					{
						a = 1;
					}
					
					mainStyle.fontSize = h / 24;
					
					DrawMenuButton(-1, new Rect(w / 25 + i * (6 * w / 25), h / 4 + 0 * (h / 13), 5 * w / 25, h / 15), 0, "Player " + (i + 1), TextAnchor.MiddleCenter, 0 + 5 * a, false);
					mainStyle.fontSize = h / 36;
					// Types 1 to 6 add the scheme's subtitle under each button; scheme 4 lights
					// the one this player uses now.
					DrawMenuButton(0 + i, new Rect(w / 25 + i * (6 * w / 25), h / 4 + 1 * (h / 13), 5 * w / 25, h / 15), 1, "Keyboard", TextAnchor.UpperLeft, 4 + a, GameController.racer[i].controlScheme == 0);
					DrawMenuButton(100 + i, new Rect(w / 25 + i * (6 * w / 25), h / 4 + 2 * (h / 13), 5 * w / 25, h / 15), 2, "Keyboard", TextAnchor.UpperLeft, 4 + a, GameController.racer[i].controlScheme == 1);
					DrawMenuButton(200 + i, new Rect(w / 25 + i * (6 * w / 25), h / 4 + 3 * (h / 13), 5 * w / 25, h / 15), 3, "Joystick 1", TextAnchor.UpperLeft, 4 + Mathf.Max(gamepadProblems[0], a), GameController.racer[i].controlScheme == 2);
					DrawMenuButton(300 + i, new Rect(w / 25 + i * (6 * w / 25), h / 4 + 4 * (h / 13), 5 * w / 25, h / 15), 4, "Joystick 2", TextAnchor.UpperLeft, 4 + Mathf.Max(gamepadProblems[1], a), GameController.racer[i].controlScheme == 3);
					DrawMenuButton(400 + i, new Rect(w / 25 + i * (6 * w / 25), h / 4 + 5 * (h / 13), 5 * w / 25, h / 15), 5, "Joystick 3", TextAnchor.UpperLeft, 4 + Mathf.Max(gamepadProblems[2], a), GameController.racer[i].controlScheme == 4);
					DrawMenuButton(500 + i, new Rect(w / 25 + i * (6 * w / 25), h / 4 + 6 * (h / 13), 5 * w / 25, h / 15), 6, "Joystick 4", TextAnchor.UpperLeft, 4 + Mathf.Max(gamepadProblems[3], a), GameController.racer[i].controlScheme == 5);
					
					// wait becomes 1 when two human players share a scheme. That dims Next (scheme
					// 2 + 3 = 5) and blocks it.
					for(int j = 0; j < 4; j ++)
					{
						if(GameController.racer[i].controlScheme == GameController.racer[j].controlScheme && j != i && j < GameController.humanPlayers && i < GameController.humanPlayers)
						{
							wait = 1;
						}
					}
				}
			}
			else
			{
				GameController.racer[0].controlScheme = (byte)Mathf.Min(GameController.racer[0].controlScheme, 1 + Input.GetJoystickNames().Length);
				int a = 0;
					
				mainStyle.fontSize = h / 24;
				DrawMenuButton(-1, new Rect(w / 25 + 3 * (6 * w / 25), h / 4 + 0 * (h / 13), 5 * w / 25, h / 15), 0, "Player 1", TextAnchor.MiddleCenter, 0 + 5 * a, false);
				mainStyle.fontSize = h / 36;
				DrawMenuButton(0, new Rect(w / 25 + 3 * (6 * w / 25), h / 4 + 1 * (h / 13), 5 * w / 25, h / 15), 1, "Keyboard", TextAnchor.UpperLeft, 4 + a, GameController.racer[0].controlScheme == 0);
				DrawMenuButton(100, new Rect(w / 25 + 3 * (6 * w / 25), h / 4 + 2 * (h / 13), 5 * w / 25, h / 15), 2, "Keyboard", TextAnchor.UpperLeft, 4 + a, GameController.racer[0].controlScheme == 1);
				DrawMenuButton(200, new Rect(w / 25 + 3 * (6 * w / 25), h / 4 + 3 * (h / 13), 5 * w / 25, h / 15), 3, "Joystick 1", TextAnchor.UpperLeft, 4 + Mathf.Max(gamepadProblems[0], a), GameController.racer[0].controlScheme == 2);
				DrawMenuButton(300, new Rect(w / 25 + 3 * (6 * w / 25), h / 4 + 4 * (h / 13), 5 * w / 25, h / 15), 4, "Joystick 2", TextAnchor.UpperLeft, 4 + Mathf.Max(gamepadProblems[1], a), GameController.racer[0].controlScheme == 3);
				DrawMenuButton(400, new Rect(w / 25 + 3 * (6 * w / 25), h / 4 + 5 * (h / 13), 5 * w / 25, h / 15), 5, "Joystick 3", TextAnchor.UpperLeft, 4 + Mathf.Max(gamepadProblems[2], a), GameController.racer[0].controlScheme == 4);
				DrawMenuButton(500, new Rect(w / 25 + 3 * (6 * w / 25), h / 4 + 6 * (h / 13), 5 * w / 25, h / 15), 6, "Joystick 4", TextAnchor.UpperLeft, 4 + Mathf.Max(gamepadProblems[3], a), GameController.racer[0].controlScheme == 5);
			
			}
			mainStyle.fontSize = h / 24;
			DrawMenuButton(600, new Rect(w / 25 + 2 * (6 * w / 25), h / 4 + 8 * (h / 13), 5 * w / 25, h / 15), 0, "Back", TextAnchor.MiddleCenter, 1, false);
			DrawMenuButton(601, new Rect(w / 25 + 3 * (6 * w / 25), h / 4 + 8 * (h / 13), 5 * w / 25, h / 15), 0, "Next", TextAnchor.MiddleCenter, 2 + wait * 3, false);
			
			if(confirm)
			{
				// A scheme choice: the row (ID / 100) is the scheme and ID % 100 is the player.
				// Schemes beyond the two keyboards and the connected pads play the invalid sound.
				if(menu_IDHighlighted < 600)
				{
					if(Mathf.FloorToInt(menu_IDHighlighted / 100f) < 2 + Input.GetJoystickNames().Length)
					{
						//check if a racer already has that control scheme.
						for(int i = 0; i < 4; i ++)
						{
							// Swaps rather than duplicates: whoever already holds the scheme takes
							// the chooser's old one. Example: player 0 is on scheme 0 and player 1
							// on scheme 2; when player 0 picks ID 200, player 1 moves to 0 and
							// player 0 gets 2.
							if(GameController.racer[i].controlScheme == Mathf.FloorToInt(menu_IDHighlighted / 100f) && i != menu_IDHighlighted % 100)
							{
								GameController.racer[i].controlScheme = GameController.racer[menu_IDHighlighted % 100].controlScheme;
							}
						}
						//assign it
						GameController.racer[menu_IDHighlighted % 100].controlScheme = (byte)Mathf.FloorToInt(menu_IDHighlighted / 100f);
						sound.Confirm();
					}
					else
					{
						sound.Invalid();
					}
				}
				if(menu_IDHighlighted == 600)
				{
					// Back from control setup returns to the player count in VS Race and to the
					// main menu otherwise.
					if(GameController.GameMode == GameController.GameModes.VSRace)
					{
						menu_rowHighlighted = 0;
						GameController.GUIMode = GameController.GUIModes.SelectPlayers;
						sound.Confirm();
					}
					else
					{
						// Rows 0 and 1 are where Grand Prix and Time Trials sit on the main menu.
						if(GameController.GameMode == GameController.GameModes.GrandPrix)
						{
							menu_rowHighlighted = 0;
						}
						if(GameController.GameMode == GameController.GameModes.TimeTrials)
						{
							menu_rowHighlighted = 1;
						}
					GameController.GUIMode = GameController.GUIModes.MainMenu;
					sound.Confirm();
					}
					animationTimer = 0;
				}
				if(menu_IDHighlighted == 601)
				{
					// Next resets every player to stage 1 with staggered cursors, then calls
					// InitializeRacers with CPUs on at difficulty 0 before character select.
					if(wait == 0)
					{
						sound.Confirm();
						GameController.GUIMode = GameController.GUIModes.CharacterSelect;
					pStage = new byte[4]{1, 1, 1, 1 };
					pHighlighted = new byte[4]{0, 1, 2, 3 };
					pConfirm = new bool[4];
					pBack = new bool[4];
					
					animationTimer = 0;
					menu_rowHighlighted = 0;
					menu_optionHighlighted = 0;
					
					gc.InitializeRacers(GameController.humanPlayers, true, 0);
					}
					else
					{
						sound.Invalid();
					}
				}
				confirm = false;
			}
			if(back)
			{
				if(menu_IDHighlighted == 600)
				{
					if(GameController.GameMode == GameController.GameModes.VSRace)
					{
						sound.Confirm();
						menu_rowHighlighted = 0;
						GameController.GUIMode = GameController.GUIModes.SelectPlayers;
					}
					else
					{
						if(GameController.GameMode == GameController.GameModes.GrandPrix)
						{
							menu_rowHighlighted = 0;
						}
						if(GameController.GameMode == GameController.GameModes.TimeTrials)
						{
							menu_rowHighlighted = 1;
						}
					GameController.GUIMode = GameController.GUIModes.MainMenu;
					}
					
					animationTimer = 0;
				}
				else
				{
				menu_optionHighlighted = 0;
				// Back on any other button moves the cursor to row 6, Back.
				menu_rowHighlighted = 6;
				}
				back = false;
			}
			
		}
		
		
		// Character select: a panel per human, two shared lists and a token per player. Input
		// comes from the per-player flags handled in Update.
		if(GameController.GUIMode == GameController.GUIModes.CharacterSelect)
		{
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 16;

			DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Select Character", TextAnchor.MiddleRight, 0, false);
			for(int i = 0; i < GameController.humanPlayers; i ++)
			{
				// Panels form a 2 x 2 block on the left, in column i % 2 and row i / 2. Example:
				// the third player (i = 2) sits in the left column of the second row.
				int x = (w / 25 + ((i % 2) * (6 * w / 25)));
				int y = (h / 4 + (i / 2) * (h / 3));
				int width = w / 5;
				int height = h / 3 - h / 18;
				
				DrawMenuButton(-1, new Rect(x, y, width, height), 0, "", TextAnchor.MiddleCenter, 0, false);
				
				mainStyle.font = font[0];
				mainStyle.fontSize = h / 20;
				// Scheme -1 draws text with no panel over the box drawn just above.
				DrawMenuButton(-1, new Rect(x, y + height / 24, width, height / 4), 0, "Player " + (i + 1), TextAnchor.UpperCenter, -1, false);
				mainStyle.fontSize = h / 36;
				DrawMenuButton(-1, new Rect(x, y + height / 4, width, height / 4), 0, GameController.racer[i].getRacerName(GameController.racer, i), TextAnchor.UpperLeft, -1, false);
				
				
				// From stage 2 on, the panel also shows the kart name and the four stats from
				// getKartStats.
				if(pStage[i] >= 2)
				{
					mainStyle.fontSize = h / 42;
					mainStyle.font = font[1];
					DrawMenuButton(-1, new Rect(x, y + 3 * height / 8, width, height / 4), 0, GameController.racer[i].getKartName(), TextAnchor.UpperLeft, -1, false);
					float[] stats = GameController.racer[i].getKartStats();
					DrawMenuButton(-1, new Rect(x, y + height / 2, width, height / 2), 0, "Speed:\nAcceleration:\nWeight:\nHandling:", TextAnchor.UpperLeft, -1, false);
					DrawMenuButton(-1, new Rect(x, y + height / 2, width, height / 2), 0, stats[0] + "\n" + stats[1] + "\n" + stats[2] + "\n" + stats[3], TextAnchor.UpperRight, -1, false);
				}
				
				// Stage 3 draws a green OK! across the panel.
				if(pStage[i] > 2)
				{
					mainStyle.fontSize = h / 24;
					mainStyle.font = font[0];
				DrawMenuButton(-1, new Rect(x, y + height / 16, width, height / 3), 0, "OK!", TextAnchor.MiddleCenter, 2, false);
				}
				
			}
			
			unchecked
			{
				// Character list: row 0 is the header and the following rows are names; rows past
				// the end of Racer.charNames are empty dimmed slots, so the column always has ten
				// rows.
				for(int i = 0; i < 10; i ++)
				{
				int x = w / 25 + 12 * w / 25;
				int y = h / 4 + i * (h / 15);
				int width = w / 5;
				int height = h / 18 ;
				
				mainStyle.font = font[0];
				mainStyle.fontSize = h / 36;
				
				if(i == 0)
				{
					DrawMenuButton(-1, new Rect(x, y, width, height), 0, "Characters", TextAnchor.MiddleCenter, 0, false);
				}
				else
				{
				if(i <= Racer.charNames.Length)
				{
					DrawMenuButton(-1, new Rect(x, y, width, height), 0, Racer.getRacerNameUnbiased(i - 1), TextAnchor.UpperLeft, 2, false);
				}
				else
				{
					DrawMenuButton(-1, new Rect(x, y, width, height), 0, "", TextAnchor.UpperLeft, 5, false);
				}
				}
				}
				// Same layout for karts in the right column, with red panels.
				for(int i = 0; i < 10; i ++)
				{
				int x = w / 25 + 18 * w / 25;
				int y = h / 4 + i * (h / 15);
				int width = w / 5;
				int height = h / 18 ;
				
				mainStyle.font = font[0];
				mainStyle.fontSize = h / 36;
				
				if(i == 0)
				{
					DrawMenuButton(-1, new Rect(x, y, width, height), 0, "Karts", TextAnchor.MiddleCenter, 0, false);
				}
				else
				{
				if(i <= Racer.kartNames.Length)
				{		
					DrawMenuButton(-1, new Rect(x, y, width, height), 0, Racer.getKartNameUnbiased(i - 1), TextAnchor.UpperLeft, 1, false);
				}
				else
				{
					DrawMenuButton(-1, new Rect(x, y, width, height), 0, "", TextAnchor.UpperLeft, 5, false);
				}
				}
				}
			}
			
			// A player at 255 has backed out from stage 0, which sends everyone back to control
			// setup. The race can start only when every human is at stage 3.
			bool choosingCharacters = false;
			bool readyToRace = true;
			for(int i = 0; i < GameController.humanPlayers; i ++)
			{
				if(pStage[i] == 255)
				{
					choosingCharacters = true;
				}
				if(pStage[i] != 3)
				{
					readyToRace = false;
				}
			}
			
			for(int i = 0; i < GameController.humanPlayers; i ++)
			{
				// Each player's token sits h/25 further right so tokens do not cover one another.
				// y uses characterID + 1 because row 0 is the header, and + h/20 centres the token
				// in its row.
				int x = w / 25 + 12 * w / 25 + ((i + 1) * (h / 25));
				int y = h / 4 + (GameController.racer[i].characterID + 1) * (h / 15) + h / 20;
				int s = h / 30;
				
				// White while choosing from this list, green once past it, red at stage 0 or 255.
				if(pStage[i] == 1)
				{
				GUI.color = Color.white;
				}
				else if(pStage[i] > 1)
				{
				GUI.color = Color.green;
				
				}
				else
				{
				GUI.color = Color.red;
				}
				GUI.DrawTexture(new Rect(x - s / 2, y - s / 2, s, s), pTokens[i]);
				// The kart token appears once the player reaches stage 2.
				if(pStage[i] > 1)
				{
					x = w / 25 + 18 * w / 25 + ((i + 1) * (h / 25));
					y = h / 4 + (GameController.racer[i].kartID + 1) * (h / 15) + h / 20;
					
					if(pStage[i] == 2)
					{
					GUI.color = Color.white;
					}
					else if(pStage[i] > 2)
					{
					GUI.color = Color.green;
					
					}
					else
					{
					GUI.color = Color.red;
					}
					GUI.DrawTexture(new Rect(x - s / 2, y - s / 2, s, s), pTokens[i]);
				}
				
			}
			
			GUI.color = Color.white;
			
			// These moves wait until the shared confirm and back flags are clear, because the
			// screen blocks after this one in OnGUI also read them and would act on the same
			// press.
			if(choosingCharacters && !confirm && !back)
			{
				// Returns to control setup with the cursor on Next.
				menu_rowHighlighted = 6;
				menu_optionHighlighted = 1;
				GameController.GUIMode = GameController.GUIModes.ControlSetup;
				animationTimer = 0;
				sound.Confirm();
			}
			
			if(readyToRace && !confirm && !back)
			{
				animationTimer = 0;
				menu_rowHighlighted = 0;
				menu_optionHighlighted = 0;
				// Racers are rebuilt with the chosen CPU settings, then the route depends on the
				// mode: Grand Prix goes to cup select, Time Trials to course select and VS Race to
				// race options.
				gc.InitializeRacers(GameController.humanPlayers, GameController.cpusEnabled, GameController.cpuDifficulty);
				if(GameController.GameMode == GameController.GameModes.GrandPrix)
				{
					GameController.GUIMode = GameController.GUIModes.SelectCup;
				}
				else if(GameController.GameMode == GameController.GameModes.TimeTrials)
				{
					GameController.GUIMode = GameController.GUIModes.CourseSelect;
				}
				else
				{
					GameController.GUIMode = GameController.GUIModes.RaceOptions;
				}
			}
		}
		
		
		if(GameController.GUIMode == GameController.GUIModes.RaceOptions)
		{
			// ai is true with two or more humans. A lone human cannot turn CPUs off, so
			// cpusEnabled is forced on and None is dimmed.
			bool ai = GameController.humanPlayers > 1 ? true : false;
			
			menu_numberOfRows = 4;
			// Row widths match the IDs. Row 0 has six classes (0 to 5). Row 1 has four CPU choices
			// and nine race counts (100 to 112). Row 2 has three course modes and four item modes
			// (200 to 206). Row 3 has Back and Next (300, 301).
			menu_optionsInRow = new byte[4] {6, 13, 7, 2};
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 16;
			
			DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Race Setup", TextAnchor.MiddleRight, 0, false);
			mainStyle.fontSize = h / 32;
			
			DrawMenuButton(-1, new Rect(w / 25, h / 4, 23 * w / 25, h / 24), 0, "Class", TextAnchor.MiddleLeft, 0, false);
			DrawMenuButton(-1, new Rect(w / 25, h / 4 + 3 * (h / 16), 11 * w / 25, h / 24), 0, "CPU", TextAnchor.MiddleLeft, 0, false);
			DrawMenuButton(-1, new Rect(13 * w / 25, h / 4 + 3 * (h / 16), 11 * w / 25, h / 24), 0, "Races", TextAnchor.MiddleLeft, 0, false);
			DrawMenuButton(-1, new Rect(w / 25, h / 4 + 6 * (h / 16), 11 * w / 25, h / 24), 0, "Courses", TextAnchor.MiddleLeft, 0, false);
			DrawMenuButton(-1, new Rect(13 * w / 25, h / 4 + 6 * (h / 16), 11 * w / 25, h / 24), 0, "Items", TextAnchor.MiddleLeft, 0, false);
			mainStyle.fontSize = h / 24;
			
			DrawMenuButton(0, new Rect(w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.CC50), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.CC50);
			DrawMenuButton(1, new Rect(5 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.CC100), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.CC100);
			DrawMenuButton(2, new Rect(9 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.CC150), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.CC150);
			DrawMenuButton(3, new Rect(13 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.Mirror), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.Mirror);
			DrawMenuButton(4, new Rect(17 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.CC200), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.CC200);
			DrawMenuButton(5, new Rect(21 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.Sanic), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.Sanic);
			
			if(ai == false)
			{
			GameController.cpusEnabled = true;
			}
			
			mainStyle.fontSize = h / 40;
			DrawMenuButton(100, new Rect(w / 25, h / 4 + 3 * (h / 16) + h / 20, 2 * w / 25, h / 9), 0, "None", TextAnchor.MiddleCenter, ai == false ? 5 : 4, GameController.cpusEnabled == false);
			DrawMenuButton(101, new Rect(4 * w / 25, h / 4 + 3 * (h / 16) + h / 20, 2 * w / 25, h / 9), 0, "Easy", TextAnchor.MiddleCenter, 4, GameController.cpusEnabled == true && GameController.cpuDifficulty == 0);
			DrawMenuButton(102, new Rect(7 * w / 25, h / 4 + 3 * (h / 16) + h / 20, 2 * w / 25, h / 9), 0, "Normal", TextAnchor.MiddleCenter, 4, GameController.cpusEnabled == true && GameController.cpuDifficulty == 1);
			DrawMenuButton(103, new Rect(10 * w / 25, h / 4 + 3 * (h / 16) + h / 20, 2 * w / 25, h / 9), 0, "Hard", TextAnchor.MiddleCenter, 4, GameController.cpusEnabled == true && GameController.cpuDifficulty == 2);
			
			
			DrawMenuButton(203, new Rect(13 * w / 25, h / 4 + 6 * (h / 16) + h / 20, 2 * w / 25, h / 9), 0, "None", TextAnchor.MiddleCenter, 4, GameController.ItemMode == GameController.ItemModes.None);
			DrawMenuButton(204, new Rect(16 * w / 25, h / 4 + 6 * (h / 16) + h / 20, 2 * w / 25, h / 9), 0, "Normal", TextAnchor.MiddleCenter, 4, GameController.ItemMode == GameController.ItemModes.Normal);
			DrawMenuButton(205, new Rect(19 * w / 25, h / 4 + 6 * (h / 16) + h / 20, 2 * w / 25, h / 9), 0, "Boring", TextAnchor.MiddleCenter, 4, GameController.ItemMode == GameController.ItemModes.Boring);
			DrawMenuButton(206, new Rect(22 * w / 25, h / 4 + 6 * (h / 16) + h / 20, 2 * w / 25, h / 9), 0, "Crazy", TextAnchor.MiddleCenter, 4, GameController.ItemMode == GameController.ItemModes.Crazy);
			
			mainStyle.fontSize = h / 36;
			DrawMenuButton(200, new Rect(w / 25, h / 4 + 6 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, "Choose", TextAnchor.MiddleCenter, 4, GameController.CourseSelectMode == GameController.CourseSelectModes.Choose);
			// In Order and Random are dimmed and the switch has no case for 201 or 202, so only
			// Choose can be selected.
			DrawMenuButton(201, new Rect(5 * w / 25, h / 4 + 6 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, "In Order", TextAnchor.MiddleCenter, 5, GameController.CourseSelectMode == GameController.CourseSelectModes.InOrder);
			DrawMenuButton(202, new Rect(9 * w / 25, h / 4 + 6 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, "Random", TextAnchor.MiddleCenter, 5, GameController.CourseSelectMode == GameController.CourseSelectModes.RandomOrder);
			
			mainStyle.fontSize = h / 32;
			// Nine race-count buttons share the right half; each is 23w/25/26 wide and they step
			// by multiples of 33w/25/26. At w = 1280, integer division gives 45-pixel buttons
			// about 64 pixels apart.
			DrawMenuButton(104, new Rect(13 * w / 25, h / 4 + 3 * (h / 16) + h / 20, 23 * w / 25 / 26, h / 9), 0, "1", TextAnchor.MiddleCenter, 4, GameController.numberOfRaces == 1);
			DrawMenuButton(105, new Rect(13 * w / 25 + 33 * w / 25 / 26, h / 4 + 3 * (h / 16) + h / 20, 23 * w / 25 / 26, h / 9), 0, "2", TextAnchor.MiddleCenter, 4, GameController.numberOfRaces == 2);
			DrawMenuButton(106, new Rect(13 * w / 25 + 66 * w / 25 / 26, h / 4 + 3 * (h / 16) + h / 20, 23 * w / 25 / 26, h / 9), 0, "3", TextAnchor.MiddleCenter, 4, GameController.numberOfRaces == 3);
			DrawMenuButton(107, new Rect(13 * w / 25 + 99 * w / 25 / 26, h / 4 + 3 * (h / 16) + h / 20, 23 * w / 25 / 26, h / 9), 0, "4", TextAnchor.MiddleCenter, 4, GameController.numberOfRaces == 4);
			DrawMenuButton(108, new Rect(13 * w / 25 + 132 * w / 25 / 26, h / 4 + 3 * (h / 16) + h / 20, 23 * w / 25 / 26, h / 9), 0, "6", TextAnchor.MiddleCenter, 4, GameController.numberOfRaces == 6);
			DrawMenuButton(109, new Rect(13 * w / 25 + 165 * w / 25 / 26, h / 4 + 3 * (h / 16) + h / 20, 23 * w / 25 / 26, h / 9), 0, "8", TextAnchor.MiddleCenter, 4, GameController.numberOfRaces == 8);
			DrawMenuButton(110, new Rect(13 * w / 25 + 198 * w / 25 / 26, h / 4 + 3 * (h / 16) + h / 20, 23 * w / 25 / 26, h / 9), 0, "10", TextAnchor.MiddleCenter, 4, GameController.numberOfRaces == 10);
			DrawMenuButton(111, new Rect(13 * w / 25 + 231 * w / 25 / 26, h / 4 + 3 * (h / 16) + h / 20, 23 * w / 25 / 26, h / 9), 0, "12", TextAnchor.MiddleCenter, 4, GameController.numberOfRaces == 12);
			DrawMenuButton(112, new Rect(13 * w / 25 + 264 * w / 25 / 26, h / 4 + 3 * (h / 16) + h / 20, 23 * w / 25 / 26, h / 9), 0, "16", TextAnchor.MiddleCenter, 4, GameController.numberOfRaces == 16);
			mainStyle.fontSize = h / 20;
			
			DrawMenuButton(300, new Rect(7 * w / 25, h / 4 + 9 * (h / 16) + h / 20, w / 5, h / 12), 0, "Back", TextAnchor.MiddleCenter, 1, false);
			DrawMenuButton(301, new Rect(13 * w / 25, h / 4 + 9 * (h / 16) + h / 20, w / 5, h / 12), 0, "Next", TextAnchor.MiddleCenter, 2, false);
			
			if(confirm)
			{
				// && binds tighter than ||, so this reads: None without ai, or either unavailable
				// course mode.
				if(menu_IDHighlighted == 100 && !ai || menu_IDHighlighted == 201 || menu_IDHighlighted == 202)
				{
					sound.Invalid();
				}
				else
				{
					sound.Confirm();
				}
				switch(menu_IDHighlighted)
				{
					case 0:
						GameController.RaceClass = GameController.Classes.CC50;
					break;
					case 1:
						GameController.RaceClass = GameController.Classes.CC100;
					break;
					case 2:
						GameController.RaceClass = GameController.Classes.CC150;
					break;
					case 3:
						GameController.RaceClass = GameController.Classes.Mirror;
					break;
					case 4:
						GameController.RaceClass = GameController.Classes.CC200;
					break;
					case 5:
						GameController.RaceClass = GameController.Classes.Sanic;
					break;
					
					case 100:
					if(ai)
					{
						GameController.cpusEnabled = false;
						GameController.cpuDifficulty = 0;
					}
					break;
					case 101:
						GameController.cpusEnabled = true;
						GameController.cpuDifficulty = 0;
					break;
					case 102:
						GameController.cpusEnabled = true;
						GameController.cpuDifficulty = 1;
					break;
					case 103:
						GameController.cpusEnabled = true;
						GameController.cpuDifficulty = 2;
					break;
					
					case 104:
						GameController.numberOfRaces = 1;
					break;
					case 105:
						GameController.numberOfRaces = 2;
					break;
					case 106:
						GameController.numberOfRaces = 3;
					break;
					case 107:
						GameController.numberOfRaces = 4;
					break;
					case 108:
						GameController.numberOfRaces = 6;
					break;
					case 109:
						GameController.numberOfRaces = 8;
					break;
					case 110:
						GameController.numberOfRaces = 10;
					break;
					case 111:
						GameController.numberOfRaces = 12;
					break;
					case 112:
						GameController.numberOfRaces = 16;
					break;
					
					case 200:
					GameController.CourseSelectMode = GameController.CourseSelectModes.Choose;
					break;
					
					case 203:
					GameController.ItemMode = GameController.ItemModes.None;
					break;
					case 204:
					GameController.ItemMode = GameController.ItemModes.Normal;
					break;
					case 205:
					GameController.ItemMode = GameController.ItemModes.Boring;
					break;
					case 206:
					GameController.ItemMode = GameController.ItemModes.Crazy;
					break;
					
					// Back returns to character select with every stage reset to 1; pHighlighted
					// keeps its values.
					case 300:
						GameController.GUIMode = GameController.GUIModes.CharacterSelect;
					pStage = new byte[4]{1, 1, 1, 1 };
					pConfirm = new bool[4];
					pBack = new bool[4];
					animationTimer = 0;
					break;
					// Next rebuilds the racers with the chosen settings. Random order loads scene
					// randomCourseOrder[0] + 3 directly; otherwise course select follows.
					case 301:
						animationTimer = 0;
						gc.InitializeRacers(GameController.humanPlayers, GameController.cpusEnabled, GameController.cpuDifficulty);
						menu_optionHighlighted = 0;
						menu_rowHighlighted = 0;
						if(GameController.CourseSelectMode == GameController.CourseSelectModes.RandomOrder)
						{
						gc.GoToScene(GameController.randomCourseOrder[0] + 3);
						}
						else
						{
						GameController.GUIMode = GameController.GUIModes.CourseSelect;
						}
					break;
				}
				
				
			confirm = false;
			}
			if(back)
			{
				if(menu_IDHighlighted != 300)
				{
					menu_rowHighlighted = 3;
					menu_optionHighlighted = 0;
				}
				else
				{
					sound.Confirm();
					GameController.GUIMode = GameController.GUIModes.CharacterSelect;
					pStage = new byte[4]{1, 1, 1, 1 };
					pConfirm = new bool[4];
					pBack = new bool[4];
					animationTimer = 0;
				}
			back = false;
			}
		}
		
		if(GameController.GUIMode == GameController.GUIModes.CourseSelect)
		{
			// Hidden while a Time Trials course scene is loaded, meaning a scene index above 3.
			if(Application.loadedLevel <= 3 || GameController.GameMode != GameController.GameModes.TimeTrials)
			{
			
			
			menu_numberOfRows = 5;
			// Four rows by four columns of course slots, then Back alone on row 4.
			menu_optionsInRow = new byte[5] {4, 4, 4, 4, 1};
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 16;
			
			DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Select Course", TextAnchor.MiddleRight, 0, false);
			
			GUI.DrawTexture(new Rect(w / 2 - h / 2, h / 5, h / 4, h / 7), cupLogos[0], ScaleMode.StretchToFill);
			GUI.DrawTexture(new Rect(w / 2 - h / 4, h / 5, h / 4, h / 7), cupLogos[1], ScaleMode.StretchToFill);
			GUI.DrawTexture(new Rect(w / 2, h / 5, h / 4, h / 7), cupLogos[2], ScaleMode.StretchToFill);
			GUI.DrawTexture(new Rect(w / 2 + h / 4, h / 5, h / 4, h / 7), cupLogos[3], ScaleMode.StretchToFill);
			
			
			GUI.DrawTexture(new Rect(w / 2 - h / 2, h / 3 + h / 64, h, 2 * h / 5), courseLogos, ScaleMode.StretchToFill);
			
			for(int i = 0; i < 16; i ++)
			{
			// Button i sits at row i / 4 and column i % 4 with ID row * 100 + column. Its track
			// slot is 4 * column + row, so each column is one cup of four tracks under that cup's
			// logo. Locked slots get a dark panel; unlocked ones are transparent so the course art
			// shows through.
			DrawMenuButton(100 * (i / 4) + i % 4, new Rect(w / 2 - h / 2 + (h / 4) * (i % 4), h / 3  + h / 64 + h / 10 * (i / 4), h / 4, h / 10), 0, "", TextAnchor.MiddleCenter, GameController.courseEnabled[4 * (i % 4) + i / 4] == false ? 0 : -1, false);
			}
			mainStyle.fontSize = h / 20;
			DrawMenuButton(400, new Rect(2 * w / 5, h / 4 + 9 * (h / 16) + h / 20, w / 5, h / 12), 0, "Back", TextAnchor.MiddleCenter, 1, false);
			
			mainStyle.font = font[1];
			mainStyle.fontSize = h / 28;
			if(GameController.GameMode == GameController.GameModes.TimeTrials && menu_rowHighlighted < 4)
			{
				// Uses the same slot numbering; bestTimes[slot, 0] is the best total time and
				// bestTimes[slot, 1] the best lap.
				int bestTimeIndex = 4 * menu_optionHighlighted + menu_rowHighlighted;
				DrawMenuButton(-1, new Rect(0, h / 4 + 9 * (h / 16) + h / 20, 2 * w / 5 - h / 24, h / 12), 0, "BEST TIME | " + formatTime(GameController.bestTimes[bestTimeIndex, 0]), TextAnchor.MiddleRight, 0, false);
				DrawMenuButton(-1, new Rect(3 * w / 5 + h / 24, h / 4 + 9 * (h / 16) + h / 20, 2 * w / 5, h / 12), 0, formatTime(GameController.bestTimes[bestTimeIndex, 1]) + " | BEST LAP", TextAnchor.MiddleLeft, 0, false);
			}
			
			if(confirm)
			{
				if(menu_IDHighlighted != 400)
				{
					// Track slot 4 * option + row, as in the scene and best-time lookups.
					if(!GameController.courseEnabled[4 * menu_optionHighlighted + menu_rowHighlighted])
					{
						sound.Invalid();
					}
					else
					{
					// Course scenes start at index 4, so slot s loads scene s + 4. Example: column
					// 2, row 1 is slot 9 and scene 13.
					gc.GoToScene(4 * menu_optionHighlighted + menu_rowHighlighted + 4);
					sound.Confirm();
					}
				}
				else
				{
					sound.Confirm();
					menu_rowHighlighted = 0;
					pStage = new byte[4]{1, 1, 1, 1 };
					pConfirm = new bool[4];
					pBack = new bool[4];
					// Back leads to character select in Time Trials, to the between-races screen
					// during a series, and to race options otherwise.
					if(GameController.GameMode == GameController.GameModes.TimeTrials)
					{
					GameController.GUIMode = GameController.GUIModes.CharacterSelect;
					}
					else if(GameController.inRace)
					{
					GameController.GUIMode = GameController.GUIModes.NextRaceScreen;
					}
					else
					{
					GameController.GUIMode = GameController.GUIModes.RaceOptions;
					}
					animationTimer = 0;
				}
			confirm = false;
			}
			if(back)
			{
				if(menu_IDHighlighted != 400)
				{
					// Back on a course slot moves the cursor to Back on row 4.
					menu_rowHighlighted = 4;
					menu_optionHighlighted = 0;
				}
				else
				{
					sound.Confirm();
					menu_rowHighlighted = 0;
					pStage = new byte[4]{1, 1, 1, 1 };
					pConfirm = new bool[4];
					pBack = new bool[4];
					if(GameController.GameMode == GameController.GameModes.TimeTrials)
					{
					GameController.GUIMode = GameController.GUIModes.CharacterSelect;
					}
					else if(GameController.inRace)
					{
					GameController.GUIMode = GameController.GUIModes.NextRaceScreen;
					}
					else
					{
					GameController.GUIMode = GameController.GUIModes.RaceOptions;
					}
					animationTimer = 0;
				}
			back = false;
			}
			}
		}
		
		//when you have to select a cup screen
		if(GameController.GUIMode == GameController.GUIModes.SelectCup)
		{
			// Rows are six classes, four cups (100 to 103), then Back and Next.
			menu_numberOfRows = 3;
			menu_optionsInRow = new byte[3] {6, 4, 2};
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 16;
			
			DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Select Cup", TextAnchor.MiddleRight, 0, false);
			mainStyle.fontSize = h / 32;
			
			DrawMenuButton(-1, new Rect(w / 25, h / 4, 23 * w / 25, h / 24), 0, "Class", TextAnchor.MiddleLeft, 0, false);
			DrawMenuButton(-1, new Rect(w / 25, h / 4 + 3 * (h / 16), 23 * w / 25, h / 24), 0, "Cup", TextAnchor.MiddleLeft, 0, false);
			mainStyle.fontSize = h / 24;
			
			DrawMenuButton(0, new Rect(w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.CC50), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.CC50);
			DrawMenuButton(1, new Rect(5 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.CC100), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.CC100);
			DrawMenuButton(2, new Rect(9 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.CC150), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.CC150);
			DrawMenuButton(3, new Rect(13 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.Mirror), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.Mirror);
			DrawMenuButton(4, new Rect(17 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.CC200), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.CC200);
			DrawMenuButton(5, new Rect(21 * w / 25, h / 4 + 0 * (h / 16) + h / 20, 3 * w / 25, h / 9), 0, GameController.GetClassName(GameController.Classes.Sanic), TextAnchor.MiddleCenter, 4, GameController.RaceClass == GameController.Classes.Sanic);
			
			DrawMenuButton(100, new Rect(w / 25, h / 4 + 3 * (h / 16) + h / 20, w / 5, h / 7), 0, "", TextAnchor.MiddleCenter, 4, menu_cupSelected == 0);
			// Only the first cup is selectable; cups 1 to 3 have a dark panel and play the invalid
			// sound.
			DrawMenuButton(101, new Rect(7 * w / 25, h / 4 + 3 * (h / 16) + h / 20, w / 5, h / 7), 0, "", TextAnchor.MiddleCenter, 0, menu_cupSelected == 1);
			DrawMenuButton(102, new Rect(13 * w / 25, h / 4 + 3 * (h / 16) + h / 20, w / 5, h / 7), 0, "", TextAnchor.MiddleCenter, 0, menu_cupSelected == 2);
			DrawMenuButton(103, new Rect(19 * w / 25, h / 4 + 3 * (h / 16) + h / 20, w / 5, h / 7), 0, "", TextAnchor.MiddleCenter, 0, menu_cupSelected == 3);
			GUI.DrawTexture(new Rect(w / 25, h / 4 + 3 * (h / 16) + h / 20, w / 5, h / 7), cupLogos[0], ScaleMode.ScaleToFit);
			GUI.DrawTexture(new Rect(7 * w / 25, h / 4 + 3 * (h / 16) + h / 20, w / 5, h / 7), cupLogos[1], ScaleMode.ScaleToFit);
			GUI.DrawTexture(new Rect(13 * w / 25, h / 4 + 3 * (h / 16) + h / 20, w / 5, h / 7), cupLogos[2], ScaleMode.ScaleToFit);
			GUI.DrawTexture(new Rect(19 * w / 25, h / 4 + 3 * (h / 16) + h / 20, w / 5, h / 7), cupLogos[3], ScaleMode.ScaleToFit);
			
			mainStyle.fontSize = h / 20;
			DrawMenuButton(200, new Rect(7 * w / 25, h / 4 + 9 * (h / 16) + h / 20, w / 5, h / 12), 0, "Back", TextAnchor.MiddleCenter, 1, false);
			DrawMenuButton(201, new Rect(13 * w / 25, h / 4 + 9 * (h / 16) + h / 20, w / 5, h / 12), 0, "Next", TextAnchor.MiddleCenter, 2, false);
			
			if(confirm)
			{
				if(menu_IDHighlighted == 101 || menu_IDHighlighted == 102 || menu_IDHighlighted == 103)
				{
					sound.Invalid();
				}
				else
				{
					sound.Confirm();
				}
				// Picking a class also sets the CPU difficulty: 0 for CC50, 1 for CC100 and 2 for
				// every other class.
				switch(menu_IDHighlighted)
				{
					//class setter
					case 0:
					GameController.RaceClass = GameController.Classes.CC50;
					GameController.cpusEnabled = true;
					GameController.cpuDifficulty = 0;
					break;
					case 1:
					GameController.RaceClass = GameController.Classes.CC100;
					GameController.cpusEnabled = true;
					GameController.cpuDifficulty = 1;
					break;
					case 2:
					GameController.RaceClass = GameController.Classes.CC150;
					GameController.cpusEnabled = true;
					GameController.cpuDifficulty = 2;
					break;
					case 3:
					GameController.RaceClass = GameController.Classes.Mirror;
					GameController.cpusEnabled = true;
					GameController.cpuDifficulty = 2;
					break;
					case 4:
					GameController.RaceClass = GameController.Classes.CC200;
					GameController.cpusEnabled = true;
					GameController.cpuDifficulty = 2;
					break;
					case 5:
					GameController.RaceClass = GameController.Classes.Sanic;
					GameController.cpusEnabled = true;
					GameController.cpuDifficulty = 2;
					break;
					
					case 100:
					menu_cupSelected = 0;
					break;
					
					case 200:
					GameController.GUIMode = GameController.GUIModes.CharacterSelect;
					pStage = new byte[4]{1, 1, 1, 1 };
					pConfirm = new bool[4];
					pBack = new bool[4];
					animationTimer = 0;
					break;
					case 201:
					// Next re-derives the difficulty from the class, sets the series to four
					// in-order races, rebuilds the racers with CPUs, and loads the cup's first
					// course at scene 4 * cup + 4, so cup 0 starts at scene 4 and cup 3 at 16.
					animationTimer = 0;
					GameController.cpuDifficulty = 0;
					GameController.CourseSelectMode = GameController.CourseSelectModes.InOrder;
					GameController.numberOfRaces = 4;
					if(GameController.RaceClass == GameController.Classes.CC100)
					{
						GameController.cpuDifficulty = 1;
					}
					else if(GameController.RaceClass == GameController.Classes.CC150 || GameController.RaceClass == GameController.Classes.Mirror || GameController.RaceClass == GameController.Classes.CC200 || GameController.RaceClass == GameController.Classes.Sanic)
					{
						GameController.cpuDifficulty = 2;
					}
					gc.InitializeRacers(GameController.humanPlayers, true, GameController.cpuDifficulty);
					if(menu_cupSelected == 0)
					{
					gc.GoToScene(4);
					}
					if(menu_cupSelected == 1)
					{
					gc.GoToScene(8);
					}
					if(menu_cupSelected == 2)
					{
					gc.GoToScene(12);
					}
					if(menu_cupSelected == 3)
					{
					gc.GoToScene(16);
					}
					break;
					
					default:
					sound.Invalid();
					break;
				}
			confirm = false;
			}
			if(back)
			{
				if(menu_IDHighlighted != 200)
				{
					// Back on any other button moves the cursor to Back on row 2.
					menu_rowHighlighted = 2;
					menu_optionHighlighted = 0;
				}
				else
				{
					sound.Confirm();
					GameController.GUIMode = GameController.GUIModes.CharacterSelect;
					pStage = new byte[4]{1, 1, 1, 1 };
					pConfirm = new bool[4];
					pBack = new bool[4];
					animationTimer = 0;
				}
			back = false;
			}
			
		}
		
		
		
		
		//esc - pausing
		if(Input.GetKey(LKInput.Pause) || Input.GetKey(LKInput.PauseAlt))
		{
		// The pause key counts only during a race that is not already paused, or in the scene
		// named ERROR. It also needs at least one human's finish timer at or below 0.2, which
		// Mathf.Min over timeFinished checks.
		if(GameController.GUIMode == GameController.GUIModes.InRace && !GameController.paused || Application.loadedLevelName == "ERROR")
			{
				if(Mathf.Min(timeFinished) <= 0.2f)
				{
				sound.Confirm();
				confirm = false;
				back = false;
				GameController.Pause();
				menu_rowHighlighted = 0;
				}
			}
		}
		//in game - pausing visuals and input
		
		if(GameController.inRace)
		{
		
		// In-race overlays follow the TrackCamera's timePassed: fade-in over the first second, the
		// intro card in RaceIntro, a dip to black between 8 and 10 seconds, a race-number banner
		// from 9.5 to 12 and the countdown from 12 to 16.
		mainStyle.alignment = TextAnchor.MiddleLeft;
			
			GameObject camera = GameObject.FindGameObjectWithTag("TrackCamera");
			
			// Stays 0 when no TrackCamera is found, and the fade logic below then keeps the
			// overlay fully black.
			float cameraTime = 0;
			if(camera != null)
			{
				cameraTime = camera.GetComponent<TrackCameraBehavior>().timePassed;
			}
			
			GUI.backgroundColor = transparentBlack;
			// The intro card shows only once camera time is positive; the intro also clears the
			// tally flag so the next results are computed fresh.
			if(GameController.GUIMode == GameController.GUIModes.RaceIntro && cameraTime > 0)
			{
				racerPositionArrayUpToDate = false;
				
				mainStyle.font = font[0];
				mainStyle.fontSize = h / 13;
				// An empty label paints the banner background, then the background colour goes
				// clear for the text drawn on top.
				GUI.Label(new Rect(0, h * 0.72f, w, h * 0.2f), "", mainStyle);
				GUI.backgroundColor = Color.clear;
				GUI.Label(new Rect(w * 0.1f, h * 0.81f, w * 0.8f, h * 0.08f), GameController.trackName, mainStyle);
				
				mainStyle.fontSize = h / 24;
				GUI.Label(new Rect(w * 0.05f, h * 0.75f, w * 0.8f, h * 0.06f), GameController.GameMode == GameController.GameModes.GrandPrix ? GameController.cupName : GameController.GameMode == GameController.GameModes.TimeTrials ? "Time Trials" : "VS Race", mainStyle);
				
				mainStyle.font = font[1];
				mainStyle.fontSize = h / 22;
				mainStyle.alignment = TextAnchor.MiddleRight;
				
				string qualityText = GameController.GetClassName();
			
				GUI.Label(new Rect(w * 0.9f, h * 0.835f, w * 0.05f, h * 0.04f), qualityText, mainStyle);
			}
			
			// fadeBlack is not touched here during a scene change; otherwise it follows the
			// camera. The dip is a triangle peaking at 9 seconds: at 8.5 the overlay is 0.5, at 9
			// fully black and at 10 clear again.
			if(!GameController.changingScenes)
			{
				if(cameraTime <= 1)
				{
					fadeBlack = 1 - cameraTime;
				}
				else if(cameraTime >= 8 && cameraTime <= 10)
				{
				fadeBlack = Mathf.Max((-Mathf.Abs(cameraTime - 9f) + 1), 0);
				}
				else
				{
					fadeBlack = 0f;
				}
			}
			
			// HUD by player count. screenPos 0 to 3 are screen quadrants (column screenPos % 2,
			// row screenPos / 2); 4 to 6 are special positions handled inside the draw helpers.
			if(GameController.GUIMode == GameController.GUIModes.InRace || GameController.GUIMode == GameController.GUIModes.Countdown)
			{
				GUI.color = Color.white;
				
				byte numberOfLaps = GameController.numberOfLaps;
				
				// One player: the lap, timer and speed bar at bottom left, a large place number at
				// bottom right, the item box at top left and the lap-time panel centred.
				if(GameController.humanPlayers == 1)
				{
					DrawLapCounterTimer(GameController.racer[0], numberOfLaps, GameController.racer[0].car.GetComponent<kartController>().time, true, true, 2);
					DrawPlaceNumbers(0, 3, true);
					DrawLapTimes(0, 5);
					DrawItemRoulette(0, 0, true);
				}
				if(GameController.humanPlayers > 1)
				{
					DrawLapCounterTimer(GameController.racer[0], numberOfLaps, GameController.racer[0].car.GetComponent<kartController>().time, true, false, 0);
					// With several players, one shared race clock appears at top right (screenPos
					// 4): camera timePassed minus 15, clamped to 0..599.999.
					DrawLapCounterTimer(GameController.racer[0], numberOfLaps, Mathf.Min(Mathf.Max(GameObject.FindGameObjectWithTag("TrackCamera").GetComponent<TrackCameraBehavior>().timePassed - 15, 0), 599.999f), false, true, 4);
					DrawItemRoulette(0, 0, false);
				}
				if(GameController.humanPlayers == 2)
				{
					DrawPlaceNumbers(1, 3, false);
					DrawLapTimes(1, 6);
				}
				if(GameController.humanPlayers == 2 || GameController.humanPlayers == 3)
				{
					DrawLapCounterTimer(GameController.racer[1], numberOfLaps, GameController.racer[1].car.GetComponent<kartController>().time, true, false, 2);
					DrawPlaceNumbers(0, 1, false);
					DrawLapTimes(0, 4);
					DrawItemRoulette(1, 2, false);
				}
				if(GameController.humanPlayers == 3)
				{
					DrawLapCounterTimer(GameController.racer[2], numberOfLaps, GameController.racer[2].car.GetComponent<kartController>().time, true, false, 3);
					DrawPlaceNumbers(1, 2, false);
					DrawPlaceNumbers(2, 3, false);
					DrawLapTimes(1, 2);
					DrawLapTimes(2, 3);
					DrawItemRoulette(2, 3, false);
				}
				if(GameController.humanPlayers == 4)
				{
					DrawLapCounterTimer(GameController.racer[1], numberOfLaps, GameController.racer[1].car.GetComponent<kartController>().time, true, false, 1);
					DrawLapCounterTimer(GameController.racer[2], numberOfLaps, GameController.racer[2].car.GetComponent<kartController>().time, true, false, 2);
					DrawLapCounterTimer(GameController.racer[3], numberOfLaps, GameController.racer[3].car.GetComponent<kartController>().time, true, false, 3);
					DrawPlaceNumbers(0, 0, false);
					DrawPlaceNumbers(1, 1, false);
					DrawPlaceNumbers(2, 2, false);
					DrawPlaceNumbers(3, 3, false);
					DrawLapTimes(0, 0);
					DrawLapTimes(1, 1);
					DrawLapTimes(2, 2);
					DrawLapTimes(3, 3);
					DrawItemRoulette(1, 1, false);
					DrawItemRoulette(2, 2, false);
					DrawItemRoulette(3, 3, false);
				}
			}
			
			if(GameController.GUIMode == GameController.GUIModes.RaceFinish || GameController.GUIMode == GameController.GUIModes.RaceStandings)
			{
				GUI.contentColor = Color.white;
				GUI.backgroundColor = transparentBlack;
				mainStyle.font = font[0];
				mainStyle.fontSize = h / 20;
				
				if(GameController.GameMode != GameController.GameModes.TimeTrials)
				{
					// Rows appear one every 0.15 seconds: row i shows once animationTimer passes
					// (i + 1) * 0.15. Row 0 is the title, followed by one row per racer.
					for(int i = 0; i < GameController.totalPlayers + 1 ; i ++)
					{
						
						if(animationTimer > (i + 1) * 0.15f)
						{
						mainStyle.alignment = TextAnchor.MiddleCenter;
							
							if(GameController.GUIMode == GameController.GUIModes.RaceFinish && i == 0)
							{
								GUI.Label(new Rect(w / 2 - h / 2, h / 20 + i * (h / 10), h, h / 12), "Race Results", mainStyle);
							}
							else if(GameController.GUIMode == GameController.GUIModes.RaceStandings && i == 0)
							{
							GUI.Label(new Rect(w / 2 - h / 2, h / 20 + i * (h / 10), h, h / 12), "Standings (Race " + GameController.currentRaceNumber + " / " + GameController.numberOfRaces + ")", mainStyle);
							}
							else
							{
							GUI.backgroundColor = transparentBlack;
							GUI.Label(new Rect(w / 2 - h / 2, h / 20 + i * (h / 10), h, h / 12), "", mainStyle);
							mainStyle.alignment = TextAnchor.MiddleLeft;
							GUI.backgroundColor = Color.clear;
							mainStyle.font = font[1];
							mainStyle.fontSize = h / 20;
								if(GameController.GUIMode == GameController.GUIModes.RaceFinish)
								{
									// Race Results lists finishing order with the points just
									// earned; Standings lists points order with totals.
									GUI.Label(new Rect(w / 2 - h / 3, h / 20 + i * (h / 10), h / 2, h / 12), GameController.racer[racerAtPosition[i - 1]].getRacerName(GameController.racer, racerAtPosition[i - 1]), mainStyle);
								}
								else
								{
									GUI.Label(new Rect(w / 2 - h / 3, h / 20 + i * (h / 10), h / 2, h / 12), GameController.racer[racerLeaderboardPosition[i - 1]].getRacerName(GameController.racer, racerLeaderboardPosition[i - 1]), mainStyle);
									
								}
								GUI.Label(new Rect(w / 2 - h / 2 + (h / 25), h / 20 + i * (h / 10), h / 10, h / 12), i + ".", mainStyle);
								mainStyle.alignment = TextAnchor.MiddleRight;
								
								if(GameController.GUIMode == GameController.GUIModes.RaceFinish)
								{
									GUI.Label(new Rect(w / 2 + h / 4, h / 20 + i * (h / 10), h / 5, h / 12), "+ " + pointsByPosition[i - 1], mainStyle);
								}
								else
								{
								GUI.Label(new Rect(w / 2 + h / 4, h / 20 + i * (h / 10), h / 5, h / 12), GameController.racer[racerLeaderboardPosition[i - 1]].points + "", mainStyle);
								}
							}
						}
					}
				}
				else
				{
					// Time Trials result: the run's time against the stored best.
					mainStyle.alignment = TextAnchor.MiddleCenter;
					mainStyle.normal.textColor = Color.white;
					GUI.Label(new Rect(w / 2 - h / 2, h / 20, h, h / 12), "Results", mainStyle);
					
					GUI.backgroundColor = transparentBlack;
					GUI.contentColor = Color.white;
					GUI.Label(new Rect(w / 2 - h / 3, h / 3, 2 * h / 3, h / 6), "", mainStyle);
					GUI.Label(new Rect(w / 2 - h / 3, h / 2 + h / 8, 2 * h / 3, h / 6), "", mainStyle);
					
					if(GameController.GUIMode == GameController.GUIModes.RaceFinish)
					{
						mainStyle.alignment = TextAnchor.LowerLeft;
						
						GUI.backgroundColor = Color.clear;
						mainStyle.fontSize = h / 32;
						
						GUI.Label(new Rect(w / 2 - h / 3 + h / 64, h / 3 + h / 12, h / 5, h / 18), "TIME", mainStyle);
						GUI.Label(new Rect(w / 2 - h / 3 + h / 64, h / 2 + h / 8 + h / 12, h / 5, h / 18), "BEST", mainStyle);
						
						mainStyle.font = font[1];
						mainStyle.fontSize = h / 7;
						
						mainStyle.alignment = TextAnchor.MiddleCenter;
						
						// Both figures count up from zero over the first second, scaled by
						// Mathf.Clamp01(animationTimer).
						GUI.Label(new Rect(w / 2 - h / 6 - h / 64, h / 3, 9 * h / 20, h / 6), formatTime(GameController.racer[0].car.GetComponent<kartController>().time * Mathf.Clamp01(animationTimer)), mainStyle);
						
						// NEW BEST appears after the count-up when this run's time exactly equals
						// bestTimes for this course; the index is the scene index minus 4, the
						// course slot. The colour pulses between red and orange as (sin(2t) + 1) /
						// 3 moves the green channel between 0 and 2/3.
						if(GameController.racer[0].car.GetComponent<kartController>().time == GameController.bestTimes[Application.loadedLevel - 4, 0] && animationTimer >= 1)
						{
							mainStyle.normal.textColor = new Color(1, (Mathf.Sin(animationTimer * 2) + 1) / 3, 0);
							GUI.backgroundColor = transparentBlack;
							mainStyle.font = font[0];
							mainStyle.fontSize = h / 24;
							GUI.Label(new Rect(w / 2 - h / 3, h / 2 + h / 8 - h / 16, h / 3, h / 16), "NEW BEST!", mainStyle);
							mainStyle.font = font[1];
							mainStyle.fontSize = h / 7;
							GUI.backgroundColor = Color.clear;
						}
						GUI.Label(new Rect(w / 2 - h / 6 - h / 64, h / 2 + h / 8, 9 * h / 20, h / 6), formatTime(GameController.bestTimes[Application.loadedLevel - 4, 0] * Mathf.Clamp01(animationTimer)), mainStyle);
					}
					else if(GameController.GUIMode == GameController.GUIModes.RaceStandings)
					{
						mainStyle.alignment = TextAnchor.LowerLeft;
						GUI.backgroundColor = Color.clear;
						mainStyle.fontSize = h / 48;
						GUI.Label(new Rect(w / 2 - h / 3 + h / 64, h / 3 + h / 12, h / 5, h / 18), "BEST LAP", mainStyle);
						mainStyle.fontSize = h / 32;
						GUI.Label(new Rect(w / 2 - h / 3 + h / 64, h / 2 + h / 8 + h / 12, h / 5, h / 18), "BEST", mainStyle);
						
						// Best lap of the run: the smallest non-zero entry of
						// lapTime[1..numberOfLaps], or Infinity if none was recorded.
						float time = Mathf.Infinity;
						for(int i = 1; i <= GameController.numberOfLaps; i ++)
						{
							if(GameController.racer[0].car.GetComponent<kartController>().lapTime[i] != 0 && GameController.racer[0].car.GetComponent<kartController>().lapTime[i] < time)
							{
								time = GameController.racer[0].car.GetComponent<kartController>().lapTime[i];
							}
						}
						
						mainStyle.font = font[1];
						mainStyle.fontSize = h / 7;
						mainStyle.alignment = TextAnchor.MiddleCenter;
						
						GUI.Label(new Rect(w / 2 - h / 6 - h / 64, h / 3, 9 * h / 20, h / 6), formatTime(time * Mathf.Clamp01(animationTimer)), mainStyle);
						
						if(time == GameController.bestTimes[Application.loadedLevel - 4, 1] && animationTimer >= 1)
						{
							mainStyle.normal.textColor = new Color(1, (Mathf.Sin(animationTimer * 2) + 1) / 3, 0);
							GUI.backgroundColor = transparentBlack;
							mainStyle.font = font[0];
							mainStyle.fontSize = h / 24;
							GUI.Label(new Rect(w / 2 - h / 3, h / 2 + h / 8 - h / 16, h / 3, h / 16), "NEW BEST!", mainStyle);
							mainStyle.font = font[1];
							mainStyle.fontSize = h / 7;
							GUI.backgroundColor = Color.clear;
						}
						
						GUI.Label(new Rect(w / 2 - h / 6 - h / 64, h / 2 + h / 8, 9 * h / 20, h / 6), formatTime(GameController.bestTimes[Application.loadedLevel - 4, 1] * Mathf.Clamp01(animationTimer)), mainStyle);
					
					}
				}
				mainStyle.alignment = TextAnchor.MiddleLeft;
				// The cursor row is held at 0 while results are shown.
				menu_rowHighlighted = 0;
			}
			
			if(GameController.GUIMode == GameController.GUIModes.NextRaceScreen)
			{
				mainStyle.font = font[0];
				mainStyle.fontSize = h / 16;
				
				// Between races the screen offers Next Race and Quit; after the last race it
				// offers only Next.
				if(GameController.currentRaceNumber != GameController.numberOfRaces)
				{
					menu_numberOfRows = 2;
					menu_optionsInRow = new byte[2] {1, 1};
					
					DrawMenuButton(0, new Rect(w / 2 - h / 2, h / 2 - h / 8, h, h / 10), 0, "Next Race", TextAnchor.MiddleCenter, 0, false);
					DrawMenuButton(100, new Rect(w / 2 - h / 2, h / 2 + h / 8 - h / 10, h, h / 10), 0, "Quit", TextAnchor.MiddleCenter, 0, false);
				}
				else
				{
					menu_numberOfRows = 1;
					menu_optionsInRow = new byte[1] {1};
					DrawMenuButton(0, new Rect(w / 2 - h / 2, h / 2 - h / 24, h, h / 12), 0, "Next", TextAnchor.MiddleCenter, 0, false);
				}
				
				// Confirm is ignored for the first 0.2 seconds so a press carried over from the
				// results cannot act here.
				if(confirm && animationTimer > 0.2f)
				{
					sound.Confirm();
					if(menu_IDHighlighted == 100)
					{
						gc.GoToScene(1);
						GameController.GUIMode = GameController.GUIModes.MainMenu;
					}
					else if(menu_IDHighlighted == 0)
					{
						// Nothing is set first so none of these screens draw while the next scene
						// loads; the course mode then picks the route.
						GameController.GUIMode = GameController.GUIModes.Nothing;
						if(GameController.currentRaceNumber != GameController.numberOfRaces)
						{
							if(GameController.CourseSelectMode == GameController.CourseSelectModes.Choose)
							{
								GameController.GUIMode = GameController.GUIModes.CourseSelect;
							}
							else if(GameController.CourseSelectMode == GameController.CourseSelectModes.RandomOrder)
							{
							gc.GoToScene(GameController.randomCourseOrder[GameController.currentRaceNumber] + 3);
							}
							else if(GameController.sceneChangingTo + 1 <= 19)
							{
								// In-order series load the next scene, wrapping from scene 19 back
								// to scene 4.
								gc.GoToScene(GameController.sceneChangingTo + 1);
							}
							else
							{
								gc.GoToScene(4);
							}
						}
						else
						{
							// After the last race, modes other than Time Trials go to the trophy
							// scene (index 2); Time Trials returns to course select in the menu
							// scene.
							if(GameController.GameMode != GameController.GameModes.TimeTrials)
							{
								GameController.GUIMode = GameController.GUIModes.TrophyScreen;
								gc.GoToScene(2);
							}
							else
							{
								GameController.GUIMode = GameController.GUIModes.CourseSelect;
								gc.GoToScene(1);
							}
						}
					}
					confirm = false;
				}
			}
			
			// Banner between 9.5 and 12 seconds: the best time in Time Trials, otherwise the race
			// number out of the series length.
			if(cameraTime >= 9.5f && cameraTime < 12)
			{
				GUI.contentColor = Color.white;
				GUI.backgroundColor = transparentBlack;
				
				mainStyle.alignment = TextAnchor.MiddleCenter;
				
				mainStyle.font = font[0];
				mainStyle.fontSize = h / 16;
				
				if(GameController.GameMode == GameController.GameModes.TimeTrials)
				{
					GUI.Label(new Rect(w / 8, h * 0.8f, w * 0.75f, h * 0.1f), "Best Time: " + formatTime(GameController.bestTimes[Application.loadedLevel - 4, 0]), mainStyle);
				}
				else
				{
					GUI.Label(new Rect(w / 8, h * 0.8f, w * 0.75f, h * 0.1f), "Race " + GameController.currentRaceNumber + " / " + GameController.numberOfRaces, mainStyle);
				}
				
				
				mainStyle.alignment = TextAnchor.MiddleLeft;
			}
			
			if(cameraTime >= 12 && cameraTime < 16)
			{
				// Each countdown image fades out over its second and shrinks: add = (0.5 -
				// fraction) * h/6 runs from +h/12 to -h/12. The image index is 15 -
				// floor(cameraTime), so 12.x shows image 3 and 15.x shows image 0, drawn h/3
				// wider.
				GUI.color = new Color(1, 1, 1, 1 - cameraTime % 1);
				float add = (0.5f - cameraTime % 1) * (h / 6f);
				int i = 15 - Mathf.FloorToInt(cameraTime);
				float extraWidth = 0;
				if(i == 0)
				{
					extraWidth = h / 3;
				}
				GUI.DrawTexture(new Rect(w / 2 - h / 4 - add / 2 - extraWidth / 2, h * 0.25f - add / 2, h / 2 + add + extraWidth, h * 0.5f + add), countdownFinishTextures[i]);
			}
			
			GUI.color = Color.white;
			
			// Pause menu. Shared cursor movement is disabled in InRace, so this block sets the row
			// straight from the raw Universal Vertical axis each frame, without a latch.
			if(GameController.GUIMode == GameController.GUIModes.InRace && GameController.paused)
			{
				mainStyle.font = font[0];
				mainStyle.fontSize = h / 16;
				DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, "Game Paused", TextAnchor.MiddleRight, 0, false);
				menu_numberOfRows = 2;
				menu_optionsInRow = new byte[2] {1, 1};
				
				DrawMenuButton(0, new Rect(w / 2 - h / 2, h / 2 - h / 8, h, h / 10), 0, "Resume", TextAnchor.MiddleCenter, 0, false);
				DrawMenuButton(100, new Rect(w / 2 - h / 2, h / 2 + h / 8 - h / 10, h, h / 10), 0, "Quit To Menu", TextAnchor.MiddleCenter, 0, false);
				// Time.unscaledDeltaTime keeps the highlight pulse moving whatever Time.timeScale
				// is.
				animationTimer += Time.unscaledDeltaTime;
				
				if(Input.GetAxisRaw("Universal Vertical") > 0.3f)
				{
					if(menu_rowHighlighted != 0)
					sound.Change();
					menu_rowHighlighted = 0;
				}
				if(Input.GetAxisRaw("Universal Vertical") < -0.3f)
				{
					if(menu_rowHighlighted != 1)
					sound.Change();
					menu_rowHighlighted = 1;
				}
					// Back on Resume resumes; on Quit To Menu it moves the cursor to Resume.
					if(back)
					{
						if(menu_IDHighlighted == 0)
						{
							GameController.Unpause();
						}
						else
						{
							menu_rowHighlighted = 0;
						}
						back = false;
					}
					// Confirm on Quit To Menu unpauses before loading the menu scene; any other
					// confirm resumes.
					if(confirm)
					{
						if(menu_IDHighlighted == 100)
						{
						sound.Confirm();
						GameController.Unpause();
						menu_rowHighlighted = 0;
						gc.GoToScene(1);
						GameController.GUIMode = GameController.GUIModes.MainMenu;
						}
						else
						{
							GameController.Unpause();
						}
						confirm = false;
					}
			}
		}
		
		//gui - results
		if(GameController.GUIMode == GameController.GUIModes.TrophyScreen && Application.loadedLevel == 2 && fadeBlack <= 0.6f)
		{
			// cup ends up as one plus racer 0's rank on the points leaderboard. Example: racer 0
			// listed second gives cup = 2.
			int cup = 0;
			string text = "Session Results";
			
			trophy.place = 0;
			
			for(int i = 0; i < GameController.totalPlayers; i ++)
			{
				if(racerLeaderboardPosition[i] == 0)
				{
					cup = i + 1;
				}
			}
			
			// In a Grand Prix, a top-three finish sets trophy.place to 1, 2 or 3 with a
			// congratulation; any other finish sets it to 4.
			if(GameController.GameMode == GameController.GameModes.GrandPrix)
			{
				if(cup >= 1 && cup <= 3)
				{
					text = "Congratuations!";
					trophy.place = (byte)cup;
				}
				else
				{
					text = "Try Again!";
					trophy.place = 4;
				}
			}
			
			menu_numberOfRows = 1;
			menu_optionsInRow = new byte[1] {1};
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 16;
			DrawMenuButton(-1, new Rect(0, h / 25, 5 * w / 6, h / 7), 0, text, TextAnchor.MiddleRight, 0, false);
			menu_numberOfRows = 1;
			menu_optionsInRow = new byte[1] {1};
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 24;
			
			for(int i = 0; i < GameController.totalPlayers; i ++)
			{
				// Rows slide in from the left, lowest row first. Row i starts at (8 - i) * 0.2
				// seconds and moves 2h per second for 0.25 seconds, from x = -h/2 to 0. Example:
				// row 7 starts at 0.2 s and row 0 at 1.6 s.
				if(animationTimer > (8 - i) * 0.2f)
				{
					float startX = -h / 2 + (Mathf.Min(animationTimer - (8 - i) * 0.2f, 0.25f) * 2 * h);
					
					
					GUI.backgroundColor = transparentBlack;
					// Human racers get a red row.
					if(!GameController.racer[racerLeaderboardPosition[i]].isAI)
					{
						GUI.backgroundColor = new Color(0.9f, 0, 0, 0.9f);
					}
					GUI.Label(new Rect(startX + (w / 80), h / 4 + (h / 12 * i), h / 2 + (w / 80), h / 14), "", mainStyle);
					mainStyle.alignment = TextAnchor.MiddleLeft;
					GUI.backgroundColor = Color.clear;
					mainStyle.font = font[1];
					mainStyle.fontSize = h / 22;
					GUI.Label(new Rect(startX + w / 40 + h / 24, h / 4 + (h / 12 * i), h / 2, h / 14), GameController.racer[racerLeaderboardPosition[i]].getRacerName(GameController.racer, racerLeaderboardPosition[i]), mainStyle);
					
					GUI.Label(new Rect(startX + w / 40, h / 4 + (h / 12 * i), h / 10, h / 14), (i + 1) + ".", mainStyle);
					
					mainStyle.alignment = TextAnchor.MiddleRight;
					
					GUI.Label(new Rect(startX + w / 40 + h / 3 - h / 25, h / 4 + (h / 12 * i), h / 6, h / 14), GameController.racer[racerLeaderboardPosition[i]].points + "", mainStyle);
				
				}
			}
			
			if(GameController.GameMode == GameController.GameModes.GrandPrix)
			{
				GUI.DrawTexture(new Rect(w - h / 2 - h / 40, h / 4, 0.45f * h, h / 4), cupLogos[menu_cupSelected], ScaleMode.StretchToFill);
				mainStyle.fontSize = h / 32;
				DrawMenuButton(-1, new Rect(w - h / 7 - h / 40, 5.5f * h / 12, h / 7, h / 24), 0, GameController.GetClassName(), TextAnchor.MiddleCenter, 0, false);
			}
			
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 20;
			if(animationTimer >= 0.5f && GameController.GameMode == GameController.GameModes.GrandPrix)
			{
				DrawMenuButton(-1, new Rect(w - h / 2 - h / 40, 6.2f * h / 12, h / 2, h / 14), 0, "Rank", TextAnchor.MiddleCenter, 0, false);
			
				if(animationTimer >= 1.5f)
				{
					// The place image appears after 1.5 s; the rank letter from CalculateRank over
					// the Grand Prix race placings follows after 2.5 s.
					GUI.DrawTexture(new Rect(w - h / 2 - h / 40, 7 * h / 12, h / 4, h / 6), placeTextures[cup - 1], ScaleMode.StretchToFill);
				}
			
				if(animationTimer >= 2.5f)
				{
					GUI.DrawTexture(new Rect(w - h / 4 - h / 40, 7 * h / 12 + h / 36, h / 4, h / 8), rankLetters[CalculateRank(GameController.grandPrixResults)], ScaleMode.ScaleToFit);
				}
			}
			
			DrawMenuButton(0, new Rect(w - h / 2 - h / 40, 5 * h / 6, h / 4, h / 14), 0, "Next", TextAnchor.MiddleCenter, 2, false);
			
			// Next responds only after four seconds, once the reveal has finished.
			if(confirm && animationTimer >= 4)
			{
				sound.Confirm();
				gc.GoToScene(1);
				GameController.GUIMode = GameController.GUIModes.MainMenu;
			}
		}
		
		if(Application.loadedLevelName != "ERROR")
		{
		// Final full-screen black overlay, drawn last so it covers everything above. On the title
		// scene its opacity is 4 - animationTimer clamped to 0..1, so it is solid until 3 seconds
		// and clear at 4; elsewhere it is fadeBlack.
		GUI.backgroundColor = new Color(0, 0, 0,
		Application.loadedLevel == 0 && animationTimer <= 4 ? Mathf.Clamp01(4f - animationTimer) : fadeBlack);
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "", mainStyle);
		if(Application.loadedLevel == 0)
		{
			// Opening logo opacity is 2 - |t - 2| clamped: 0 at t = 0, full from 1 to 3 seconds
			// and gone at 4. Example: t = 0.5 gives 0.5.
			GUI.color = new Color(1, 1, 1, Mathf.Clamp01(2f - Mathf.Abs(animationTimer - 2f)));
			GUI.DrawTexture(new Rect(w / 2 - (3 * h / 4), 0, 3 * h / 2, h), logo9064, ScaleMode.StretchToFill);
			GUI.color = Color.white;
		}
		// Restores the background colour for the next pass.
		GUI.backgroundColor = Color.white;
		}
	}
	
	/// <summary>
	/// Draws one label-style button. ID is compared with row * 100 + option to decide the
	/// highlight, so -1 never matches. type 0 adds nothing, 1 to 6 adds a control-scheme or
	/// joystick subtitle, and 100 and up adds a key-binding caption. colorScheme and enabledColor
	/// pick the fill and text colours. Only labels are drawn, so buttons respond to the cursor
	/// state rather than clicks.
	/// </summary>
	public void DrawMenuButton(int ID, Rect position, int type, string text, TextAnchor alignment, int colorScheme, bool enabledColor){
		SetButtonColors(colorScheme, enabledColor);
		
		mainStyle.normal.background = mainTextures[0];//pixelTexture;
		mainStyle.alignment = alignment;
		mainStyle.border = new RectOffset(0, 0, 0, 0);
		// Vertical padding of h/100 scales with the screen. Padding is reset to zero at the end so
		// raw GUI.Label calls elsewhere stay unpadded.
		mainStyle.padding = new RectOffset(12, 12, h / 100, h / 100);
		GUI.Label(position, text, mainStyle);
		
		
		
		// The highlight is a second label, 15 pixels bigger on every side, using the border
		// texture and tinted with the same pulse as NEW BEST.
		if(menu_rowHighlighted * 100 + menu_optionHighlighted == ID)
		{
			GUI.depth = -1000;
			mainStyle.border = new RectOffset(24, 24, 24, 24);
			GUI.backgroundColor = new Color(1, (Mathf.Sin(animationTimer * 2) + 1) / 3, 0);
			
			mainStyle.normal.background = mainTextures[1];//borderTexture;
			GUI.Label(new Rect(position.x - 15, position.y - 15, position.width + 30, position.height + 30), "", mainStyle);
			mainStyle.border = new RectOffset(0, 0, 0, 0);
		}
		
		// Subtitle: two-thirds size in font[1], bottom-left, with no panel. Font and size are
		// saved and restored so the caller's next button keeps its settings.
		if(type > 0 && type <= 6)
		{
			int originalSize = mainStyle.fontSize;
			
			Font originalFont = mainStyle.font;
			mainStyle.font = font[1];
			
			mainStyle.alignment = TextAnchor.LowerLeft;
			mainStyle.fontSize = mainStyle.fontSize * 2 / 3;
			GUI.backgroundColor = Color.clear;
			mainStyle.normal.background = mainTextures[0];
			string nameToDraw;
			
			if(type == 1)
				nameToDraw = "Configuration 1";
			else if(type == 2)
				nameToDraw = "Configuration 2";
			else if(type == 3 && Input.GetJoystickNames().Length > 0)
				nameToDraw = Input.GetJoystickNames()[0];
			else if(type == 4 && Input.GetJoystickNames().Length > 1)
				nameToDraw = Input.GetJoystickNames()[1];
			else if(type == 5 && Input.GetJoystickNames().Length > 2)
				nameToDraw = Input.GetJoystickNames()[2];
			else if(type == 6 && Input.GetJoystickNames().Length > 3)
				nameToDraw = Input.GetJoystickNames()[3];
			else
				nameToDraw = "N/A";
			
			// Long device names are cut to 19 characters per unit of aspect ratio; at 16:9 that is
			// 33 characters.
			GUI.Label(position, nameToDraw.Substring(0, Mathf.Min(((int)(((float)w / (float)h) * 19)), nameToDraw.Length)), mainStyle);
			
			mainStyle.fontSize = originalSize;
			mainStyle.font = originalFont;
		
		}
		// Binding caption: four-thirds size, centred at the bottom.
		if(type >= 100)
		{
			int originalSize = mainStyle.fontSize;
			
			Font originalFont = mainStyle.font;
			mainStyle.font = font[0];
			
			mainStyle.alignment = TextAnchor.LowerCenter;
			mainStyle.fontSize = mainStyle.fontSize * 4 / 3;
			GUI.backgroundColor = Color.clear;
			mainStyle.normal.background = mainTextures[0];
			string nameToDraw;
			if(type < 200)
			{
			// Types below 200 decode as scheme type % 10 and action (type - 100) / 10, and ask
			// that scheme for its binding name. Example: 132 is action 3 of scheme 2.
			nameToDraw = LKInput.ControlSchemes[type % 10].ToString((type - 100) / 10);
				// Joystick schemes show X-AXIS for types 120 to 139 (Left, Right) and Y-AXIS for
				// 140 to 159 (the item and menu rows).
				if(type >= 120 && type <= 159 && type % 10 > 1)
				{
					nameToDraw = type < 140 ? "X-AXIS" : "Y-AXIS";
				}
			}
			else
			{
			// Types 200 to 203 show the pause and back keys in upper case; any other value shows
			// ERROR.
			switch(type)
			{	
				case 200:
			nameToDraw = LKInput.Pause.ToString().ToUpper();
				break;
				case 201:
			nameToDraw = LKInput.PauseAlt.ToString().ToUpper();
				break;
				case 202:
			nameToDraw = LKInput.Back.ToString().ToUpper();
				break;
				case 203:
			nameToDraw = LKInput.BackAlt.ToString().ToUpper();
				break;
				default:
					nameToDraw = "ERROR";
				break;
			}
			}
			
			GUI.Label(position, nameToDraw, mainStyle);
			
			mainStyle.fontSize = originalSize;
			mainStyle.font = originalFont;
		
		}
		
		mainStyle.padding = new RectOffset(0, 0, 0, 0);
		mainStyle.normal.background = mainTextures[0];
	}
	
	/// <summary>
	/// Colour schemes: -1 has no panel, 0 and default use the dark panel, 1 is red, 2 green and 3
	/// blue. 4 is a toggle, bright red with white text when enabled and dark red with black text
	/// when not. 5 is dark with black text for unavailable items, and 6 is like 4 but keeps white
	/// text when off. Only 4 and 6 read enabled, and the text colour stays on the shared style
	/// until changed.
	/// </summary>
	private void SetButtonColors(int scheme, bool enabled){
		switch(scheme){
			case -1:
				GUI.backgroundColor = Color.clear;
				mainStyle.normal.textColor = Color.white;
				break;
			case 0:
				GUI.backgroundColor = transparentBlack;
				mainStyle.normal.textColor = Color.white;
				break;
			case 1:
				GUI.backgroundColor = new Color(0.6f, 0, 0, 0.9f);
				mainStyle.normal.textColor = Color.white;
				break;
			case 2:
				GUI.backgroundColor = new Color(0, 0.6f, 0, 0.9f);
				mainStyle.normal.textColor = Color.white;
				break;
			case 3:
				GUI.backgroundColor = new Color(0, 0, 0.6f, 0.9f);
				mainStyle.normal.textColor = Color.white;
				break;
			case 4:
				if(enabled)
				{
					GUI.backgroundColor = new Color(1, 0, 0, 0.9f);
					mainStyle.normal.textColor = Color.white;
				}
				else
				{
					GUI.backgroundColor = new Color(0.2f, 0, 0, 0.9f);
					mainStyle.normal.textColor = Color.black;
				}
				break;
			case 5:
				GUI.backgroundColor = transparentBlack;
				mainStyle.normal.textColor = Color.black;
				break;
			case 6:
				if(enabled)
				{
					GUI.backgroundColor = new Color(1, 0, 0, 0.9f);
					mainStyle.normal.textColor = Color.white;
				}
				else
				{
					GUI.backgroundColor = new Color(0.2f, 0, 0, 0.9f);
					mainStyle.normal.textColor = Color.white;
				}
				break;
			default:
				GUI.backgroundColor = transparentBlack;
				mainStyle.normal.textColor = Color.white;
				break;
		}
	}
	
	/// <summary>
	/// Item box at the top-left of the racer's quadrant (screenPos 0 to 3). It is hidden after
	/// finishing and when the item ID is 0, and large picks h/5 instead of h/7.
	/// </summary>
	private void DrawItemRoulette(byte racerID, byte screenPos, bool large)
	{
		if(GameController.racer[racerID].car.GetComponent<kartController>().finished)
		return;
		
		int x = 0;
		int y = 0;
		int pictureWidth = h / 5;
		
		if(!large)
		{
		pictureWidth = h / 7;
		}
		
		int pictureHeight = pictureWidth;
		
		// Example: screenPos 3 gives x = w/2 + h/25 and y = h/2 + h/25.
		x = (w / 2) * (screenPos % 2) + (h / 25);
		y = (h / 2) * (screenPos / 2) + (h / 25);
		
		byte itemID = GameController.racer[racerID].car.GetComponent<kartController>().myItem;
		
		// The border texture is drawn first as the frame, then the item image over it.
		if(itemID != 0)
		{
		GUI.color = Color.white;
		GUI.DrawTexture(new Rect(x, y, pictureWidth, pictureHeight), mainTextures[1]);
		GUI.DrawTexture(new Rect(x, y, pictureWidth, pictureHeight), itemImages[itemID]);
		}
	}
	
	/// <summary>
	/// Lap-time panel shown only after this racer finishes. For the first second the finish banner
	/// shrinks and fades; after that a panel unrolls listing the total time and each recorded lap.
	/// </summary>
	private void DrawLapTimes(byte racerID, byte screenPos)
	{
		if(!GameController.racer[racerID].car.GetComponent<kartController>().finished)
		return;
		
		int x = 0;
		int y = 0;
		int pictureWidth = w / 5;
		int pictureHeight = h / 5;
		
		// screenPos 0 to 3 centre the panel in a quadrant. 4, 5 and 6 centre it horizontally, at
		// the top quarter, the middle (larger, for one player) and the lower half.
		if(screenPos == 5)
		{
		pictureWidth = w / 3;
		pictureHeight = h / 3;
		}
		
		x = (w / 4) + (screenPos % 2) * (w / 2) - (pictureWidth / 2);
		y = (h / 4) + (h / 2) * Mathf.FloorToInt(screenPos / 2) - (pictureHeight / 2);
		
		if(screenPos == 4 || screenPos == 5 || screenPos == 6)
		{
		x = (w / 2) - (pictureWidth / 2);
		}
		if(screenPos == 6)
		{
		y = (h / 2) + (pictureHeight / 2);
		}
		if(screenPos == 5)
		{
		y = (h / 2) - (pictureHeight / 2);
		}
		if(screenPos == 4)
		{
		y = (h / 4) - (pictureHeight / 2);
		}
		
		if(timeFinished[racerID] <= 1)
		{
		GUI.color = new Color(1, 1, 1, 1 - timeFinished[racerID] % 1);
		// The banner starts h/12 + h/36 larger than the panel and shrinks to h/12 - h/36 as the
		// second passes, while its alpha falls from 1 to 0.
		float add = (0.5f - timeFinished[racerID] % 1) * (h / 18f) + (h / 12f);
		
		GUI.DrawTexture(new Rect(x - add * 2, y + pictureHeight / 3 - add, pictureWidth + add * 4, pictureHeight / 3 + add * 2), countdownFinishTextures[4]);
		
		
		GUI.backgroundColor = transparentBlack;
		return;
		}
		
		// Height scales by min(max(4t - 4, 0.1), 1), so at 1.1 seconds the panel is 40% tall and
		// it is full from 1.25 seconds.
		pictureHeight = (int)(pictureHeight * Mathf.Min(Mathf.Max(4 * timeFinished[racerID] - 4, 0.1f), 1));
		
		GUI.backgroundColor = transparentBlack;
	
		GUI.Label(new Rect(x, y - 10, pictureWidth, pictureHeight + 10), "", mainStyle);
		GUI.backgroundColor = Color.clear;
		
		// Rows with a zero lap time are skipped. Row 0 is labelled TIME and shows the kart's total
		// time rather than lapTime[0]; later rows are LAP n. Row spacing is the panel height
		// divided by numberOfLaps + 2.
		for(int i = 0; i < 10; i ++)
		{
			float time = GameController.racer[racerID].car.GetComponent<kartController>().lapTime[i];
			
			if(time != 0)
			{
				mainStyle.font = font[0];
				mainStyle.fontSize = Mathf.Max(pictureHeight / 14, 1);
				mainStyle.alignment = TextAnchor.MiddleLeft;
				
				if(i != 0)
				{
				GUI.Label(new Rect(x + pictureWidth / 10, y + (i + 0.25f) * (pictureHeight / (GameController.numberOfLaps + 2f)), pictureWidth / 5f, pictureHeight / 10f), "LAP " + i, mainStyle);
				}
				else
				{
				time = GameController.racer[racerID].car.GetComponent<kartController>().time;
				GUI.Label(new Rect(x + pictureWidth / 10, y + (i + 0.25f) * (pictureHeight / (GameController.numberOfLaps + 2f)), pictureWidth / 5f, pictureHeight / 10f), "TIME", mainStyle);
				}
				mainStyle.alignment = TextAnchor.MiddleCenter;
				mainStyle.font = font[1];
				// Font sizes are kept at least 1 because the panel starts at 10% height.
				mainStyle.fontSize = Mathf.Max(pictureHeight / (GameController.numberOfLaps + 3), 1);
				GUI.Label(new Rect(x + pictureWidth * 0.25f, y + (i + 0.25f) * (pictureHeight / (GameController.numberOfLaps + 2f)), pictureWidth * 0.75f, pictureHeight / 10f), formatTime(time), mainStyle);
			}
		}
		
		mainStyle.alignment = TextAnchor.MiddleLeft;
	}
	
	/// <summary>
	/// Lap and timer bar at the bottom-left of a quadrant, or top right for screenPos 4; hidden
	/// once every human has been finished for 1.5 seconds.
	/// </summary>
	private void DrawLapCounterTimer(Racer racer, byte numberOfLaps, float time, bool drawLaps, bool drawTimer, byte screenPos)
	{
		if(Mathf.Min(timeFinished) >= 1.5f)
		return;
	
		int x = 0;
		int y = 0;
		int pictureWidth = 15;
		int pictureHeight = (int)(h * 0.07f);
		
		byte currentLap = racer.car.GetComponent<kartController>().highestLap;
		
		// Width in multiples of the bar height (7% of h): 7 with laps and timer, 2 with laps only,
		// 5 with timer only. Another 3 is added for the speed readout when laps are drawn outside
		// Time Trials with speedometers on.
		pictureWidth = pictureHeight * 7;
		if(!drawTimer)
		{
		pictureWidth = pictureHeight * 2;
		}
		if(!drawLaps)
		{
		pictureWidth = pictureHeight * 5;
		}
		if(drawSpeedo)
		{
			if(drawLaps && GameController.GameMode != GameController.GameModes.TimeTrials)
			{
				pictureWidth += pictureHeight * 3;
			}
		}
		
		//transform values
		x = h / 20 + ((screenPos % 2) * (w / 2));
		// y is 0.38h for the top quadrants and 0.88h for the bottom ones.
		y = (int)((h * 0.38f) + (h * 0.5f) * Mathf.FloorToInt(screenPos / 2));
		
		//check input validity
		numberOfLaps = (byte)Mathf.RoundToInt(Mathf.Max(1, Mathf.Min(9, numberOfLaps)));
		currentLap = (byte)Mathf.RoundToInt(Mathf.Max(0, Mathf.Min(numberOfLaps, currentLap)));
		
		if(screenPos == 4)
		{
		x = (int)(w - (pictureWidth * 1.2f));
		y = h / 30;
		}
		
		GUI.backgroundColor = transparentBlack;
		GUI.Label(new Rect(x, y, pictureWidth, pictureHeight), "", mainStyle);
		GUI.backgroundColor = Color.clear;
		
		mainStyle.font = font[0];
		mainStyle.fontSize = pictureHeight / 4;
		
		if(drawLaps)
		{
		GUI.Label(new Rect(x + pictureWidth * 0.05f, y + pictureHeight * 0.6f, pictureHeight * 0.1f, pictureHeight * 0.3f), "LAP", mainStyle);
		
		mainStyle.font = font[1];
		mainStyle.fontSize = (int)(pictureHeight * 0.9f);
		
		GUI.Label(new Rect(x + pictureWidth * 0.05f + pictureHeight * 0.55f, y + pictureHeight * 0.1f, pictureHeight * 0.1f, pictureHeight * 0.8f), currentLap + "/" + numberOfLaps, mainStyle);
		}
		
		if(drawTimer)
		{
		if(drawLaps)
		{
			mainStyle.font = font[0];
			mainStyle.fontSize = pictureHeight / 4;
			
			// The TIME block sits at 30% of the width when the speed readout shares the bar, and
			// at 40% otherwise.
			GUI.Label(new Rect(x + pictureWidth * (drawSpeedo && GameController.GameMode != GameController.GameModes.TimeTrials ? 0.3f : 0.4f), y + pictureHeight * 0.6f, pictureHeight * 0.1f, pictureHeight * 0.3f), "TIME", mainStyle);
		
			mainStyle.font = font[1];
			mainStyle.fontSize = (int)(pictureHeight * 0.9f);
		
			GUI.Label(new Rect(x + pictureWidth * (drawSpeedo && GameController.GameMode != GameController.GameModes.TimeTrials ? 0.3f : 0.4f) + pictureHeight * 0.68f, y + pictureHeight * 0.1f, pictureHeight * 0.6f, pictureHeight * 0.8f), formatTime(time), mainStyle);
		}
		}
		
		if(drawSpeedo)
		{
			if(drawLaps && GameController.GameMode != GameController.GameModes.TimeTrials)
			{
			string metricString = (!metric ? "mph" : "km/h");
			// Speed is the rigidbody's velocity magnitude scaled by 2.16 for km/h; mph is that
			// times 0.621371. Example: 20 units per second gives 43.2 km/h, shown as 043, or 26.8
			// mph, shown as 027.
			float speedKMPH = Mathf.Abs(racer.car.GetComponent<Rigidbody>().velocity.magnitude * 2.16f);
			float speedMPH = speedKMPH * 0.621371f;
					
				// The speed block sits at half the width in the laps-only bar and at three
				// quarters in the full bar.
				if(!drawTimer)
				{
				mainStyle.font = font[0];
				mainStyle.fontSize = pictureHeight / 4;
					
				GUI.Label(new Rect(x + pictureWidth * 0.5f, y + pictureHeight * 0.6f, pictureHeight * 0.1f, pictureHeight * 0.3f), metricString, mainStyle);
						
				mainStyle.font = font[1];
				mainStyle.fontSize = (int)(pictureHeight * 0.9f);
						
				GUI.Label(new Rect(x + pictureWidth * 0.5f + pictureHeight * 0.68f, y + pictureHeight * 0.1f, pictureHeight * 0.6f, pictureHeight * 0.8f), Mathf.RoundToInt(!metric ? speedMPH : speedKMPH).ToString("D3"), mainStyle);
				}
				else
				{
				mainStyle.font = font[0];
				mainStyle.fontSize = pictureHeight / 4;
					
				GUI.Label(new Rect(x + pictureWidth * 0.75f, y + pictureHeight * 0.6f, pictureHeight * 0.1f, pictureHeight * 0.3f), metricString, mainStyle);
						
				mainStyle.font = font[1];
				mainStyle.fontSize = (int)(pictureHeight * 0.9f);
						
				GUI.Label(new Rect(x + pictureWidth * 0.75f + pictureHeight * 0.68f, y + pictureHeight * 0.1f, pictureHeight * 0.6f, pictureHeight * 0.8f), Mathf.RoundToInt(!metric ? speedMPH : speedKMPH).ToString("D3"), mainStyle);
				}
			}
		}
		
		// Timer-only bar, used for the shared clock: a TIME label and value.
		if(drawTimer && !drawLaps)
		{
		GUI.Label(new Rect(x + pictureWidth * 0.12f, y + pictureHeight * 0.6f, pictureHeight * 0.1f, pictureHeight * 0.3f), "TIME", mainStyle);
			
		mainStyle.font = font[1];
		mainStyle.fontSize = (int)(pictureHeight * 0.9f);
		
		GUI.Label(new Rect(x + pictureWidth * 0.12f + pictureHeight * 0.68f, y + pictureHeight * 0.1f, pictureHeight * 0.6f, pictureHeight * 0.8f), formatTime(time), mainStyle);
		}
	}
	
	/// <summary>
	/// Place image at the bottom-right of the racer's quadrant, or a speedometer in Time Trials.
	/// </summary>
	private void DrawPlaceNumbers(byte racerID, byte screenPos, bool large)
	{
		int x = 0;
		int y = 0;
		// The box starts 0.15h square and doubles in height when large, then is widened to 1.4
		// times its height; x and y leave a 12% margin from the quadrant's bottom-right corner.
		// Example at h = 720, large: 216 tall and 302 wide.
		int pictureWidth = (int)(h * 0.15f);
		int pictureHeight = pictureWidth;
		
		if(large)
		{
		pictureHeight = 2 * pictureHeight;
		}
		
		pictureWidth = (int)(1.4f * pictureHeight);
		
		x = w / 2 + (screenPos % 2) * (w / 2) - (int)(pictureWidth * 1.12f);
		y = (h / 2) + (h / 2) * Mathf.FloorToInt(screenPos / 2) - (int)(pictureHeight * 1.12f);
		
		if(GameController.GameMode == GameController.GameModes.TimeTrials)
		{
			GUI.backgroundColor = Color.clear;
			GUI.contentColor = Color.black;
			
			bool drawRPM = false;
			
			// The readout is drawn twice, first in black and then in white shifted h/200 up and
			// left, giving a drop shadow.
			for(int i = 0; i < 2; i ++)
			{
			float speedKMPH = Mathf.Abs(GameController.racer[racerID].car.GetComponent<Rigidbody>().velocity.magnitude * 2.16f);
			float speedMPH = speedKMPH * 0.621371f;
			mainStyle.font = font[0];
			mainStyle.fontSize = h / 30;
			mainStyle.alignment = TextAnchor.LowerRight;
				GUI.Label(new Rect(x, y, pictureWidth, pictureHeight), !metric ? "mph" : "km/h", mainStyle);
				if(drawRPM)
				{
				GUI.Label(new Rect(x, y + h / 30, pictureWidth, pictureHeight), " rpm", mainStyle);
				}
				mainStyle.font = font[1];
				if(drawRPM)
				{
				GUI.Label(new Rect(x, y + h / 30, pictureWidth - h / 12, pictureHeight), Mathf.RoundToInt(Mathf.Abs(GameController.racer[racerID].car.GetComponent<kartController>().WheelColliders[2].rpm)).ToString("D4"), mainStyle);
				}
				mainStyle.fontSize = h / 9;
				GUI.Label(new Rect(x, y - h / 50, pictureWidth, pictureHeight), Mathf.RoundToInt(!metric ? speedMPH : speedKMPH).ToString(), mainStyle);
				GUI.contentColor = Color.white;
				
				x -= h / 200;
				y -= h / 200;
			}
			
			return;
		}
		
		// Once every human has been finished for half a second, the final lastRacePosition is
		// shown instead of the live place; both are 1-based, hence the - 1.
		if(Mathf.Min(timeFinished) >= 0.5f)
		GUI.DrawTexture(new Rect(x, y, pictureWidth, pictureHeight), placeTextures[GameController.racer[racerID].lastRacePosition - 1], ScaleMode.StretchToFill);
		else
		GUI.DrawTexture(new Rect(x, y, pictureWidth, pictureHeight), placeTextures[GameController.racer[racerID].place - 1], ScaleMode.StretchToFill);
	}
	
	/// <summary>
	/// Formats seconds as m:ss.mmm using floors, so 83.4567 becomes 1:23.456. Minutes are neither
	/// padded nor capped.
	/// </summary>
	public static string formatTime(float seconds){
		return
		Mathf.FloorToInt(seconds / 60) + ":" + (Mathf.FloorToInt(seconds % 60)).ToString("D2") + "." + Mathf.FloorToInt(seconds * 1000 % 1000).ToString("D3");
	}
	/// <summary>
	/// Returns a rank index from 0 to 6 for rankLetters from four race placings. points is the
	/// places lost against winning every race, so four wins give 0 and rank 0. At least one win
	/// with points of 2 or less gives 1; then limits of 6, 10, 14 and 20 give ranks 2 to 5, and
	/// anything worse gives 6. Example: placings 1, 2, 1, 3 give points 3 and rank 2. Only the
	/// first four entries are read.
	/// </summary>
	private int CalculateRank(int[] racePlaces){
		// If all four entries are still 0, as set when a Grand Prix starts, points is -4 and the
		// result is 1.
		int points = racePlaces[0] + racePlaces[1] + racePlaces[2] + racePlaces[3] - 4;
		
		if(points == 0)
		return 0;
		else if(Mathf.Min(racePlaces) <= 1 && points <= 2)
		return 1;
		else if(points <= 6)
		return 2;
		else if(points <= 10)
		return 3;
		else if(points <= 14)
		return 4;
		else if(points <= 20)
		return 5;
		return 6;
	}
}
