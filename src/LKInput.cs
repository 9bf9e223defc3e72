/*
 * Keeps the key bindings for two keyboard and four joystick control schemes, stores each binding
 * as an int in PlayerPrefs, and turns held keys into smoothed axis values every frame. Start
 * builds the ControlSchemes array and calls Load, which reads every binding and falls back to
 * built-in defaults. Save writes the bindings back from that array, so it needs Start to have run
 * first. Update writes the horizontal, vertical and throttle fields that ControlScheme's axis
 * getters return. The static helpers scan for pressed keys or buttons so that new bindings can be
 * captured.
 */
using UnityEngine;
using System;

public class LKInput : MonoBehaviour
{

	/// <summary>
	/// Every stored key starts with this prefix; SetKeycode and GetKeycode add it, so callers pass
	/// only the rest of the key.
	/// </summary>
	private const string PREFS_KEY_PREFIX = "LK8KYBDSm";
	/// <summary>
	/// The index order matches ControlScheme's indexer, so slot 0 is accelerate and slot 8 is
	/// lookbehind.
	/// </summary>
	private static string[] PREFS_KEY_SUFFIXES = new string[9] {"0accel","1decel", "2left","3right","4up","5down","6drift","7item","8behnd"};

	/// <summary>
	/// These menu keys are shared by all schemes and stored under their own "Uc" keys rather than
	/// per-scheme ones.
	/// </summary>
	public static KeyCode Pause;
	public static KeyCode PauseAlt;
	public static KeyCode Back;
	public static KeyCode BackAlt;

	/// <summary>
	/// Only Start fills this, in the order Keyboard1, Keyboard2, Joystick1 to Joystick4; Update
	/// treats the first two entries as keyboards.
	/// </summary>
	public static ControlScheme[] ControlSchemes;
	
	/// <summary>
	/// The byte values matter: the axis getters subtract 1 to get the joystick number, so Joystick1
	/// (2) reads the axes named "Joystick 1".
	/// </summary>
	public enum ControlType : byte
	{
		Keyboard1 = 0,
		Keyboard2 = 1,
		Joystick1 = 2,
		Joystick2 = 3,
		Joystick3 = 4,
		Joystick4 = 5
	};

	public class ControlScheme
	{
		/// <summary>
		/// Shown in the debug overlay; both keyboard schemes use the same name.
		/// </summary>
		public string name = string.Empty;

		/// <summary>
		/// Decides where steering axes come from: Input.GetAxis for joysticks, the smoothed fields
		/// for keyboards.
		/// </summary>
		public bool joystick;
		public ControlType type;

		public KeyCode accelerate;
		public KeyCode decelerate;

		public KeyCode left;
		public KeyCode right;
		public KeyCode up;
		public KeyCode down;

		public KeyCode drift;
		public KeyCode item;
		public KeyCode lookbehind;

		/// <summary>
		/// Written by LKInput.Update: horizontal and vertical only for the first two schemes,
		/// throttle for every scheme.
		/// </summary>
		public float horizontal;
		public float vertical;
		public float throttle;

		public ControlScheme (string name, bool joystick, ControlType type)
		{
			this.name = name;
			this.joystick = joystick;
			this.type = type;
		}

		/// <summary>
		/// Each binding goes under PREFS_KEY_PREFIX, the type prefix, 'c' and the suffix; for
		/// example Keyboard2's drift is written to the prefix followed by "K2c6drift". Nothing
		/// reaches disk until PlayerPrefs.Save, which LKInput.Save calls.
		/// </summary>
		public void SetPrefs ()
		{
			SetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [0], accelerate);
			SetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [1], decelerate);
			
			SetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [2], left);
			SetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [3], right);
			SetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [4], up);
			SetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [5], down);
			
			SetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [6], drift);
			SetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [7], item);
			SetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [8], lookbehind);
		}
		
		/// <summary>
		/// Reads the same keys that SetPrefs writes; any binding never stored takes the matching
		/// default argument.
		/// </summary>
		public void GetFromPrefs (KeyCode defaccelerate, KeyCode defdecelerate, KeyCode defleft, KeyCode defright, KeyCode defup, KeyCode defdown, KeyCode defdrift, KeyCode defitem, KeyCode deflookbehind)
		{
			accelerate = GetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [0], defaccelerate);
			decelerate = GetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [1], defdecelerate);
			
			left = GetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [2], defleft);
			right = GetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [3], defright);
			up = GetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [4], defup);
			down = GetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [5], defdown);
			
			drift = GetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [6], defdrift);
			item = GetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [7], defitem);
			lookbehind = GetKeycode (GetPrefix (type) + 'c' + PREFS_KEY_SUFFIXES [8], deflookbehind);
		}

		/// <summary>
		/// Assigns the defaults in memory only; stored prefs keep their old values until SetPrefs
		/// runs.
		/// </summary>
		public void Reset (KeyCode defaccelerate, KeyCode defdecelerate, KeyCode defleft, KeyCode defright, KeyCode defup, KeyCode defdown, KeyCode defdrift, KeyCode defitem, KeyCode deflookbehind)
		{
			accelerate = defaccelerate;
			decelerate = defdecelerate;
			
			left = defleft;
			right = defright;
			up = defup;
			down = defdown;
			
			drift = defdrift;
			item = defitem;
			lookbehind = deflookbehind;
		}

		/// <summary>
		/// Exposes the nine bindings by the slot numbers used in PREFS_KEY_SUFFIXES. An index
		/// outside 0..8 reads as KeyCode.None, and a write to it is ignored.
		/// </summary>
		public KeyCode this [int index] {
			get {
				switch (index) {
				case 0:
					return accelerate;
				case 1:
					return decelerate;
				case 2:
					return left;
				case 3:
					return right;
				case 4:
					return up;
				case 5:
					return down;
				case 6:
					return drift;
				case 7:
					return item;
				case 8:
					return lookbehind;
				default:
					return KeyCode.None;
				}
			}
			set {
				switch (index) {
				case 0:
					accelerate = value;
					break;
				case 1:
					decelerate = value;
					break;
				case 2:
					left = value;
					break;
				case 3:
					right = value;
					break;
				case 4:
					up = value;
					break;
				case 5:
					down = value;
					break;
				case 6:
					drift = value;
					break;
				case 7:
					item = value;
					break;
				case 8:
					lookbehind = value;
					break;
				}
			}
		}
	

	
		/// <summary>
		/// Keyboard and mouse codes lie below JoystickButton0 and print as their upper-cased enum
		/// name. Joystick codes come in blocks of 20, so the remainder gives the button number on
		/// any joystick: Joystick2Button3 is 43 past JoystickButton0 and prints "BUTTON 3".
		/// </summary>
		public string ToString (int index)
		{
			KeyCode code = this [index];
			if (code < KeyCode.JoystickButton0) {
				return code.ToString ().ToUpper ();
			}
			
			return "BUTTON " + ((code - KeyCode.JoystickButton0) % 20).ToString ();
		}

		/// <summary>
		/// Joystick schemes query Unity's named input axis on each call; keyboard schemes return
		/// the value Update last smoothed.
		/// </summary>
		public float GetHorizontalAxis ()
		{
			if (joystick) {
				return Input.GetAxis (string.Format ("Horizontal Joystick {0}", (byte)type - 1));
			}
			return horizontal;
		}
		
		public float GetVerticalAxis ()
		{
			if (joystick) {
				return Input.GetAxis (string.Format ("Vertical Joystick {0}", (byte)type - 1));
			}
			return vertical;
		}
		

		/// <summary>
		/// For every scheme, joysticks included, the throttle comes from the bound accelerate and
		/// decelerate keys.
		/// </summary>
		public float GetThrottleAxis ()
		{
			return throttle;
		}



	}
	
	
	/// <summary>
	/// These six instances are the only schemes; Start puts them into ControlSchemes and Load fills
	/// their bindings.
	/// </summary>
	public static ControlScheme Keyboard1 = new ControlScheme ("Keyboard", false, ControlType.Keyboard1);
	public static ControlScheme Keyboard2 = new ControlScheme ("Keyboard", false, ControlType.Keyboard2);
	
	public static ControlScheme Joystick1 = new ControlScheme ("Joystick 1", true, ControlType.Joystick1);
	public static ControlScheme Joystick2 = new ControlScheme ("Joystick 2", true, ControlType.Joystick2);
	public static ControlScheme Joystick3 = new ControlScheme ("Joystick 3", true, ControlType.Joystick3);
	public static ControlScheme Joystick4 = new ControlScheme ("Joystick 4", true, ControlType.Joystick4);

	/// <summary>
	/// Gives each type its two-letter part of the prefs key. An undefined value logs an error and
	/// yields "?", so its bindings would be stored under "?c" keys.
	/// </summary>
	public static string GetPrefix (ControlType ct)
	{
		switch (ct) {
		case ControlType.Keyboard1:
			return "K1";
		case ControlType.Keyboard2:
			return "K2";
		case ControlType.Joystick1:
			return "J1";
		case ControlType.Joystick2:
			return "J2";
		case ControlType.Joystick3:
			return "J3";
		case ControlType.Joystick4:
			return "J4";
		}
		
		Debug.LogError ("Invalid ControlType value!");
		return "?";
	}

	/// <summary>
	/// Joystick schemes bind no direction keys because their steering comes from input axes.
	/// Keyboard1 reuses W and S for both throttle and up/down.
	/// </summary>
	public static void Load ()
	{
		Keyboard1.GetFromPrefs (KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S, KeyCode.Space, KeyCode.LeftShift, KeyCode.Q);
		Keyboard2.GetFromPrefs (KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightShift, KeyCode.RightControl);
		
		Joystick1.GetFromPrefs (KeyCode.Joystick1Button0, KeyCode.Joystick1Button1, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.Joystick1Button5, KeyCode.Joystick1Button4, KeyCode.Joystick1Button3);
		Joystick2.GetFromPrefs (KeyCode.Joystick2Button0, KeyCode.Joystick2Button1, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.Joystick2Button5, KeyCode.Joystick2Button4, KeyCode.Joystick2Button3);
		Joystick3.GetFromPrefs (KeyCode.Joystick3Button0, KeyCode.Joystick3Button1, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.Joystick3Button5, KeyCode.Joystick3Button4, KeyCode.Joystick3Button3);
		Joystick4.GetFromPrefs (KeyCode.Joystick4Button0, KeyCode.Joystick4Button1, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.Joystick4Button5, KeyCode.Joystick4Button4, KeyCode.Joystick4Button3);
	
		Pause = GetKeycode ("Uc0pause", KeyCode.Escape);
		PauseAlt = GetKeycode ("Uc1pause2", KeyCode.JoystickButton7);
		
		Back = GetKeycode ("Uc2back", KeyCode.Backspace);
		BackAlt = GetKeycode ("Uc3back2", KeyCode.JoystickButton1);
	}

	/// <summary>
	/// Iterates ControlSchemes, so it throws if called before Start has built the array.
	/// </summary>
	public static void Save ()
	{
		for (int i = 0; i < ControlSchemes.Length; i++) {
			ControlSchemes [i].SetPrefs ();
		}

		SetKeycode ("Uc0pause", Pause);
		SetKeycode ("Uc1pause2", PauseAlt);
		
		SetKeycode ("Uc2back", Back);
		SetKeycode ("Uc3back2", BackAlt);


		PlayerPrefs.Save ();
	}

	/// <summary>
	/// The KeyCode is stored as its int value, and GetKeycode casts it back.
	/// </summary>
	private static void SetKeycode (string key, KeyCode code)
	{
		PlayerPrefs.SetInt (PREFS_KEY_PREFIX + key, (int)code);
	}

	private static KeyCode GetKeycode (string key, KeyCode def)
	{
		return (KeyCode)PlayerPrefs.GetInt (PREFS_KEY_PREFIX + key, (int)def);
	}

	/// <summary>
	/// Maps a number key to a joystick button: digits 0-9 on the top row or the keypad give buttons
	/// 0-9, and holding shift adds 10. Only cur.shift is read from the event; any other key returns
	/// None.
	/// </summary>
	public static KeyCode ConvertNumToJoystick(ref Event cur, KeyCode number, int joystick)
	{
		int id = -1;
		int result = (int)KeyCode.JoystickButton0;

		if (((int)number >= (int)KeyCode.Keypad0 && (int)number < (int)KeyCode.Keypad0 + 10) ||
		    ((int)number >= (int)KeyCode.Alpha0 && (int)number < (int)KeyCode.Alpha0 + 10))
		{
			// Keypad digits sit exactly Keypad0 - Alpha0 above their top-row twins, so the modulo
			// folds both rows to 0..9: Keypad3 and Alpha3 both give 3.
			id = ((int)number - (int)KeyCode.Alpha0) % (KeyCode.Keypad0 - KeyCode.Alpha0) + (cur.shift ? 10 : 0);
		}
		else { return KeyCode.None; }
		// Each joystick owns a block of 20 codes after JoystickButton0, and joystick 0 is the
		// any-joystick block. For example, shift+Keypad7 for joystick 1 gives 17 + 20, which is
		// Joystick1Button17.
		result = (int)KeyCode.JoystickButton0 + id + 20 * joystick;

		return (KeyCode)result;
	}

	/// <summary>
	/// Returns the first of this joystick's 20 buttons pressed down this frame, checking the lowest
	/// first, or None if none is pressed; joystick 0 scans the any-joystick buttons.
	/// </summary>
	public static KeyCode GetJoystickButton (int joystick)
	{
		KeyCode result = KeyCode.None;
		for (int i = 0; i < 20; ++i) {
			KeyCode target = (KeyCode)((int)KeyCode.JoystickButton0 + 20 * joystick + i);
			if (Input.GetKeyDown (target)) {
				result = target;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Scans every code from Backspace up to just before JoystickButton0, so only keyboard and
	/// mouse codes count; if several are pressed, the lowest code wins.
	/// </summary>
	public static KeyCode GetAnyKey ()
	{
		KeyCode result = KeyCode.None;
		for (int i = (int)KeyCode.Backspace; i < (int)KeyCode.JoystickButton0; ++i) {
			if (Input.GetKeyDown ((KeyCode)i)) {
				result = (KeyCode)i;
				break;
			}
		}
		return result;
	}
	
	private void Start ()
	{
		// The array is filled before Load so that Update, OnGUI and Save can iterate it.
		ControlSchemes = new ControlScheme[] { Keyboard1, Keyboard2, Joystick1, Joystick2, Joystick3, Joystick4 };

		Load ();
	}

	private void Update ()
	{
		for (int i = 0; i < ControlSchemes.Length; i++) {
			if (i < 2) {
				// The steering target is -1, 0 or 1, and holding both keys cancels to 0. The lerp
				// rate is 8·deltaTime while a key is held and 64·deltaTime once keys are released,
				// so the value eases out but returns to centre eight times faster.
				ControlSchemes [i].horizontal = Mathf.Lerp (ControlSchemes [i].horizontal, 
					0.0f + (Input.GetKey (ControlSchemes [i].left) ? -1.0f : 0) + (Input.GetKey (ControlSchemes [i].right) ? 1.0f : 0), 
					Time.deltaTime * 8.0f * (Input.GetKey (ControlSchemes [i].right) || Input.GetKey (ControlSchemes [i].left) ? 1.0f : 8.0f));
				// Down counts -3 and up +1 before clamping, so with both held the sum of -2 clamps
				// to -1 and down wins. The rate of 100·deltaTime reaches 1 at frame times of 0.01
				// s or more, where Lerp jumps straight to the target.
				ControlSchemes [i].vertical = Mathf.Lerp (ControlSchemes [i].vertical, 
					Mathf.Clamp (0.0f + (Input.GetKey (ControlSchemes [i].down) ? -3.0f : 0) + (Input.GetKey (ControlSchemes [i].up) ? 1.0f : 0), -1.0f, 1.0f), 
					Time.deltaTime * 100.0f);
			}

			// Applied to every scheme. The rate is 3·deltaTime in scenes from build index 4 up and
			// 30·deltaTime in lower ones, ten times faster there.
			ControlSchemes [i].throttle = Mathf.Lerp (ControlSchemes [i].throttle, 
				0.0f + (Input.GetKey (ControlSchemes [i].decelerate) ? -1.0f : 0) + (Input.GetKey (ControlSchemes [i].accelerate) ? 1.0f : 0), 
				Time.deltaTime * 3.0f * (Application.loadedLevel >= 4 ? 1.0f : 10.0f));
		}
	}
	
	private void OnGUI ()
	{
		// Holding P and backslash together shows one debug box per scheme, 110 pixels apart.
		if (Input.GetKey (KeyCode.P) && Input.GetKey (KeyCode.Backslash)) {
			for (int i = 0; i < ControlSchemes.Length; i++) {
				GUI.Box (new Rect (10 + 110 * i, 100, 100, 100), "DEBUG CONTROLS\n " + ControlSchemes [i].name + 
					"\nHorizontal: " + ControlSchemes [i].GetHorizontalAxis () + "\nVertical: " + ControlSchemes [i].GetVerticalAxis () + "\nThrottle: " + ControlSchemes [i].GetThrottleAxis () + "\n");
			}
		}
	}
}
